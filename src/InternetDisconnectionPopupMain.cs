/*
 * Popup with no behaviour of its own; activation and deactivation go straight to PopupBase.
 */
using UnityEngine;
using VelvoMex;

public class InternetDisconnectionPopupMain : PopupBase
{

    public InternetDisconnectionPopupMain()
    {

    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
