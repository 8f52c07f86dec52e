using VelvoMex;
using UnityEngine;

/// <summary>
/// Opens and closes the popups by type, as ScreenFactory does for screens. The back key goes to
/// the popup on top.
/// </summary>
public class PopupFactory : UIAbstractFactory<PopupBase>, IInputObserver
{
    public static PopupFactory Instance
    {
        get; private set;
    }

    /// <summary>
    /// The last opened popup that is still open, or null when none is.
    /// </summary>
    public PopupBase CurrentPopup
    {
        get
        {
            return TopPanel;
        }
    }

    protected override void Init()
    {
        base.Init();
        Instance = this;
    }

    /// <summary>
    /// Closes the last opened popup, even one that has just closed itself (its entry only leaves
    /// at the end of the frame), and nothing below it.
    /// </summary>
    public void DeactivateTopPopup()
    {
        if (openOrder.Count > 0)
            m_Close(openOrder[openOrder.Count - 1]);
    }

    public void Notify(KeyCode keyCode)
    {
        // Unity reports the Android back button as Escape. All other keys are ignored.
        if (KeyCode.Escape == keyCode && null != CurrentPopup)
            CurrentPopup.OnBackKeyPressed();
    }
}
