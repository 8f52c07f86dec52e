/*
 * Popup with only the base show and hide behaviour.
 */
using VelvoMex;
using UnityEngine;


public class InternetDisconnectedPopupGameplay : PopupBase
{

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();

    }

}
