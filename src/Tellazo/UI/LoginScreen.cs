/*
 * Runs the login screen's three sign-in paths: the Google button, the guest button and the Google
 * listener's LoginCallback event. Each path makes a server login call and stores the returned user
 * id and token through LoginManager.OnLogin. It then requests the user's details with them, copies
 * those into PlayerPrefs, ActivePlayerProfile and GameManager, closes the loading popup and
 * switches to the main menu. A null login or detail response ends the path with the
 * already-logged-in message, and a failed Google sign-in shows a toast instead.
 */
namespace Tellazo.UI
{
    using Tellazo.Communication.Server;
    using Tellazo.PlayerProfile;
    using VelvoMex;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.SocialPlatforms;
    using UnityEngine.SceneManagement;

    public class LoginScreen : ScreenBase
    {

        #region PrivateAndProtectedMembers

        /// <summary>
        /// googleEventListner must be assigned in the inspector, since Activate and OnDestroy both
        /// use it.
        /// </summary>
        [SerializeField] private Button googleLoginButton;
        [SerializeField] private Button guestLoginButton;
        [SerializeField] private GoogleEventListener googleEventListner;
        /// <summary>
        /// Sent to the server with each Google login; it comes from the "forceLogin" PlayerPrefs
        /// key, or is 2 when that key is absent.
        /// </summary>
        private int _forceLogin;


        #endregion

        #region UnityAPI

        private void Awake()
        {
            // Plays the main audio as soon as the screen wakes; it is played again after a
            // successful login, once the Sfx and Music settings have been saved.
            FindObjectOfType<AudioManager>().PlaySound("MainAudio");
            googleLoginButton.onClick.AddListener(() => OnGoogleBtnClick());
            guestLoginButton.onClick.AddListener(() => OnGuestLogin());

        }

        /// <summary>
        /// Removes the button listeners added in Awake and the event handler added in Activate, so
        /// a destroyed screen gets no more clicks or sign-in events.
        /// </summary>
        private void OnDestroy()
        {
            googleLoginButton.onClick.RemoveAllListeners();
            guestLoginButton.onClick.RemoveAllListeners();
            googleEventListner.LoginCallback -= new GoogleEventListener.LoginCallbackDelegate(c_OnSignInCallback_GoogleEventListener);
        }

        #endregion

        #region PublicAPI

        public override void Activate()
        {
            base.Activate();
            // The handler is taken off before it is added, so activating the screen again adds it
            // once; OnDestroy takes it off.
            googleEventListner.LoginCallback -= new GoogleEventListener.LoginCallbackDelegate(c_OnSignInCallback_GoogleEventListener);
            googleEventListner.LoginCallback += new GoogleEventListener.LoginCallbackDelegate(c_OnSignInCallback_GoogleEventListener);

        }

        /// <summary>
        /// Same flow as GoogleSigin, started by the listener's event; a null response is shown as a
        /// login already active on another device.
        /// </summary>
        private void c_OnSignInCallback_GoogleEventListener(string userName, string userId)
        {
            // The device identifier and the force-login value are read fresh on every attempt, so
            // a changed "forceLogin" key takes effect on the next login.
            string deviceToken = SystemInfo.deviceUniqueIdentifier;
            if (PlayerPrefs.HasKey("forceLogin"))
            {
                _forceLogin = PlayerPrefs.GetInt("forceLogin");
            }
            else
            {
                _forceLogin = 2;
            }



            // The Google id and name come from the event's arguments here, not from
            // Social.localUser as in GoogleSigin, and the FCM token comes from PlayerPrefs.
            ServerCommunicator.Main.GoogleLogin((int)LoginType.GoogleLogin, userId, deviceToken, _forceLogin, userName, PlayerPrefs.GetString("FCMToken"), (UserLoginResponse loginResponse) =>
            {
                if (loginResponse == null)
                {
                    m_OnLoginRefused();
                    return;
                }
                // The credentials are saved before the detail request, so they stay stored even if
                // that request then fails.
                LoginManager.Main.OnLogin(loginResponse.user_id, loginResponse.access_token);

                ServerCommunicator.Main.LoginGetDetails(loginResponse.user_id, loginResponse.access_token, (UserDetailResponse detailResponse) =>
                {
                    if (detailResponse == null)
                    {
                        m_OnLoginRefused();
                        return;
                    }
                    //detail get success
                    PlayerPrefs.SetInt("LoginType", (int)LoginType.GoogleLogin);
                    PlayerPrefs.SetInt("Sfx", detailResponse.sfx);
                    PlayerPrefs.SetInt("Music", detailResponse.music);
                    // PlaySound runs after the Sfx and Music preferences from the server have been
                    // stored.
                    FindObjectOfType<AudioManager>().PlaySound("MainAudio");
                    PlayerPrefs.SetInt("PreviousLoginType", (int)LoginType.GoogleLogin);
                    // The remaining detail fields go to ActivePlayerProfile and GameManager rather
                    // than PlayerPrefs.
                    ActivePlayerProfile.Main.ClanId = detailResponse.clan_id;
                    UIController.controller.ClanAdminDetails();
                    ActivePlayerProfile.Main.PlayerDiamond = detailResponse.diamond;
                    // The chained assignment gives both values the same number: an xp of 350 sets
                    // PlayerXP and PreviousXp to 350, and the level line works the same way.
                    GameManager.Main.PreviousXp = ActivePlayerProfile.Main.PlayerXP = detailResponse.xp;
                    GameManager.Main.PreviousLevel = ActivePlayerProfile.Main.PlayerLevel = detailResponse.level;
                    ActivePlayerProfile.Main.PlayerName = detailResponse.user_name;
                    // Only a tutorial_played of exactly 1 turns tutorial mode off (and also clears
                    // IsGangwarsTutorialDone); any other value, such as 0, turns it on.
                    if (detailResponse.tutorial_played == 1)
                    {
                        GameManager.Main.IsTutorialMode = false;
                        GameManager.Main.IsGangwarsTutorialDone = false;
                    }
                    else
                    {
                        GameManager.Main.IsTutorialMode = true;
                    }
                    // The loading popup is closed and the screens swapped only after every detail
                    // has been copied, so the main menu opens with the new profile.
                    PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                    ScreenFactory.Instance.Deactivate<LoginScreen>();
                    ScreenFactory.Instance.Activate<MainMenuScreen>();
                });

            });
        }


