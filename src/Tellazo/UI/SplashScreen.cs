/*
 * Splash screen that animates a loading slider while it checks the server and the stored login,
 * then opens the main menu or the login screen. OnShow starts the Load coroutine and, one second
 * later, WaitForSec. Connectivity changes and login retries can also rerun WaitForSec. WaitForSec
 * sets IsUserExist and IsLoadingComplete from the server answers. Load holds the slider between
 * 0.5 and 0.8 until IsLoadingComplete is set, then schedules LoadScreen, which picks the next
 * screen and clears the flags.
 */
using System.Collections;
using System.Collections.Generic;
using Tellazo.Communication;
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;


namespace Tellazo.UI
{
	public class SplashScreen : ScreenBase
	{
        /// <summary>
        /// Written only by HandleConnectionStatusChangeDelegate; WaitForSec runs its login checks
        /// only while this is true.
        /// </summary>
        bool IsInternetConnected;

        [SerializeField]
        Slider loading;

        /// <summary>
        /// Set by the login checks in WaitForSec and read by Load to release the slider and
        /// schedule LoadScreen.
        /// </summary>
        bool IsLoadingComplete;
        bool IsUserExist;
        /// <summary>
        /// True while a retry-login dialogue is up. While it is true, kConnected events do not
        /// rerun WaitForSec until the player retries.
        /// </summary>
        bool IsDialogueShown;

		public override void Activate()
		{
			base.Activate();
		}

		public override void Deactivate()
		{
			base.Deactivate();
		}

		/// <summary>
		/// Left empty; the Escape key is handled in Update, which quits the application.
		/// </summary>
		public override void OnBackKeyPressed()
		{

		}


		IEnumerator Load()
		{
			float progress = 0;

			// At 60 frames per second, progress rises by about 0.017 per frame and passes 0.5
			// after about half a second. It then holds until IsLoadingComplete is set, and needs
			// about half a second more to pass 1.
			while (progress <= 1)
			{
				// The hold band is open at both ends. Progress stalls only once it is strictly
				// above 0.5, and advances freely again once it reaches 0.8.
				if(progress > 0.5f && progress <0.8f)
				{
					if(IsLoadingComplete)
					{
						progress += Time.deltaTime;
					}
				}
				else
				{
					progress += Time.deltaTime;
				}
				UpdateSlider(progress);

				// The loop ends on the frame progress passes 1, so LoadScreen is scheduled once,
				// half a second later, and only if IsLoadingComplete is true on that frame.
				if (IsLoadingComplete && progress > 1f)
				{
					Invoke("LoadScreen", 0.5f);
				}

				yield return null;
			}
		}

		public void UpdateSlider(float pProgress)
		{
			loading.value = pProgress;
		}

		void LoadScreen()
		{
            // IsUserExist is true only after a non-null detail response. No stored user id, or a
            // null response, both lead to the login screen.
            if(IsUserExist)
            {
                reset();
                // Profile XP and level set during the login check are copied into GameManager's
                // previous values.
                GameManager.Main.PreviousXp = ActivePlayerProfile.Main.PlayerXP;
                GameManager.Main.PreviousLevel = ActivePlayerProfile.Main.PlayerLevel;
                ScreenFactory.Instance.Activate<MainMenuScreen>();
                ScreenFactory.Instance.Deactivate<SplashScreen>();
                FindObjectOfType<AudioManager>().PlaySound("MainAudio");
                StopCoroutine("Load");
            }
            else
            {
                reset();
                ScreenFactory.Instance.Activate<LoginScreen>();
                ScreenFactory.Instance.Deactivate<SplashScreen>();
            }
			
		}

        void reset()
        {
            IsLoadingComplete = false;
            IsUserExist = false;
            IsInternetConnected = false;
        }

            /// <summary>
            /// Subscriptions to these static events are added here and removed in OnDisable. Only
            /// an enabled splash screen reacts to them, and the events stop calling a disabled
            /// instance.
            /// </summary>
            void OnEnable()
        {
            ConnectivityChecker.ConnectionStatusChange += HandleConnectionStatusChangeDelegate;
            UIController.OnRetryLogin += UIController_OnRetryLogin;
            UIController.OnRetryLoginDialogueShown += UIController_OnRetryLoginDialogueShown;
        }

        void UIController_OnRetryLoginDialogueShown()
        {
            IsDialogueShown = true;
        }

