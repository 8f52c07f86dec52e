using System;
using UnityEngine;

/// <summary>
/// represents a one shot button mapped to a key code
/// </summary>
[System.Serializable]
public class DigitalOneShotControl : IDigitalControl
{
    public KeyCode keyCode;

    public bool Pressed
	{
		get
        {
           // True only in the frame in which the key went down.
           return Input.GetKeyDown(keyCode);    

        }
    }
}
