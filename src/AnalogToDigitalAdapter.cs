/*
 * Treats an analog control as a button.
 */
using UnityEngine;

public class AnalogToDigitalAdapter : IDigitalControl
{
    private IAnalogControl control;

    public AnalogToDigitalAdapter(IAnalogControl control)
    {
        this.control = control;
    }

    //-------------------------------------------------------------------
    public bool Pressed
    {
        get
        {
			// Pressed only while the value rounds to 1: 0.7 counts, while 0.4 and negative values
			// do not.
			return (Mathf.Round(control.Value) == 1);
        }
    }
}