        /// <summary>
        /// Clears the dialogue flag first, so later kConnected events may rerun the check, then
        /// asks the server immediately.
        /// </summary>
        void UIController_OnRetryLogin()
        {
            IsDialogueShown = false;
            WaitForSec();
        }

        void OnDisable()
        {
            ConnectivityChecker.ConnectionStatusChange -= HandleConnectionStatusChangeDelegate;
            UIController.OnRetryLogin -= UIController_OnRetryLogin;
            UIController.OnRetryLoginDialogueShown -= UIController_OnRetryLoginDialogueShown;
        }

		/// <summary>
		/// WaitForSec runs one second after the coroutine starts. Its login checks go ahead only if
		/// a kSlow or kConnected status has arrived by the time the config response comes back.
		/// </summary>
		public override void OnShow()
		{
			StartCoroutine(Load());
            Invoke("WaitForSec", 1f);
		}

			void Update()
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					Application.Quit();
				}
			}


			void HandleConnectionStatusChangeDelegate(bool isConnectionAvailable, eInternetConnectionStatus eStatus)
			{
				// kSlow counts as connected but, unlike kConnected, does not start a new check.
				// kDisconnected only clears the flag.
				if (eStatus == eInternetConnectionStatus.kSlow)
				{
				    IsInternetConnected = true;
				}
				else if (eStatus == eInternetConnectionStatus.kDisconnected)
				{
					IsInternetConnected = false;
				}
			    else if (eStatus == eInternetConnectionStatus.kConnected)
				{
					IsInternetConnected = true;
                    // While the retry dialogue is up, UIController_OnRetryLogin starts the check
                    // instead, so a reconnect does not start one under the dialogue.
                    if(!IsDialogueShown)
                    {
                        WaitForSec();
                    }
				}

			}

        /// <summary>
        /// Runs the startup check through nested server callbacks: config first, then badge reset
        /// and user details, then clan details, optional Google authentication and the Facebook
        /// friend upload. Only the null-config path reschedules itself. Each path that reaches the
        /// stored-user check sets IsLoadingComplete once its last awaited callback returns.
        /// </summary>
        void WaitForSec()
        {
            ServerCommunicator.Main.GetConfig(delegate (GetConfigResponse configResponse)
            {
                if (configResponse != null)
                {
                    // Only the first config entry is compared against a fixed string. Any other
                    // value shows the update-required warning and leaves IsLoadingComplete unset,
                    // so the slider stays held.
                    if (configResponse.config_list[0].config_value == "v0.0.2")
                    {
                        if (IsInternetConnected)
                        {
                            Debug.Log("userId is : " + PlayerPrefs.GetInt("userId"));

                            // With no stored user id the check ends here: IsUserExist stays false
                            // and LoadScreen will open the login screen.
                            if (!PlayerPrefs.HasKey("userId"))
                            {
                                IsUserExist = false;
                                IsLoadingComplete = true;
                            }
                            else
                            {
                                int userId = PlayerPrefs.GetInt("userId");
                                string accessToken = PlayerPrefs.GetString("accessToken");

                                // The badge reset result is ignored, and the details request is
                                // sent without waiting for it.
                                ServerCommunicator.Main.UserResetBadge(userId, accessToken, delegate (UserResetBadgeResponse _response)
                                {

                                });
                               
                                ServerCommunicator.Main.LoginGetDetails(userId, accessToken, delegate (UserDetailResponse detailResponse)
                                {
                                    if (detailResponse != null)
                                    {
                                        PlayerProfile.ActivePlayerProfile.Main.ClanId = detailResponse.clan_id;
                                        PlayerProfile.ActivePlayerProfile.Main.PlayerDiamond = detailResponse.diamond;
                                        // Chained assignments store the server XP and level in
                                        // both the profile and GameManager's previous values.
                                        GameManager.Main.PreviousXp = PlayerProfile.ActivePlayerProfile.Main.PlayerXP = detailResponse.xp;
                                        GameManager.Main.PreviousLevel = PlayerProfile.ActivePlayerProfile.Main.PlayerLevel = detailResponse.level;
                                        // A value of 1 turns tutorial mode off; any other value,
                                        // including 0, turns it on.
                                        if (detailResponse.tutorial_played == 1)
                                        {
                                            GameManager.Main.IsTutorialMode = false;
                                            GameManager.Main.IsGangwarsTutorialDone = false;
                                        }
                                        else
                                        {
                                            GameManager.Main.IsTutorialMode = true;
                                        }
                                        PlayerProfile.ActivePlayerProfile.Main.PlayerLoginType = true;
                                        PlayerProfile.ActivePlayerProfile.Main.PlayerName = detailResponse.user_name;

                                        IsUserExist = true;

                                        // In this branch IsLoadingComplete is set only in this
                                        // callback, even when its response is null. The slider
                                        // therefore waits for the clan request but not for the
                                        // Google or Facebook steps below.
                                        ServerCommunicator.Main.ClanGetDetail(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), ActivePlayerProfile.Main.ClanId, delegate (ClanGetDetailResponse response)
                                        {
                                            if (response != null)
                                            {
                                                // Admin status comes from comparing the clan owner
                                                // id with the stored user id.
                                                if (response.clan_detail.owner_user_id == PlayerPrefs.GetInt("userId"))
                                                {
                                                    PlayerProfile.ActivePlayerProfile.Main.IsClanAdmin = true;

                                                }
                                                else
                                                {
                                                    PlayerProfile.ActivePlayerProfile.Main.IsClanAdmin = false;
                                                }
                                                ActivePlayerProfile.Main.ClanMemberCount = response.clan_detail.total_member;
                                            }
                                            IsLoadingComplete = true;
                                        });

                                        if (PlayerPrefs.GetInt("LoginType") == (int)LoginType.GoogleLogin)
                                        {
                                            // The authentication result is ignored and does not
                                            // affect the splash flow.
                                            Social.localUser.Authenticate(success =>
                                            {
                                            });
                                        }

                                        FbScript.fbController.FbFriendList(delegate (bool isFbFriendCallDone)
                                        {
                                            if (isFbFriendCallDone)
                                            {
                                                List<FBFriend> friendList = FbScript.fbController.fbFriendsData.FriendData;
                                                string fbFriendList = string.Empty;


                                                // Joins friend ids with commas and no trailing
                                                // comma: ids A, B and C give "A,B,C". An empty list
                                                // sends an empty string.
                                                for (int i = 0; i < friendList.Count; i++)
                                                {
                                                    if (i == friendList.Count - 1)
                                                    {
                                                        fbFriendList += friendList[i].FBFriendId;
                                                    }
                                                    else
                                                    {
                                                        fbFriendList = fbFriendList + friendList[i].FBFriendId + ",";
                                                    }
                                                }

                                                ServerCommunicator.Main.AddFriend(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), fbFriendList, delegate (UserAddFriendResponse _response)
                                                {
                                                    if (_response != null)
                                                    {
                                                        Debug.Log("done succesful");
                                                    }
                                                });

                                            }
                                        });


                                    }
                                    else
                                    {
                                        // Shows the message, removes every stored login key along
                                        // with SkipSplash, and signs out of Google. It then sets
                                        // IsLoadingComplete, so LoadScreen moves on to the login
                                        // screen.
                                        PopupFactory.Instance.Activate<ClanInvitedPopup>();
                                        ClanInvitedPopup._instance.DisplayMsg("You have already logged in on other device", true);
                                        PlayerPrefs.DeleteKey("userId");
                                        PlayerPrefs.DeleteKey("accessToken");
                                        PlayerPrefs.DeleteKey("fbAccessToken");
                                        PlayerPrefs.DeleteKey("LoginType");
                                        PlayerPrefs.DeleteKey("FCMToken");
                                        PlayerPrefs.DeleteKey("isGuestUser");
                                        PlayerPrefs.DeleteKey("isFacebookUser");
                                        PlayerPrefs.DeleteKey("SkipSplash");
                                        GoogleManager._instance.SignOut();
                                        IsUserExist = false;
                                        IsLoadingComplete = true;
                                    }
                                });
                            }
                        }
                    }
                    else
                    {
                        PopupFactory.Instance.Activate<WarningPopup>();
                        WarningPopup._warning.DisplayErrorMsg("New update available, \nPlease update to continue!!", false);
                    }
                }
                else if (IsInternetConnected)
                {
                    // A failed request while connected is asked again a second later; without a
                    // connection the next kConnected asks again.
                    Invoke("WaitForSec", 1f);
                }
            });
        }
    }
}
