/// <summary>
/// Builds a four-way digital direction from four separate buttons. Each direction flag reads its
/// own button's Pressed at the moment it is asked, and nothing is stored between reads. So a
/// one-shot button behind a direction reports true only in the frame its key goes down.
/// </summary>
public class DigitalToDirectionAdapter : IDigitalDirectionControl
{
	private IDigitalControl upControl;
	private IDigitalControl downControl;
	private IDigitalControl leftControl;
	private IDigitalControl rightControl;

	public DigitalToDirectionAdapter(IDigitalControl upControl, IDigitalControl downControl,
		IDigitalControl leftControl, IDigitalControl rightControl)
	{
		this.upControl = upControl;
		this.downControl = downControl;
		this.leftControl = leftControl;
		this.rightControl = rightControl;
	}

	//-------------------------------------------------------------------
	public bool Up
	{
		get
		{
			return upControl.Pressed;
		}
	}

	//-------------------------------------------------------------------
	public bool Down
	{
		get
		{
			return downControl.Pressed;
		}
	}

	//-------------------------------------------------------------------
	public bool Left
	{
		get
		{
			return leftControl.Pressed;
		}
	}

	//-------------------------------------------------------------------
	public bool Right
	{
		get
		{
			return rightControl.Pressed;
		}
	}
}
