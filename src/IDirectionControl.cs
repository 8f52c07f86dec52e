/*
 * Direction input that combines four boolean directions with a Vector2 Value.
 */
using UnityEngine;

public interface IDirectionControl
{
    bool Up { get; }
    bool Down { get; }
    bool Left { get; }
    bool Right { get; }

    Vector2 Value { get; }
}
