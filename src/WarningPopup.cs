/*
 * Shows a message with one button that works in one of two modes. In Okay mode the button closes
 * the popup; otherwise it is labelled Update, fetches the server config and opens a URL taken from
 * it. DisplayErrorMsg sets the message and the mode, and the static _warning field gives callers
 * the instance.
 */
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using Tellazo.UI;
using VelvoMex;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using static Tellazo.Communication.Server.ServerCommunicator;

public class WarningPopup : PopupBase
{
    [SerializeField] private Text _warningMsg;
    [SerializeField] private Button btn;
    [SerializeField] private Text changeableText;
    [SerializeField] private Image BlurImage;

    private bool _isOkayButton;
    public static WarningPopup _warning;
    private static System.Action<GetConfigResponse> so;

    private void Awake()
    {
        // Holds the most recently awakened WarningPopup, so callers can reach it without a scene
        // search.
        _warning = this;
        btn.onClick.AddListener(() => { OnBtnClick(); });
    }

    void Destroy()
    {
        btn.onClick.RemoveAllListeners();
    }

    public override void Activate()
    {
        base.Activate();
    }
    public override void Deactivate()
    {
        base.Deactivate();
    }


    /// <summary>
    /// Calls the factory's DeactivateTopPopup rather than deactivating WarningPopup by type.
    /// </summary>
    public override void OnBackKeyPressed()
    {
        PopupFactory.Instance.DeactivateTopPopup();

    }


    /// <summary>
    /// Call this before the user presses the button, because the stored flag decides what the click
    /// does.
    /// </summary>
    public void DisplayErrorMsg(string warningMsg, bool pIsOkayButton)
    {
        _isOkayButton = pIsOkayButton;

        if (pIsOkayButton == true)
        {
            _warningMsg.text = warningMsg;
            changeableText.text = "Okay";
        }
        else
        {
            _warningMsg.text = warningMsg;

            changeableText.text = "Update";

        }
    }
    void OnBtnClick()
    {
        if (_isOkayButton == true)
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            PopupFactory.Instance.Deactivate<WarningPopup>();
        }
        else
        {
            // In Update mode, nothing closes the popup; the click only fetches the config again.
            ServerCommunicator.Main.GetConfig(delegate (GetConfigResponse configResponse)
            {
                if (configResponse != null)
                {
                        // Opens the config_value of the second config_list entry. A null config
                        // answer opens nothing.
                        Application.OpenURL(configResponse.config_list[1].config_value);
                }
            });
        }
    }
}
