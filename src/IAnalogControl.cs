/*
 * Input source that exposes a single float reading as its Value.
 */
using UnityEngine;

public interface IAnalogControl
{
    float Value { get; }
}
