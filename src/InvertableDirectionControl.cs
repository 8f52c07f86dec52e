/*
 * Wraps another direction control and can mirror either axis, swapping the matching flags and
 * negating that vector component.
 */
using UnityEngine;

public class InvertableDirectionControl : IDirectionControl
{
	private IDirectionControl control;

	private bool invertX;
	private bool invertY;

	public InvertableDirectionControl(IDirectionControl control, bool invertX, bool invertY)
	{
		this.control = control;
		this.invertX = invertX;
		this.invertY = invertY;
	}

	public bool Up {
		get {
			return invertY ? control.Down : control.Up;
		}
	}
	//-------------------------------------------------------------------

	public bool Down {
		get {
			return invertY ? control.Up : control.Down;
		}
	}


	//-------------------------------------------------------------------
	public bool Left {
		get {
			return invertX ? control.Right : control.Left;
		}
	}

	//-------------------------------------------------------------------
	public bool Right {
		get {
			return invertX ? control.Left : control.Right;
		}
	}

	//-------------------------------------------------------------------
	public Vector2 Value {
		get {
			// Example with invertY only: an inner Value of (0.3, -0.8) becomes (0.3, 0.8). Up and
			// Down swap in the same way, so the flags and the vector stay in agreement.
			return new Vector2(invertX ? -control.Value.x : control.Value.x, invertY ? -control.Value.y : control.Value.y);
		}
	}
}
