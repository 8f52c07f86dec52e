/*
 * Input source that exposes a two-dimensional direction as a Vector2 Value.
 */
using UnityEngine;

public interface IAnalogDirectionControl
{
    Vector2 Value { get; }
}
