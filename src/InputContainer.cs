/*
 * Serializable container whose Result is the IInputObserver that InputManager notifies.
 */
using UnityEngine;

[System.Serializable]
public class InputContainer : IUnifiedContainer<IInputObserver>
{
}
