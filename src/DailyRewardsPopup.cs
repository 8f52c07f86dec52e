/*
 * Shows the daily reward popup. Activating it asks the server for the reward using the stored user
 * id and access token, then writes the returned message into the text field. The okay button hides
 * the reward object, closes the popup and returns to the main menu with refreshed user details.
 */
using UnityEngine;
using VelvoMex;
using UnityEngine.UI;
using Tellazo.Communication.Server;
using Tellazo.UI;

public class DailyRewardsPopup : PopupBase
{
    [SerializeField] private Button okayBtn;
    public Transform Reward;
    [SerializeField] private Text messageText;
    /// <summary>
    /// Set in Awake, so it refers to the instance that woke most recently.
    /// </summary>
    public static DailyRewardsPopup Instance;
	[SerializeField]
	GameObject BlurImage;
    #region UnityAPI

    void Awake()
    {
        Instance = this;

        okayBtn.onClick.AddListener(() => OnOkayBtnCLick());
    }

    void Destroy()
    {
        okayBtn.onClick.RemoveAllListeners();
    }

    #endregion

    #region PublicAPI

    public override void Activate()
    {
        base.Activate();
        GetDailyReward();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void OnBackKeyPressed()
    {
        PopupFactory.Instance.DeactivateTopPopup();
    }
    #endregion

    #region PrivateApi

    private void OnOkayBtnCLick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        ScreenFactory.Instance.Activate<MainMenuScreen>();
        Reward.gameObject.SetActive(false);
        PopupFactory.Instance.Deactivate<DailyRewardsPopup>();
        ScreenFactory.Instance.Activate<MainMenuScreen>();
        MainMenuScreen.mainMenu.UpdateUserDetails();
         
        
    }

    private void GetDailyReward()
    {
        // Both values come from PlayerPrefs, where LoginManager.OnLogin writes them at login; the
        // message below is set only when the server's answer arrives, after Activate has returned.
        int uId = PlayerPrefs.GetInt("userId");
        string accToken = PlayerPrefs.GetString("accessToken");

        ServerCommunicator.Main.GetDailyReward(uId, accToken, 1, (DailyReward pResponse) =>
        {
            messageText.text = pResponse.message;
        });
    }



    #endregion


}
