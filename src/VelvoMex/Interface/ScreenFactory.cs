/*
 * Defines the back-key interface for screens, plus a screen factory that tracks the current top
 * screen and passes Escape presses to it. On Init the factory publishes itself as Instance and
 * shows the default screen if one is set.
 */
using VelvoMex;
using UnityEngine;


namespace VelvoMex.Interface
{
    /// <summary>
    /// Used to inform screen when user pressed back key
    /// </summary>
    public interface IScreenControl
    {
        void OnBackKeyPressed();
    }
}


public class ScreenFactory : UIAbstractFactory<ScreenBase> , IInputObserver
{
    public ScreenBase defaultScreen;
    public static ScreenFactory Instance
    {
        get; private set;
    }

    private ScreenBase currentScreen = null;

    protected override void Init()
    {
        base.Init();
        // Overwritten by each factory that runs Init, so the last one wins.
        Instance = this;

        if (null != defaultScreen)
        {
            defaultScreen.Activate();
            StartCoroutine(CallBackRoutine(defaultScreen.OnShow));
            currentScreen = defaultScreen;
        }

    }

    protected override void OnTopPanelChanged(ScreenBase top)
    {
        currentScreen = top;
    }

    public virtual ScreenBase Deactivate(ScreenBase panel)
    {
        panel.Deactivate();
        // The hide callback runs as a coroutine on the factory rather than on the panel, whose
        // object was just deactivated and so cannot run coroutines.
        StartCoroutine(CallBackRoutine(panel.OnHide));
        return panel;
    }

    public void Notify(KeyCode keyCode)
    {
        // Only Escape is handled, and other key codes are ignored.
        switch (keyCode)
        {
            case KeyCode.Escape:
                {
                    if (null != currentScreen)
                        currentScreen.OnBackKeyPressed();
                    break;
                }

            default:
                break;
        }
    }
}
