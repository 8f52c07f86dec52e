/*
 * Notice popup that closes itself when its okay button is tapped, playing the click sound; the
 * back key instead closes whatever popup is on top.
 */
using Tellazo.Pvp;
using Tellazo.TagTeam;
using Tellazo.UI;
using UnityEngine;
using UnityEngine.UI;

public class RoomStartedPopup : VelvoMex.PopupBase
{
    [SerializeField]
    Button okayButton;
    [SerializeField]
    GameObject BlurImage;

    /// <summary>
    /// Activate and Deactivate only forward to the base popup.
    /// </summary>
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
        PopupFactory.Instance.DeactivateTopPopup();
    }

    void Awake()
    {
        okayButton.onClick.AddListener(() => { OnOkayBtnCLick(); });
    }

    void OnOkayBtnCLick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<RoomStartedPopup>();
    }
}
