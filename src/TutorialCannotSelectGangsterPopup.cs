/*
 * Shows a tutorial notice that closes itself: OnShow schedules DismissPopup two seconds later, and
 * DismissPopup deactivates the popup through PopupFactory.
 */
using VelvoMex;

public class TutorialCannotSelectGangsterPopup : PopupBase
{
	public TutorialCannotSelectGangsterPopup()
	{
	}

	public override void OnShow()
	{
		base.OnShow();
		Invoke("DismissPopup", 2f);
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}

	private void DismissPopup()
	{
		PopupFactory.Instance.Deactivate<TutorialCannotSelectGangsterPopup>();
	}
}
