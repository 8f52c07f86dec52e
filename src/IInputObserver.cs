/*
 * Observer that receives a KeyCode each time it is notified.
 */
using UnityEngine;

public interface IInputObserver
{
    void Notify(KeyCode keyCode);
}
