/*
 * Exposes a button as an analog value, 1 while Pressed is true and 0 otherwise, so it can drive
 * code that expects an axis.
 */
using UnityEngine;

public class DigitalToAnalogAdapter : IAnalogControl
{
	private IDigitalControl control;

    public DigitalToAnalogAdapter(IDigitalControl control)
    {
        this.control = control;
    }

    //-------------------------------------------------------------------
    public float Value
    {
        get
        {
            return control.Pressed ? 1 : 0;
        }
    }
}