        public override void Deactivate()
        {
            base.Deactivate();

        }

        public override void OnBackKeyPressed()
        {
            // Back on the login screen asks for confirmation to quit rather than closing anything.
            PopupFactory.Instance.Activate<ExitConfirmationPopup>();
            ExitConfirmationPopup._instance.DisplayMessage("Are you sure you want to quit the game?", 0);
        }

        /// <summary>
        /// Shows the loading popup, then asks GoogleManager to sign in; only on success are the
        /// Social.localUser id and name read and sent to the server.
        /// </summary>
        public void GoogleSigin()
        {
            string deviceToken = SystemInfo.deviceUniqueIdentifier;
            if (PlayerPrefs.HasKey("forceLogin"))
            {
                _forceLogin = PlayerPrefs.GetInt("forceLogin");
            }
            else
            {
                _forceLogin = 2;
            }
            PopupFactory.Instance.Activate<LoadingPanelPopup>();
            GoogleManager._instance.GoogleSigin((bool success) =>
            {
                // This flag is only the platform's sign-in result; the server may still refuse the
                // login afterwards.
                if (success)
                {
                    string userId = Social.localUser.id; //fetch user's id
                    string userName = Social.localUser.userName; // fetch user's name

                    ServerCommunicator.Main.GoogleLogin((int)LoginType.GoogleLogin, userId, deviceToken, _forceLogin, userName, PlayerPrefs.GetString("FCMToken"), (UserLoginResponse loginResponse) =>
                    {
                        if (loginResponse != null)
                        {
                            //login success
                            LoginManager.Main.OnLogin(loginResponse.user_id, loginResponse.access_token);

                            // The detail request uses the id and token just returned, not values
                            // read back from PlayerPrefs.
                            ServerCommunicator.Main.LoginGetDetails(loginResponse.user_id, loginResponse.access_token, (UserDetailResponse detailResponse) =>
                            {
                                // A null detail response is shown as the null login response
                                // below.
                                if (detailResponse != null)
                                {
                                    //detail get success
                                    PlayerPrefs.SetInt("LoginType", (int)LoginType.GoogleLogin);
                                    PlayerPrefs.SetInt("Sfx", detailResponse.sfx);
                                    PlayerPrefs.SetInt("Music", detailResponse.music);
                                    FindObjectOfType<AudioManager>().PlaySound("MainAudio");
                                    PlayerPrefs.SetInt("PreviousLoginType", (int)LoginType.GoogleLogin);
                                    ActivePlayerProfile.Main.ClanId = detailResponse.clan_id;
                                    UIController.controller.ClanAdminDetails();
                                    ActivePlayerProfile.Main.PlayerDiamond = detailResponse.diamond;
                                    GameManager.Main.PreviousXp = ActivePlayerProfile.Main.PlayerXP = detailResponse.xp;
                                    GameManager.Main.PreviousLevel = ActivePlayerProfile.Main.PlayerLevel = detailResponse.level;
                                    ActivePlayerProfile.Main.PlayerName = detailResponse.user_name;
                                    if (detailResponse.tutorial_played == 1)
                                    {
                                        GameManager.Main.IsTutorialMode = false;
                                        GameManager.Main.IsGangwarsTutorialDone = false;
                                    }
                                    else
                                    {
                                        GameManager.Main.IsTutorialMode = true;
                                    }
                                    PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                                    ScreenFactory.Instance.Deactivate<LoginScreen>();
                                    ScreenFactory.Instance.Activate<MainMenuScreen>();
                                }
                                else
                                {
                                    m_OnLoginRefused();
                                }

                            });
                        }
                        else
                        {
                            PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                            PopupFactory.Instance.Activate<ClanInvitedPopup>();
                            ClanInvitedPopup._instance.DisplayMsg("You have already logged in on other device", true);
                        }

                    });
                }
                else
                {
                    // A failed Google sign-in reaches neither server call; the loading popup is
                    // closed and an Android toast is shown.
                    PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                    waqashaxhmi.AndroidNativePlugin.AndroidNativePluginLibrary.Instance.ShowToast("Google login failed", 0);
                }
            });
        }

