/*
 * Directional input that reports four independent booleans for up, down, left and right.
 */
using UnityEngine;

public interface IDigitalDirectionControl
{
    bool Up { get; }
    bool Down { get; }
    bool Left { get; }
    bool Right { get; }
}
