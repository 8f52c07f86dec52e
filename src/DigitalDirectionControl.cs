/*
 * Turns four on-or-off direction inputs into a direction control by forwarding each flag and
 * building a vector from them.
 */
using UnityEngine;

public class DigitalDirectionControl : IDirectionControl
{
	private IDigitalDirectionControl control;

    public DigitalDirectionControl(IDigitalDirectionControl control)
    {
        this.control = control;
    }

	/// <summary>
	/// Opposite keys cancel, so Left and Right together give x = 0. Diagonals are not normalized:
	/// Right plus Down gives (1, 1), with a length of about 1.41.
	/// </summary>
	public Vector2 Value {
		get {
			// Right maps to x = 1 and Down to y = 1, Left and Up to -1.
			return new Vector2((Right == true ? 1 : 0) - (Left == true ? 1 : 0), (Down == true ? 1 : 0) - (Up == true ? 1 : 0));
		}
	}

	public bool Up {
		get {
			return control.Up;
		}
	}
	//-------------------------------------------------------------------

	public bool Down {
		get {
			return control.Down;
		}
	}

	//-------------------------------------------------------------------
	public bool Left {
		get {
			return control.Left;
		}
	}

	//-------------------------------------------------------------------
	public bool Right {
		get {
			return control.Right;
		}
	}

	
}
