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
			// With inversion on, idle input (both flags false) reads as both directions true.
			return invertY ? !control.Up : control.Up;
		}
	}
	//-------------------------------------------------------------------

	public bool Down {
		get {
			return invertY ? !control.Down : control.Down;
		}
	}


	//-------------------------------------------------------------------
	public bool Left {
		get {
			return invertX ? !control.Left : control.Left;
		}
	}

	//-------------------------------------------------------------------
	public bool Right {
		get {
			return invertX ? !control.Right : control.Right;
		}
	}

	//-------------------------------------------------------------------
	public Vector2 Value {
		get {
			// Inverts as 1 - v, which mirrors values inside 0..1. For example, x = 0.25 becomes
			// 0.75, and 1 becomes 0.
			return new Vector2(invertX ? 1 - control.Value.x : control.Value.x, invertY ? 1 - control.Value.y : control.Value.y);
		}
	}
}
