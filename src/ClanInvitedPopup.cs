/*
 * Shows a clan message in a popup that either asks for confirmation or closes itself. DisplayMsg
 * with true appends a question and shows the okay and cancel buttons. With false it hides both
 * buttons and schedules WaitForSec three seconds later to close the popup. Okay stores the
 * forceLogin flag, closes the popup and swaps the main menu screen for the login screen, while
 * cancel and the back key only close it.
 */
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class ClanInvitedPopup : PopupBase
{
    [SerializeField]
    private Text inviteMsg;

    [SerializeField]
    private Button _okayBtn;

    [SerializeField]
    private Button _cancelBtn;

    /// <summary>
    /// Assigned in Awake, so it stays null until a ClanInvitedPopup has awoken; callers reach
    /// DisplayMsg through it.
    /// </summary>
    public static ClanInvitedPopup _instance;

    [SerializeField]
    GameObject BlurImage;

    private void Awake()
    {
        _instance = this;
        _okayBtn.onClick.AddListener(() => 
        {
            OnOkayBtnClick();
        });

        _cancelBtn.onClick.AddListener(() => 
        {
            OnCancelBtnCLick();
        });
    }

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

    public void DisplayMsg(string msg, bool value)
    {
        // A close still scheduled for an earlier message is cancelled, so it can't close this one.
        CancelInvoke("WaitForSec");
        if (value)
        {
            inviteMsg.text = msg + "\nDo you want to continue? ";
            _okayBtn.gameObject.SetActive(true);
            _cancelBtn.gameObject.SetActive(true);
        }
        else
        {
            inviteMsg.text = msg;
            // Invoke finds the method by its name string, so renaming WaitForSec stops the
            // automatic close without any compile error.
            Invoke("WaitForSec", 3f);
            _okayBtn.gameObject.SetActive(false);
            _cancelBtn.gameObject.SetActive(false);
        }
    }

    private void WaitForSec()
    {
        PopupFactory.Instance.Deactivate<ClanInvitedPopup>();
    }

    private void OnOkayBtnClick() 
    {
        //Set forcelogin variable to 1
        PlayerPrefs.SetInt("forceLogin", 1);

        PopupFactory.Instance.Deactivate<ClanInvitedPopup>();
        ScreenFactory.Instance.Deactivate<Tellazo.UI.MainMenuScreen>();
        ScreenFactory.Instance.Activate<Tellazo.UI.LoginScreen>();
    }

    private void OnCancelBtnCLick()
    {
        PopupFactory.Instance.Deactivate<ClanInvitedPopup>();
    }
}
