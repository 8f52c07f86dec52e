/*
 * On-off input source that reports whether it is currently Pressed.
 */
using UnityEngine;

public interface IDigitalControl
{
    bool Pressed { get; }
}