        #endregion

        #region PrivateApi

        /// <summary>
        /// A login or detail request answered with nothing is shown as a login already active on
        /// another device, as GoogleSigin does for the login.
        /// </summary>
        private void m_OnLoginRefused()
        {
            // Every null-response path ends here, so this is where the loading popup opened for
            // the attempt is closed.
            PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
            PopupFactory.Instance.Activate<ClanInvitedPopup>();
            ClanInvitedPopup._instance.DisplayMsg("You have already logged in on other device", true);
        }

        private void OnGoogleBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            GoogleSigin();
        }

        /// <summary>
        /// Guest login; the detail handling matches the Google paths except that
        /// LoginType.GuestLogin is saved.
        /// </summary>
        private void OnGuestLogin()
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            PopupFactory.Instance.Activate<LoadingPanelPopup>();
            string deviceToken = SystemInfo.deviceUniqueIdentifier;
            string userName = "Guest User";
            // The guest call sends only the device identifier, the fixed name "Guest User" and the
            // FCM token; unlike GoogleLogin, it takes no force-login value.
            ServerCommunicator.Main.GuestLogin((int)LoginType.GuestLogin, deviceToken, userName, PlayerPrefs.GetString("FCMToken"), (UserLoginResponse loginResponse) =>
            {
                // A null response (here or for the details) is shown as in GoogleSigin.
                if (loginResponse == null)
                {
                    m_OnLoginRefused();
                    return;
                }
                LoginManager.Main.OnLogin(loginResponse.user_id, loginResponse.access_token);
                ServerCommunicator.Main.LoginGetDetails(loginResponse.user_id, loginResponse.access_token, (UserDetailResponse detailResponse) =>
                {
                    if (detailResponse == null)
                    {
                        m_OnLoginRefused();
                        return;
                    }
                    //detail get success
                    PlayerPrefs.SetInt("LoginType", (int)LoginType.GuestLogin);
                    PlayerPrefs.SetInt("Sfx", detailResponse.sfx);
                    PlayerPrefs.SetInt("Music", detailResponse.music);
                    FindObjectOfType<AudioManager>().PlaySound("MainAudio");
                    // Saving GuestLogin as PreviousLoginType overwrites a Google value left from
                    // an earlier session.
                    PlayerPrefs.SetInt("PreviousLoginType", (int)LoginType.GuestLogin);
                    ActivePlayerProfile.Main.ClanId = detailResponse.clan_id;
                    UIController.controller.ClanAdminDetails();
                    ActivePlayerProfile.Main.PlayerDiamond = detailResponse.diamond;
                    GameManager.Main.PreviousXp = ActivePlayerProfile.Main.PlayerXP = detailResponse.xp;
                    GameManager.Main.PreviousLevel = ActivePlayerProfile.Main.PlayerLevel = detailResponse.level;
                    ActivePlayerProfile.Main.PlayerName = detailResponse.user_name;
                    if (detailResponse.tutorial_played == 1)
                    {
                        GameManager.Main.IsTutorialMode = false;
                        GameManager.Main.IsGangwarsTutorialDone = false;
                    }
                    else
                    {
                        GameManager.Main.IsTutorialMode = true;
                    }
                    PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                    ScreenFactory.Instance.Deactivate<LoginScreen>();
                    ScreenFactory.Instance.Activate<MainMenuScreen>();
                });

            });
        }

        #endregion
    }

}
