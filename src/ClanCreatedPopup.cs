/*
 * Shows a clan-created confirmation, then two seconds later replaces it with the clan chat popups
 * and closes the clan page and clan creation popups.
 */
using VelvoMex;
using UnityEngine;
public class ClanCreatedPopup : PopupBase
{
    [SerializeField] GameObject BlurImage;
    public override void Activate()
    {
        base.Activate();
    }
    public override void Deactivate()
    {
        base.Deactivate();
    }
    public override void OnBackKeyPressed()
    {
        base.OnBackKeyPressed();
    }
    public override void OnShow()
    {
        // Invoke finds the method by its string name, so renaming WaitForSec silently stops the
        // delayed switch.
        Invoke("WaitForSec", 2);
    }
    private void WaitForSec()
    {
        PopupFactory.Instance.Activate<Tellazo.Clan.ClanChatManagePopup>();
        PopupFactory.Instance.Activate<Tellazo.Clan.ChatClanPopup>();
        PopupFactory.Instance.Deactivate<ClanCreatedPopup>();
        PopupFactory.Instance.Deactivate<ClanPagePopup>();
        PopupFactory.Instance.Deactivate<Tellazo.Clan.CreateClanPopup>();
    }
}
