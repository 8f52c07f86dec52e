/*
 * Small warning popup: Awake publishes the latest instance through Instance, ShowWarning sets its
 * text, and OnPopupAnimDone deactivates it through PopupFactory.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WarningSmallPopup : PopupBase
{
	public static WarningSmallPopup Instance;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private Text warningText;

	public WarningSmallPopup()
	{
	}

	private void Awake()
	{
		WarningSmallPopup.Instance = this;
	}

	public override void Activate()
	{
		base.Activate();
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}

	public void ShowWarning(string pText)
	{
		warningText.text = pText;
	}

	public void OnPopupAnimDone()
	{
		PopupFactory.Instance.Deactivate<WarningSmallPopup>();
	}
}
