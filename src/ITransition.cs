/*
 * Activatable transition that reports its completion through a registered object callback.
 */
using System;
using UnityEngine;

public interface ITransition
{
    void Activate();

    void Deactivate();

    void OnTransitionFinished(Action<object> callback);
}
