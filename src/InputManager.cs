/*
 * Each frame, checks every configured key and, on the frame it goes down, passes its key code to
 * that entry's observers.
 */
using UnityEngine;
using VelvoMex.Interface;


/// <summary>
/// Only used to inform current screen that back button pressed
/// </summary>
public class InputManager : MonoBehaviour
{
    [System.Serializable]
	public class InputControls
    {
        public DigitalOneShotControl oneShotControl;
        public InputContainer[] observers;
    }
    public InputControls[] inputControls;

    void Update()
    {
        for (int i = 0; i < inputControls.Length; i++)
        {
            InputControls control = inputControls[i];
            // GetKeyDown is true only in the frame the key is pressed, so holding the key notifies
            // once. Null entries are skipped.
            if (null != control && control.oneShotControl.Pressed)
            {
                foreach (InputContainer observer in control.observers)
                {
                    if (null != observer)
                    {
                        observer.Result.Notify(control.oneShotControl.keyCode);
                    }
                }
            }
        }
    }
}
