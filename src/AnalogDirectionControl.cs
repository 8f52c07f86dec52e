/*
 * Wraps an analog stick as a direction control. It passes the vector through unchanged and reads
 * each direction from the sign of one axis. Negative y counts as Up and positive y as Down, so a
 * reading of (0.2, -0.7) gives Up and Right.
 */
using UnityEngine;

public class AnalogDirectionControl : IDirectionControl
{
	private IAnalogDirectionControl control;

    public AnalogDirectionControl(IAnalogDirectionControl control)
    {
        this.control = control;
    }

	//-------------------------------------------------------------------
	public Vector2 Value {
		get { return control.Value; }
	}

	//-------------------------------------------------------------------
	public bool Up {
		get { return control.Value.y < 0; }
	}

	//-------------------------------------------------------------------
	public bool Down {
		get { return control.Value.y > 0; }
	}

	//-------------------------------------------------------------------
	public bool Left {
		get { return control.Value.x < 0; }
	}

	//-------------------------------------------------------------------
	public bool Right {
		get { return control.Value.x > 0; }
	}
}
