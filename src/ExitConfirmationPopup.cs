/*
 * Confirms an exit and, when OK is pressed, carries out one of two exits chosen by the number last
 * passed to DisplayMessage: quitting or leaving a match, or logging the user out. Awake stores the
 * popup in the static _instance and wires both buttons. DisplayMessage should therefore run before
 * OK is pressed, since otherwise the previous exit kind applies, or 0 on first use. Cancel plays a
 * sound and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using VelvoMex;
using UnityEngine.SceneManagement;
using Tellazo.Session;
using Tellazo.Communication.Server;
using System;
using Tellazo.PlayerProfile;

public class ExitConfirmationPopup : PopupBase
{

    [SerializeField]
    private Button _okayButton;

    [SerializeField]
    private Button _cancelButton;

    [SerializeField]
    private Text messageText;

    int exitType;

    public static ExitConfirmationPopup _instance;

    [SerializeField]
    GameObject BlurImage;
    static Action<UserRemoveFriendResponse> sc;

    public delegate void OnExitingDelegates();
    public static event OnExitingDelegates OnExitingGame;
    private void Awake()
    {
        _instance = this;

        _okayButton.onClick.AddListener(() =>
        {
            OnOkayBtnClick();

        });

        _cancelButton.onClick.AddListener(() =>
        {
            OnCancelBtnClick();

        });
    }

    private void Destroy()
    {
        _okayButton.onClick.RemoveAllListeners();

        _cancelButton.onClick.RemoveAllListeners();
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void OnBackKeyPressed()
    {

    }

    public override void Deactivate()
    {
        base.Deactivate();

        // OK is made clickable again on every close, so the next showing starts with it enabled
        // whatever state it was left in.
        _okayButton.interactable = true;
    }

    /// <summary>
    /// A pExitType of 0 means quit or leave the match, and any other value means log out.
    /// </summary>
    public void DisplayMessage(string msg,int pExitType)
    {
        messageText.text = msg;
        exitType =pExitType;
    }

    private void OnOkayBtnClick()
    {
        GameObject.FindObjectOfType<AudioManager>().PlaySound("PopupButton");

        // With exitType 0 the result depends on the active scene. Splash quits the application,
        // GamePlay tears the match down and returns to Splash, and any other scene does nothing
        // beyond the click sound.
        if (exitType==0)
        {
            if(SceneManager.GetActiveScene().name=="Splash")
            {
                Debug.Log("application quit");
                Application.Quit();
            }
            else if (SceneManager.GetActiveScene().name == "GamePlay")
            {



                // The room manager object is destroyed and gameplay audio and effects are stopped
                // before sessions are unloaded and the scene changes.
                Destroy(GameObject.Find("~RoomManager"));

                GameObject.FindObjectOfType<AudioManager>().StopSound("Gameplay");

                GameObject.FindObjectOfType<AudioManager>().StopAllSfx();

                SessionsManager.Main.UnloadSessions();

                // SkipSplash is set before Splash loads, and the logout branch below deletes the
                // same key.
                PlayerPrefs.SetInt("SkipSplash", 1);

                

                SceneManager.LoadScene("Splash");

                // An interstitial is shown only if one has already loaded. Otherwise no ad
                // appears.
                if (AdManager.Instance.IsInterstitialAdLoaded)
                {
                    AdManager.Instance.ShowInterstitial();
                }
            }

        }
        else
        {

            GameObject.FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");

            GameObject.FindObjectOfType<AudioManager>().StopSound("MainAudio");


            // The id and token are read as arguments before the deletions below, and those
            // deletions do not wait for the reply. The callback only logs.
            ServerCommunicator.Main.UserRemoveFriend(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), (_response =>
            {
                if (_response != null)
                    Debug.Log("Removed friend list succesfully");

            }));


            AdManager.Instance.DestroyBanner();

            // Deleting the saved id, tokens, login type and flags leaves no stored login for the
            // login screen opened below. This includes the FCMToken that
            // PushNotificationController writes when a push token arrives.
            PlayerPrefs.DeleteKey("userId");


            PlayerPrefs.DeleteKey("accessToken");

            PlayerPrefs.DeleteKey("fbAccessToken");

            PlayerPrefs.DeleteKey("LoginType");

            PlayerPrefs.DeleteKey("FCMToken");

            PlayerPrefs.DeleteKey("isFacebookUser");

            PlayerPrefs.DeleteKey("SkipSplash");

            FbScript.fbController.FbLogout();

            GoogleManager._instance.SignOut();

            PopupFactory.Instance.Deactivate<ExitConfirmationPopup>();

            ScreenFactory.Instance.Deactivate<Tellazo.UI.MainMenuScreen>();

            ScreenFactory.Instance.Activate<Tellazo.UI.LoginScreen>();
        }
    }

    private void OnCancelBtnClick()
    {

        GameObject.FindObjectOfType<AudioManager>().PlaySound("PopupButton");

        PopupFactory.Instance.Deactivate<ExitConfirmationPopup>();
    }


}
