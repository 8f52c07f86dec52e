/*
 * Runs the game's main menu. Awake wires each button to a handler. Activate and OnShow reload the
 * profile from the server, animate the XP bar, show the daily reward marker, subscribe to ad and
 * purchase events and step through the tutorial stages. Play handlers set the shared GameManager
 * type and mode, then either open RoomScreen or join an AI room and poll its status each second
 * until the GamePlay scene loads. A notification poll repeats every few seconds to fill the badge,
 * and a null server answer to a profile, reward, clan or room request returns the player to the
 * login screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using Tellazo.Communication.Server;
using Tellazo.Clan;
using Tellazo.Notification;
using Tellazo.PlayerProfile;
using VelvoMex;
using UnityEngine.EventSystems;
using juego.inapp;
using System.Collections;

namespace Tellazo.UI
{
    #region PUBLIC_CLASS_MEMBERS

    /// <summary>
    /// Screen subclass shown and hidden through ScreenFactory; the base class Activate, Deactivate,
    /// OnShow and OnBackKeyPressed are overridden here, each calling the base first where it does
    /// so.
    /// </summary>
    public class MainMenuScreen : ScreenBase
    {
        #region PUBLIC_CLASS_MEMBERS

        #endregion

        #region PRIVATE_SERIALIZED_MEMBERS
        [SerializeField]
        private Text userIdText;
        [SerializeField]
        private Text LevelText;
        [SerializeField]
        private Text diamondCount;
        [SerializeField]
        private Text logoutText;
        [SerializeField]
        private Button settingsButton;
        [SerializeField]
        private Button dailyGiftBtn;
        [SerializeField]
        private Button leaderBoardBtn;
        [SerializeField]
        private Button friendListBtn;
        [SerializeField]
        private Button storeBtn;
        [SerializeField]
        private Button notificationBtn;
        [SerializeField]
        private Button _clanVsClanButton;
        [SerializeField]
        private Button _gangWarBtnSelected;
        [SerializeField]
        private Button _gangWarUnselected;
        [SerializeField]
        private Button _battle4WayBtnselectd;
        [SerializeField]
        private Button _battle4WayBtnUnSelectd;
        [SerializeField]
        private Button addXPBtn;
        [SerializeField]
        private Button logOutButton;
        [SerializeField]
        private Button WatchVideoButtons;
        [SerializeField]
        private Button _achievementsUIBtn;

        [Header("Gang War")]
        [SerializeField]
        private Button gw_PlayerVsAiBtn;
        [SerializeField]
        private Button gw_PlayerVsPlayerBtn;
        [SerializeField]
        private Button ClanButton;

        [Header("Battle 4 Way")]
        [SerializeField]
        private Button bw_PlayerVsAiBtn;
        [SerializeField]
        private Button bw_PlayerVsPlayerBtn;
        [SerializeField]
        private Button _tagTeam;
        [SerializeField]
        private GameObject gangWar;
        [SerializeField]
        private GameObject battle4Way;

        /// <summary>
        /// Static handle to the menu, set in Awake; if more than one instance wakes, the last one
        /// to run Awake is kept.
        /// </summary>
        public static MainMenuScreen mainMenu;
        /// <summary>
        /// Pointer-down trigger entry shared by the gang war and battle 4 way click areas. Activate
        /// creates a fresh one each time, and Deactivate removes it by reference, so only the entry
        /// stored here can be taken off again.
        /// </summary>
        private EventTrigger.Entry entry;
        [SerializeField]
        private EventTrigger gangwarClickTrigger;
        [SerializeField]
        private EventTrigger battle4WayClickTrigger;
        [SerializeField]
        private Slider levelBar;
        [SerializeField]
        private GameObject notificationCountPanel;
        [SerializeField]
        private Text notificationCountText;
        [SerializeField]
        private Transform rewards;
        [SerializeField]
        private GameObject rewardaAds;
        /// <summary>
        /// Running total shown on the notification badge. It grows with every poll that finds new
        /// items and goes back to 0 in Deactivate and when the notification screen is opened.
        /// </summary>
        private int _notificationCount;
        private string _dialyRewardMessage;
        private bool isExitingGame;
        [SerializeField]
        private GameObject FriendlistGameObject;

        [Header("Tutorial")]
        [SerializeField]
        private GameObject tutorialTransparentPanelOne;
        [SerializeField]
        private GameObject tutorialTransparentPanelTwo;
        [SerializeField]
        private GameObject tutorialTransparentPanelFb;
        [SerializeField]
        private GameObject tutorialOne;
        [SerializeField]
        private GameObject tutorialTwo;
        [SerializeField]
        private GameObject tutorialFb;
        [SerializeField]
        private GameObject TutorialGangwarsButtonGO;
        [SerializeField]
        private GameObject GangwarsButtonGO;
        [SerializeField]
        private GameObject tutorialPanelOne_G;
        [SerializeField]
        private GameObject tutorialPanelTwo_B;
        [SerializeField]
        private Button tutorialFbBtn;
        [SerializeField]
        private GameObject TutorialHand;
        [SerializeField]
        private GameObject TutorialFriendListButtonGO;

        #endregion

        #region PRIVATE_MEMBERS
        /// <summary>
        /// Cached copy of GameManager.Main.IsTutorialMode, refreshed in OnShow. It starts true, so
        /// until OnShow runs the click handlers behave as in the tutorial.
        /// </summary>
        private bool isTutorial = true;
        /// <summary>
        /// Latest room detail from the status poll, kept between coroutine passes so the branch
        /// that loads the game can read the players and board data.
        /// </summary>
        private RoomDetailResponse roomDetailResponse;

        #endregion

        #region CONST_MEMBERS
        /// <summary>
        /// Notification type codes compared in m_GetNotificationCount; invites of these types count
        /// only when sent by someone other than the current user.
        /// </summary>
        private const int TYPE_ROOM_INVITE = 1;
        private const int TYPE_CLAN_INVITE = 2;
     
        private const int TYPE_CLAN_MATCH_INVITE=3;

        private const int PLAYER_VS_PLAYER_RANK = 5;

      

        #endregion

        #region PUBLIC_EVENTS

        #endregion

        #region PUBLIC_METHODS
        #endregion

        #region PRIVATE_METHODS

        /// <summary>
        /// Runs once per instance, so each listener below is added exactly once; OnDestroy removes
        /// them again with RemoveAllListeners.
        /// </summary>
        private void Awake()
        {
            // The ad check starts before mainMenu is set. Its answer arrives in a callback, so the
            // buttons below are wired before it can act.
            m_CheckForWatchAdsReward();
            mainMenu = this;
            settingsButton.onClick.AddListener(() => OnSettingBtnClick());
            dailyGiftBtn.onClick.AddListener(() => OnDailyGiftBtnClick());
            leaderBoardBtn.onClick.AddListener(() => OnLeaderboardBtnClick());
            friendListBtn.onClick.AddListener(() => OnFriendsListBtnClick());
            storeBtn.onClick.AddListener(() => OnStoreBtnCLick());
            _gangWarBtnSelected.onClick.AddListener(() => OnGangWarBtnClick());
            _gangWarUnselected.onClick.AddListener(() => OnGangWarUnslctdBtnClick());
            _battle4WayBtnselectd.onClick.AddListener(() => OnBattle4WayBtnClick());
            _battle4WayBtnUnSelectd.onClick.AddListener(() => OnBattle4WayUnSelectdBtnClick());
            gw_PlayerVsAiBtn.onClick.AddListener(() => OnPvAiBtnCLick());
            gw_PlayerVsPlayerBtn.onClick.AddListener(() => OnPvPBtnCLick());
            ClanButton.onClick.AddListener(() => OnClanBtnClick());
            bw_PlayerVsAiBtn.onClick.AddListener(() => OnB4wPvAiBtnCLick());
            bw_PlayerVsPlayerBtn.onClick.AddListener(() => OnB4wPvPBtnCLick());
            _tagTeam.onClick.AddListener(() => OnTagTeamBtnClick());
            notificationBtn.onClick.AddListener(() => OnNotificationBtnClick());
            _clanVsClanButton.onClick.AddListener(() => OnClanVsClanBtnClick());
            addXPBtn.onClick.AddListener(() => OnAddXpBtnClick());
            logOutButton.onClick.AddListener(() => OnLogOutBtnCLick());
            WatchVideoButtons.onClick.AddListener(() => OnWatchVideoBtnClick());
            _achievementsUIBtn.onClick.AddListener(() => ShowAchievementUI());
            tutorialFbBtn.onClick.AddListener(() => OnTutorialFbBtnClick());
        }

        void Start()
        {
            
        }

     
        /// <summary>
        /// Requests a new interstitial as soon as one closes, so another is loading for the next
        /// time one is shown.
        /// </summary>
        void AdManager_OnInterstitialAdClosed()
        {
            AdManager.Instance.RequestInterstitial();
        }

        /// <summary>
        /// Shows the watch-video button once a rewarded video has loaded; OnWatchVideoBtnClick
        /// hides it again when the video is played.
        /// </summary>
        void AdManager_OnVideoLoaded()
        {
            rewardaAds.SetActive(true);
        }

        /// <summary>
        /// After a video closes, asks the server whether another may be watched. A null answer does
        /// nothing, so no new video is requested and the button stays hidden.
        /// </summary>
        void AdManager_OnVideoAdClosed()
        {
            ServerCommunicator.Main.AdCanShow(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), response =>
            {
                if (response != null)
                {
                    // If can_view is set, the next video is requested at once; otherwise the
                    // countdown coroutine requests it after time_remaining seconds.
                    if (response.can_view)
                        AdManager.Instance.RequestRewardBasedVideo();
                    else
                        StartCoroutine(CheckForTimeRemaining(response.time_remaining));
                }
            });
        }

        /// <summary>
        /// Announces a fixed 50-diamond reward; once the server has taken the view, reloads the
        /// profile to refresh the shown diamond count. The reward time is saved in PlayerPrefs as DateTime
        /// binary text.
        /// </summary>
        void AdManager_OnVideoAdRewarded()
        {
            // The diamond count on screen is refreshed only in this callback, through
            // UpdateUserDetails, which also restarts the XP bar animation.
            ServerCommunicator.Main.AdView(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), (_response) =>
            {
                UpdateUserDetails();
            });
            PopupFactory.Instance.Activate<CommonPopup>();
            CommonPopup.Instance.OnPopupShown("Reward", "You are rewarded with 50 diamonds", 0f, true);

            PlayerPrefs.SetString("LastOpenedTime", System.DateTime.Now.ToBinary().ToString());
        }

        /// <summary>
        /// Takes off the handlers that Activate adds. Removing a handler that was never added is a
        /// no-op for C# events, so calling this before the first subscription is harmless.
        /// </summary>
        private void OnDisable()
        {
            InAppManager.IncreaseDiamond -= InAppManager_IncreaseDiamond;
            AdManager.OnVideoAdRewarded -= (AdManager_OnVideoAdRewarded);
            AdManager.OnVideoAdClosed -= (AdManager_OnVideoAdClosed);
            AdManager.OnVideoLoaded -= (AdManager_OnVideoLoaded);
            AdManager.OnInterstitialAdClosed -= (AdManager_OnInterstitialAdClosed);
        }

        /// <summary>
        /// Same server check as AdManager_OnVideoAdClosed, but when no video may be shown it also
        /// hides the reward ad button during the wait.
        /// </summary>
        void m_CheckForWatchAdsReward()
        {
            ServerCommunicator.Main.AdCanShow(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), (response) =>
            {
                if (response != null)
                {
                    if (response.can_view)
                    {
                        AdManager.Instance.RequestRewardBasedVideo();
                    }
                    else
                    {
                        StartCoroutine(CheckForTimeRemaining(response.time_remaining));
                        // The button stays hidden until OnVideoLoaded fires after the countdown
                        // has requested a video.
                        rewardaAds.SetActive(false);
                    }
                }
              
            });
        }

        /// <summary>
        /// Counts the remaining seconds down, one per second, by starting a new coroutine for each
        /// tick. A starting value of 0 or less requests the video after the first second.
        /// </summary>
        IEnumerator CheckForTimeRemaining(int ptime)
        {
            yield return new WaitForSeconds(1);
            ptime--;

            // Example: starting at 3 gives passes with 2, 1 and then 0, so the video is requested
            // after three seconds; each pass is a separate coroutine started by the one before.
            if (ptime <= 0)
                AdManager.Instance.RequestRewardBasedVideo();
            else
                StartCoroutine(CheckForTimeRemaining(ptime));
            
        }

        /// <summary>
        /// Marks the Facebook stage done, hides its panels, puts the normal gang war button back
        /// and calls StartTutorial, which now falls through to the next stage.
        /// </summary>
        void OnTutorialFbBtnClick()
        {
            GameManager.Main.IsFbTutorialDone = true;
            tutorialFb.SetActive(false);
            tutorialTransparentPanelFb.SetActive(false);
            TutorialGangwarsButtonGO.SetActive(false);
            GangwarsButtonGO.SetActive(true);
            StartTutorial();
        }

        /// <summary>
        /// Picks one tutorial stage from the GameManager flags: the Facebook stage first, then the
        /// gang war stage, then the battle 4 way stage; outside tutorial mode it does nothing.
        /// </summary>
        void StartTutorial()
        {
            if (GameManager.Main.IsTutorialMode)
            {
                if (!GameManager.Main.IsFbTutorialDone)
                {
                    tutorialFb.SetActive(true);
                    tutorialTransparentPanelFb.SetActive(true);
                    TutorialGangwarsButtonGO.SetActive(true);
                    GangwarsButtonGO.SetActive(false);
                    // Invoke looks the method up by its name string, so renaming ShowHand without
                    // changing this text stops the hand from appearing and gives no compile error.
                    Invoke("ShowHand", 5f);
                }
                else if (!GameManager.Main.IsGangwarsTutorialDone)
                {
                    tutorialTransparentPanelOne.SetActive(true);
                    tutorialOne.SetActive(true);
                }
                else
                {
                    tutorialTransparentPanelTwo.SetActive(true);
                    tutorialTwo.SetActive(true);
                    // The final stage swaps in the tutorial versions of the gang war and friend
                    // list buttons in place of the normal ones.
                    TutorialGangwarsButtonGO.SetActive(true);
                    GangwarsButtonGO.SetActive(false);
                    FriendlistGameObject.SetActive(false);
                    TutorialFriendListButtonGO.SetActive(true);
                }
            }

        }

        private void ShowHand()
        {
            TutorialHand.SetActive(true);
        }

        /// <summary>
        /// Refreshes the diamond label from the profile and replays the XP bar animation from the
        /// stored previous XP and level.
        /// </summary>
        void UIController_OnUserDataUpdated()
        {
            diamondCount.text = ActivePlayerProfile.Main.PlayerDiamond.ToString();
            StartCoroutine(c_UpdateLevelBar());
        }

        /// <summary>
        /// Banner and interstitial ads are skipped during the tutorial.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();

            // isTutorial is read by most click handlers, so it must be refreshed here before they
            // run.
            isTutorial = GameManager.Main.IsTutorialMode;

            if (isTutorial)
            {
                // StartTutorial is also called directly from Activate; this delayed call runs it
                // again half a second after the screen is shown.
                Invoke("StartTutorial", 0.5f);
            }
            else
            {
                // The banner and first interstitial are requested only outside the tutorial,
                // matching the tutorial skip described above.
                AdManager.Instance.ShowBanner();
                AdManager.Instance.RequestInterstitial();
            }
        }

        /// <summary>
        /// Starts the notification poll (it repeats itself through m_CheckNotification) when the
        /// menu is switched on, so a refresh of the open menu starts no second poll.
        /// </summary>
        void OnEnable()
        {
            StartCoroutine(m_GetNotificationCount());
        }

        /// <summary>
        /// Clears the click listeners added in Awake for these buttons when the menu object is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            settingsButton.onClick.RemoveAllListeners();
            dailyGiftBtn.onClick.RemoveAllListeners();
            leaderBoardBtn.onClick.RemoveAllListeners();
            storeBtn.onClick.RemoveAllListeners();
            notificationBtn.onClick.RemoveAllListeners();
            _clanVsClanButton.onClick.RemoveAllListeners();
            addXPBtn.onClick.RemoveAllListeners();
            logOutButton.onClick.RemoveAllListeners();
            _gangWarBtnSelected.onClick.RemoveAllListeners();
            _gangWarUnselected.onClick.RemoveAllListeners();
            gw_PlayerVsAiBtn.onClick.RemoveAllListeners();
            gw_PlayerVsPlayerBtn.onClick.RemoveAllListeners();
            ClanButton.onClick.RemoveAllListeners();
            _battle4WayBtnselectd.onClick.RemoveAllListeners();
            _battle4WayBtnUnSelectd.onClick.RemoveAllListeners();
            bw_PlayerVsAiBtn.onClick.RemoveAllListeners();
            bw_PlayerVsPlayerBtn.onClick.RemoveAllListeners();
            _tagTeam.onClick.RemoveAllListeners();
        }

        #endregion

        /// <summary>
        /// Refreshes the menu each time it is activated: the login label, the diamonds, a static XP
        /// bar when no XP has been gained, the profile and daily reward requests, the achievement
        /// check, the tutorial, the pointer-down triggers and the event handlers.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
      
            var currentXp = ActivePlayerProfile.Main.PlayerXP;
            var previousXp = GameManager.Main.PreviousXp;

            var currentLevel = ActivePlayerProfile.Main.PlayerLevel;

            // A guest login shows "Login" on the button and any other login type shows "Logout",
            // matching the prompts in OnLogOutBtnCLick.
            if (PlayerPrefs.GetInt("LoginType") == (int)LoginType.GuestLogin)
            {
                logoutText.text = "Login";
            }
            else
            {
                logoutText.text = "Logout";
            }

            diamondCount.text = ActivePlayerProfile.Main.PlayerDiamond.ToString();

            // The bar is set directly only when there is no XP gain to animate; otherwise it is
            // left for c_UpdateLevelBar, started through UpdateUserDetails.
            if (currentXp == previousXp)
            {
                // Example: at level 2 with 900 XP, the value is (900 - 700) / (1200 - 700) = 0.4.
                // At level 0 there is no lower threshold, so 150 XP gives 150 / 300 = 0.5.
                if (currentLevel != 0)
                    levelBar.value = ((previousXp - _getXpForNextLevelUp(currentLevel - 1)) / (_getXpForNextLevelUp(currentLevel) - _getXpForNextLevelUp(currentLevel - 1)));
                else
                    levelBar.value = currentXp / _getXpForNextLevelUp(currentLevel);

                // Levels below 10 get a leading zero, so level 7 shows as "07".
                if(currentLevel<10)
                {
                    LevelText.text = "0" + currentLevel.ToString();
                }
                else
                {
                    LevelText.text = currentLevel.ToString();
                }
                
            }

            UpdateUserDetails();
            // The daily reward marker is hidden here, before the request, and shown only if the
            // server reports a reward in m_GetDailyRewards (the answer may come before OnShow).
            rewards.gameObject.SetActive(false);
            m_GetDailyRewards();
 
            m_CheckForNewAchievement();
            // The entry is added to both triggers with the same callback, so a press in either
            // area runs m_Trigger_OnPointerClick.
            entry = new EventTrigger.Entry();
            StartTutorial();
            entry.eventID = EventTriggerType.PointerDown;
            entry.callback.AddListener((data) => { m_Trigger_OnPointerClick((PointerEventData)data); });
            gangwarClickTrigger.triggers.Add(entry);
            battle4WayClickTrigger.triggers.Add(entry);
            // Ad and purchase handlers are added here and removed in OnDisable. Activate also runs
            // on the open menu (a refresh), so the handlers already added are removed first.
            OnDisable();
            InAppManager.IncreaseDiamond += InAppManager_IncreaseDiamond;
            AdManager.OnVideoAdRewarded += (AdManager_OnVideoAdRewarded);
            AdManager.OnVideoAdClosed += (AdManager_OnVideoAdClosed);
            AdManager.OnVideoLoaded += (AdManager_OnVideoLoaded);
            AdManager.OnInterstitialAdClosed += (AdManager_OnInterstitialAdClosed);
        }

        /// <summary>
        /// Called through InAppManager.IncreaseDiamond after a purchase; it only redraws the label
        /// from the profile value, which must already hold the new count.
        /// </summary>
        void InAppManager_IncreaseDiamond()
        {
            diamondCount.text = ActivePlayerProfile.Main.PlayerDiamond.ToString();
        }

        /// <summary>
        /// Resets the badge and detaches the pointer-down entry added by the matching Activate.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            notificationCountPanel.SetActive(false);
            _notificationCount = 0;
            gangwarClickTrigger.triggers.Remove(entry);
            battle4WayClickTrigger.triggers.Remove(entry);

        }

        #region PRIVATE_METHODS

        /// <summary>
        /// Runs only when Play Games reports an authenticated user; it is called from Activate and
        /// again after every notification poll.
        /// </summary>
        void m_CheckForNewAchievement()
        {
            if (PlayGamesPlatform.Instance.IsAuthenticated())
            {
                CheckAchievement();
            }
           
        }


        /// <summary>
        /// Only Google logins ask the server. Rank 1 is always sent, and only the first achievement
        /// in the reply is unlocked; an empty list does nothing.
        /// </summary>
        private void CheckAchievement()
        {
            if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin)
            {
                int userId = PlayerPrefs.GetInt("userId");
                string accessToken = PlayerPrefs.GetString("accessToken");
                int currentRank = 1;
                ServerCommunicator.Main.GetAchievement(userId, accessToken, currentRank, response =>
                {

                    if (response.achievement.Count > 0)
                    {
                        GoogleManager._instance.UnLockAchievement(response.achievement[0].play_achievement_id);
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Animates the XP bar from the stored previous XP toward the current XP at 20 XP per
        /// second, playing the level-up sound and updating the label each time the bar fills for
        /// a level gained. It waits one second first so the screen is visible before the
        /// animation starts.
        /// </summary>
        IEnumerator c_UpdateLevelBar()
        {
            yield return new WaitForSeconds(1.0f);

            float previousXp = GameManager.Main.PreviousXp;
            int previousLevel = GameManager.Main.PreviousLevel;

            int xp = ActivePlayerProfile.Main.PlayerXP;
            int level = ActivePlayerProfile.Main.PlayerLevel;

            // If no XP was gained, the loop is skipped, but the stored previous values are still
            // brought up to date below.
            if (xp > GameManager.Main.PreviousXp)
            {
                // Each pass of the loop is one frame, because it ends with yield return null.
                while (previousXp < xp || levelBar.value == 1)
                {
                    // When the level is unchanged, the bar moves within the current level's span.
                    // Otherwise it moves within the span of the level being left, until that span
                    // fills.
                    if (level == previousLevel)
                    {
                        // 20 XP per second of frame time: a gain of 100 XP takes about five
                        // seconds to animate.
                        previousXp += 20f * Time.deltaTime;
                        if (previousLevel != 0)
                            levelBar.value = (((int)previousXp - _getXpForNextLevelUp(level - 1)) / (_getXpForNextLevelUp(level) - _getXpForNextLevelUp(level - 1)));
                        else
                            levelBar.value = ((int)previousXp) / _getXpForNextLevelUp(level);
                    }
                    else
                    {
                        previousXp += 20f * Time.deltaTime;
                        // Example: going from level 1 at 650 XP to level 2 at 750 XP, the bar
                        // rises from (650 - 300) / 400 = 0.875 to 1 at 700 XP. Then previousLevel
                        // becomes 2, the label shows "02", and the first branch continues from 0
                        // to (750 - 700) / 500 = 0.1.
                        if (previousLevel != 0)
                            levelBar.value = (((int)previousXp - _getXpForNextLevelUp(previousLevel - 1)) / (_getXpForNextLevelUp(previousLevel) - _getXpForNextLevelUp(previousLevel - 1)));
                        else
                            levelBar.value = ((int)previousXp) / _getXpForNextLevelUp(previousLevel);

                        // The level rolls over one level at a time, so a jump of two or more
                        // levels fills the bar once for each.
                        if (levelBar.value >= 1 && level > previousLevel)
                        {
                            FindObjectOfType<AudioManager>().PlaySound("LevelUp");
                            previousLevel++;

                            if (previousLevel < 10)
                            {
                              LevelText.text = "0" + previousLevel.ToString();
                            }
                            else
                            {
                                LevelText.text = previousLevel.ToString();
                            }
                        }
                    }

                    yield return null;
                }
            }

            // Storing the current values makes the next Activate see no gain and draw a static
            // bar, and makes the next animation start from here.
            GameManager.Main.PreviousXp = xp;
            GameManager.Main.PreviousLevel = level;
        }

        /// <summary>
        /// Returns the cumulative XP threshold for finishing a level; levels 0 to 9 are tabulated
        /// and a higher level has none (float.MaxValue), so its bar stays empty and never fills.
        /// Because the result is a float, callers divide in floating point even when the numerator
        /// is an int. Example: level 1 spans 300 to 700, so 500 XP gives (500 - 300) / (700 - 300)
        /// = 0.5.
        /// </summary>
        private float _getXpForNextLevelUp(int pLevel)
        {
            switch (pLevel)
            {
                case 0:
                    return 300;
                case 1:
                    return 700;
                case 2:
                    return 1200;
                case 3:
                    return 3000;
                case 4:
                    return 5000;
                case 5:
                    return 7200;
                case 6:
                    return 10000;
                case 7:
                    return 13500;
                case 8:
                    return 16000;
                case 9:
                    return 19490;
                default:
                    return float.MaxValue;
            }
        }

        /// <summary>
        /// A request refused with no answer is taken as a login from another device: back to the
        /// login screen with the message, as OnClanBtnClick and m_GetDailyRewards do.
        /// </summary>
        private void m_OnAnotherLogin()
        {
            ScreenFactory.Instance.Deactivate<LoadingScreen>();
            ScreenFactory.Instance.Activate<LoginScreen>();
            ScreenFactory.Instance.Deactivate<MainMenuScreen>();
            PopupFactory.Instance.Activate<ClanInvitedPopup>();
            ClanInvitedPopup._instance.DisplayMsg("Another login detected, please try to login via different account", false);
        }

        /// <summary>
        /// Back key asks for quit confirmation with mode 0; the logout button uses the same popup
        /// with mode 1.
        /// </summary>
        public override void OnBackKeyPressed()
        {
            PopupFactory.Instance.Activate<ExitConfirmationPopup>();
            ExitConfirmationPopup._instance.DisplayMessage("Are you sure you want to quit the game?",0);
        }

        /// <summary>
        /// Starts the rewarded video and hides its button. The reward itself arrives later through
        /// AdManager_OnVideoAdRewarded.
        /// </summary>
        private void OnWatchVideoBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            AdManager.Instance.ShowRewardVideo();
            rewardaAds.SetActive(false);
            // Saves the same LastOpenedTime value as the reward handler, as DateTime binary text.
            PlayerPrefs.SetString("LastOpenedTime", System.DateTime.Now.ToBinary().ToString());
        }

        private void OnSettingBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            PopupFactory.Instance.Activate<SettingScreenPopup>();
        }

        private void OnDailyGiftBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            PopupFactory.Instance.Activate<DailyRewardsPopup>();
        }

        /// <summary>
        /// The leaderboard opens only for Google logins; other logins get the Facebook confirmation
        /// popup instead.
        /// </summary>
        private void OnLeaderboardBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin)
            {
                PopupFactory.Instance.Activate<LeaderBoardPopup>();
            }
            else
            {
                PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                FacebookConfirmationPopup._instance.DisplayMsg("To view your game status",1);
            }
        }

        /// <summary>
        /// Ignored entirely in tutorial mode, sound included. Access here depends on the
        /// isFacebookUser preference, not on LoginType.
        /// </summary>
        private void OnFriendsListBtnClick()
        {
            if(!GameManager.Main.IsTutorialMode)
            {
                FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");

                if (PlayerPrefs.GetInt("isFacebookUser") == 1)
                {
                    PopupFactory.Instance.Activate<FriendsListPopup>();
                }
                else
                {
                    PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                    FacebookConfirmationPopup._instance.DisplayMsg("To view your friend list",0);
                }
            }
        }

        private void OnStoreBtnCLick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            PopupFactory.Instance.Activate<StorePopup>();
        }

        /// <summary>
        /// The panel opens even in the tutorial, where the first tutorial prompt is also swapped
        /// for its follow-up panel.
        /// </summary>
        private void OnGangWarBtnClick()
        {
            if(isTutorial)
            {
                tutorialOne.SetActive(false);
                tutorialPanelOne_G.SetActive(true);
            }
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            gangWar.SetActive(true);
        }

        /// <summary>
        /// Outside the tutorial this closes the gang war panel; during the tutorial the click does
        /// nothing, so the panel stays open.
        /// </summary>
        private void OnGangWarUnslctdBtnClick()
        {
            if(!isTutorial)
            {
                FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
                gangWar.SetActive(false);
            }
        }

        /// <summary>
        /// Same pattern as OnGangWarBtnClick, for the second tutorial stage and the battle 4 way
        /// panel.
        /// </summary>
        private void OnBattle4WayBtnClick()
        {
            if (isTutorial)
            {
                tutorialTwo.SetActive(false);
                tutorialPanelTwo_B.SetActive(true);
            }
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            battle4Way.SetActive(true);
        }

        /// <summary>
        /// Unlike the gang war version, the sound plays even in the tutorial; only the closing of
        /// the panel is skipped.
        /// </summary>
        private void OnBattle4WayUnSelectdBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            if (!isTutorial)
            {
                battle4Way.SetActive(false);
            }
        }

        /// <summary>
        /// Opens the XP popup directly, with no sound or login check.
        /// </summary>
        private void OnAddXpBtnClick()
        {
            PopupFactory.Instance.Activate<UpdateXPPopup>();
        }

        /// <summary>
        /// Both login types open the same popup in mode 1; only the question differs, matching the
        /// label set in Activate.
        /// </summary>
        private void OnLogOutBtnCLick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");

            if (PlayerPrefs.GetInt("LoginType") == (int)LoginType.GuestLogin)
            {
                PopupFactory.Instance.Activate<ExitConfirmationPopup>();
                ExitConfirmationPopup._instance.DisplayMessage("Would you like to login?",1);
            }
            else
            {
                PopupFactory.Instance.Activate<ExitConfirmationPopup>();
                ExitConfirmationPopup._instance.DisplayMessage("Are you sure you want to Logout of the game?", 1);
            }
        }

        private void OnNotificationBtnClick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin)
            {
                // The badge is cleared only when the notification screen is actually opened, which
                // needs a Google login.
                notificationCountPanel.SetActive(false);
                _notificationCount = 0;
                ScreenFactory.Instance.Activate<NotificationScreen>();
            }
            else
            {
                PopupFactory.Instance.Activate<FacebookConfirmationPopup> ();
                FacebookConfirmationPopup._instance.DisplayMsg("To view your notifications ",1);
            }
        }

        /// <summary>
        /// For Google logins, signs in again through GoogleManager and opens the achievement view
        /// only if that sign-in reports success.
        /// </summary>
        private void ShowAchievementUI()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin)
            {
                GoogleManager._instance.GoogleSigin((success) =>
                {
                    if (success)
                    {
                          GoogleManager.Main.ShowAchievement();
                    }
                });
            }
            else
            {
                PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                FacebookConfirmationPopup._instance.DisplayMsg("To view your achievements ", 1);
            }
        }

        /// <summary>
        /// Any press on either click area closes both mode panels, except in tutorial mode. This
        /// reads GameManager directly rather than the cached isTutorial.
        /// </summary>
        private void m_Trigger_OnPointerClick(PointerEventData ptrEventData)
        {
            if (!GameManager.Main.IsTutorialMode)
            {
                gangWar.SetActive(false);
                battle4Way.SetActive(false);
            }
        }

        /// <summary>
        /// Starts a gang war game against AI without a room screen: it shows loading, drops the
        /// banner, sets the shared mode, joins room 0 on the server and then polls the room until
        /// the game can start. battleType and friendlyBattleType are left as they were.
        /// </summary>
        private void OnPvAiBtnCLick()
        {
                FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
                ScreenFactory.Instance.Activate<LoadingScreen>();
            
                AdManager.Instance.DestroyBanner();
                int userId = PlayerPrefs.GetInt("userId");
                string accessToken = PlayerPrefs.GetString("accessToken");

                var roomId = 0;

           
                GameManager.Main.gameType = GameType.PlayerVsAI;
                GameManager.Main.gameMode = GameMode.GangWars;
                ActivePlayerProfile.Main.PlayerLoginType = true;
                RoomManager.Main.GameDetails(GameManager.Main.gameType, GameManager.Main.gameMode);

            // The server gets 1 in tutorial mode and 0 otherwise.
            int tutorialMode = 0;
            if (GameManager.Main.IsTutorialMode)
            {
                tutorialMode = 1;
            }

            ServerCommunicator.Main.JoinRoom(userId, accessToken, roomId, (int)GameManager.Main.gameMode, (int)GameManager.Main.gameType, 0,tutorialMode, response =>
            {
                // A null response is treated as a login from another device, as in OnClanBtnClick.
                if (response == null)
                {
                    m_OnAnotherLogin();
                    return;
                }
                // The joined room is registered with RoomManager before polling starts. Status 6
                // makes the first pass of m_CheckRoomStatus fetch the room details.
                RoomManager.Main.OnJoinRoom(response.room_id, response.room_team_player_id.ToString(), response.team_id);
                RoomManager.Main.SessionInitData.xp_reward = response.xp_reward;
                int status = 6;
                StartCoroutine(m_CheckRoomStatus(userId, accessToken, response.room_id, status));

            });
        }

        /// <summary>
        /// Player vs player is open to Google and guest logins and is skipped in the tutorial; it
        /// sets the shared GameManager choice before RoomScreen is activated.
        /// </summary>
        private void OnPvPBtnCLick()
        {
            if(!isTutorial)
            {
                FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
                if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin || PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GuestLogin)
                {
                    GameManager.Main.gameType = GameType.PlayerVsPlayer;
                    GameManager.Main.gameMode = GameMode.GangWars;
                    GameManager.Main.battleType = BattleType.None;
                    GameManager.Main.friendlyBattleType = FriendlyBattleType.None;
                    gangWar.SetActive(false);
                    ScreenFactory.Instance.Activate<RoomScreen>();
                }
                else
                {
                    PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                    FacebookConfirmationPopup._instance.DisplayMsg("To play Player vs Player game",1);
                }
            }
          
        }

        /// <summary>
        /// Needs a Google login and a clan. A ClanId of 0 shows the "not in any clan" warning; this
        /// uses the cached ClanId without asking the server again.
        /// </summary>
        private void OnClanVsClanBtnClick()
        {
            if(!isTutorial)
            {
                FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
                if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin)
                {

                    if (ActivePlayerProfile.Main.ClanId == 0)
                    {
                        PopupFactory.Instance.Activate<WarningPopup>();
                        WarningPopup._warning.DisplayErrorMsg("You are not in any clan to play clan vs clan", true);
                    }
                    else
                    {
                        GameManager.Main.gameType = GameType.Clan_Tag;
                        GameManager.Main.gameMode = GameMode.GangWars;
                        GameManager.Main.battleType = BattleType.Clan;
                        GameManager.Main.friendlyBattleType = FriendlyBattleType.None;
                        gangWar.SetActive(false);
                        ScreenFactory.Instance.Activate<RoomScreen>();
                    }
                }
                else
                {
                    PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                    FacebookConfirmationPopup._instance.DisplayMsg("To play clan vs clan game", 1);
                }
            }

        }

        /// <summary>
        /// Reloads the user's details first, so a clan joined or left elsewhere is picked up.
        /// ClanId 0 opens the clan page and top-5 list; any other value opens the clan chat popups.
        /// </summary>
        private void OnClanBtnClick()
        {           
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin)
            {

                ServerCommunicator.Main.LoginGetDetails(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), detailResponse => {

                    if (detailResponse != null)
                    {
                        ActivePlayerProfile.Main.ClanId = detailResponse.clan_id;

                        if (ActivePlayerProfile.Main.ClanId == 0)
                        {
                            PopupFactory.Instance.Activate<ClanPagePopup>();
                            PopupFactory.Instance.Activate<Top5ClanPopup>();
                        }
                        else
                        {
                            PopupFactory.Instance.Activate<ClanChatManagePopup>();
                            PopupFactory.Instance.Activate<ChatClanPopup>();
                        }
                    }
                    else
                    {
                        ScreenFactory.Instance.Activate<LoginScreen>();
                        ScreenFactory.Instance.Deactivate<MainMenuScreen>();
                        PopupFactory.Instance.Activate<ClanInvitedPopup>();
                        ClanInvitedPopup._instance.DisplayMsg("Another login detected, please try to login via different account", false);
                    }
                });
               
            }
            else
            {
                PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                FacebookConfirmationPopup._instance.DisplayMsg("To view clan and play clan battles",1);
            }
        }

        /// <summary>
        /// Battle 4 way version of OnPvAiBtnCLick. It also resets battleType and friendlyBattleType
        /// and leaves the banner in place until the game starts.
        /// </summary>
        private void OnB4wPvAiBtnCLick()
        {
            FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
            ScreenFactory.Instance.Activate<LoadingScreen>();

            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");

            var roomId = 0;

            GameManager.Main.gameType = GameType.PlayerVsAI;
            GameManager.Main.gameMode = GameMode.Battle4Way;
            GameManager.Main.battleType = BattleType.None;
            GameManager.Main.friendlyBattleType = FriendlyBattleType.None;
            ActivePlayerProfile.Main.PlayerLoginType = true;
            RoomManager.Main.GameDetails(GameManager.Main.gameType, GameManager.Main.gameMode);
            int tutorialMode = 0;
            if (GameManager.Main.IsTutorialMode)
            {
                tutorialMode = 1;
            }
            ServerCommunicator.Main.JoinRoom(userId, accessToken, roomId, (int)GameManager.Main.gameMode, (int)GameManager.Main.gameType, 0,tutorialMode, response =>
            {
                if (response != null)
                {
                    RoomManager.Main.OnJoinRoom(response.room_id, response.room_team_player_id.ToString(), response.team_id);
                    RoomManager.Main.SessionInitData.xp_reward = response.xp_reward;
                    int status = 6;
                    StartCoroutine(m_CheckRoomStatus(userId, accessToken, response.room_id, status));
                }
                else
                {
                    m_OnAnotherLogin();
                }

            });
        }

        /// <summary>
        /// Same gating as OnPvPBtnCLick: Google or guest login, outside the tutorial; only the game
        /// mode differs.
        /// </summary>
        private void OnB4wPvPBtnCLick()
        {
            if (!isTutorial)
            {
                FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
                if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin || PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GuestLogin)
                {
                    GameManager.Main.gameType = GameType.PlayerVsPlayer;
                    GameManager.Main.gameMode = GameMode.Battle4Way;
                    GameManager.Main.battleType = BattleType.None;
                    GameManager.Main.friendlyBattleType = FriendlyBattleType.None;
                    battle4Way.SetActive(false);
                    ScreenFactory.Instance.Activate<RoomScreen>();
                }
                else
                {
                    PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                    FacebookConfirmationPopup._instance.DisplayMsg("To play Player vs Player game",1);
                }
            }
           
        }

        /// <summary>
        /// Tag team needs a Google login and uses the Clan_Tag type with the battle 4 way mode.
        /// </summary>
        private void OnTagTeamBtnClick()
        {
            if (!isTutorial)
            {
                FindObjectOfType<AudioManager>().PlaySound("MainMenuButton");
                if (PlayerPrefs.GetInt("LoginType", 0) == (int)LoginType.GoogleLogin)
                {
                    GameManager.Main.gameType = GameType.Clan_Tag;
                    GameManager.Main.gameMode = GameMode.Battle4Way;
                    GameManager.Main.battleType = BattleType.None;
                    GameManager.Main.friendlyBattleType = FriendlyBattleType.None;
                    battle4Way.SetActive(false);
                    ScreenFactory.Instance.Activate<RoomScreen>();
                }
                else
                {
                    PopupFactory.Instance.Activate<FacebookConfirmationPopup>();
                    FacebookConfirmationPopup._instance.DisplayMsg("To play tag team",1);
                }
            }
        }

        /// <summary>
        /// Polls the room once per second. Status 6 fetches details and reruns itself with the
        /// room_status from the reply; status 1 starts the game; any other status ends the poll.
        /// </summary>
        IEnumerator m_CheckRoomStatus(int userId, string accessToken, int roomId, int status)
        {
            yield return new WaitForSeconds(1.0f);

            if (status == 6)
            {
                ServerCommunicator.Main.RoomGetDetails(userId, accessToken, roomId, getRoomDetailResponse =>
                {
                    if (getRoomDetailResponse == null)
                    {
                        m_OnAnotherLogin();
                        return;
                    }
                    roomDetailResponse = getRoomDetailResponse;
                    // Each reply starts a new coroutine, so the one-second wait applies between
                    // every request.
                    StartCoroutine(m_CheckRoomStatus(userId, accessToken, roomId, getRoomDetailResponse.room_detail.room_status));
                });
            }
            else if (status == 1)
            {
                // Gang wars loads the game at once from the stored players. Battle 4 way also
                // needs the stored detail to be non-null and builds this player's opponent
                // positions first.
                if (GameManager.Main.gameMode == GameMode.GangWars)
                {
                    RoomManager.Main.OnGetRoomDetail(roomDetailResponse.room_players);
                    gangWar.SetActive(false);

                    FindObjectOfType<AudioManager>().StopSound("MainAudio");
                    AdManager.Instance.DestroyBanner();

                    SceneManager.LoadScene("GamePlay");
                }
                else if (GameManager.Main.gameMode == GameMode.Battle4Way)
                {
                    if (roomDetailResponse != null)
                    {
                        RoomManager.Main.OnGetRoomDetail(roomDetailResponse.room_players);

                        // Only the board entry whose player_id matches the session player is used,
                        // and the loop stops at the first match.
                        foreach (BoardTwoData boardData in roomDetailResponse.board_type_two_data)
                        {
                            if (boardData.player_id == RoomManager.Main.SessionInitData.PlayerId)
                            {
                                RoomManager.Main.SessionInitData.opponentTeamPositionIndex = new System.Collections.Generic.Dictionary<string, int>();
                                foreach (OpponentIndex opponent in boardData.opponentList)
                                {
                                    // Dictionary.Add throws if the same opponent player_id appears
                                    // twice in one list.
                                    RoomManager.Main.SessionInitData.opponentTeamPositionIndex.Add(opponent.player_id, opponent.position_index);
                                }
                                break;
                            }
                        }

                        battle4Way.SetActive(false);
                        AdManager.Instance.DestroyBanner();
                        FindObjectOfType<AudioManager>().StopSound("MainAudio");
                        SceneManager.LoadScene("GamePlay");
                    }
                }
            }
        }
        /// <summary>
        /// One poll: waits three seconds, asks for notifications after the last stored id, counts
        /// the new ones and hands the count to m_CheckNotification, which schedules the next poll.
        /// A null response saves nothing and schedules no further poll.
        /// </summary>
        IEnumerator m_GetNotificationCount()
        {
            yield return new WaitForSeconds(3.0f);
            int notificationCount = 0;
            int lastNotificationId = 0;
            // Without a stored id, the request starts from 0.
            if (PlayerPrefs.HasKey("LastNotificationId"))
            {
                lastNotificationId = PlayerPrefs.GetInt("LastNotificationId");
            }

            int _userId = PlayerPrefs.GetInt("userId");
            string _accessToken = PlayerPrefs.GetString("accessToken");

            ServerCommunicator.Main.GetNotification(_userId, _accessToken, lastNotificationId, 0, _response =>
            {

                if (_response != null)
                {
                    // An unchanged last_notification_id means nothing new, so the count stays 0,
                    // but the poll still continues.
                    if (lastNotificationId != _response.last_notification_id)
                    {
                        for (int index = 0; index < _response.content.Count; index++)
                        {
                            if (_response.content[index].notification_type == TYPE_ROOM_INVITE)//Room Invite
                            {
                                var content = (_response.content[index] as InviteContent);
                                if (content.data.user_id != _userId)
                                    notificationCount++;
                            }
                            else if (_response.content[index].notification_type == TYPE_CLAN_INVITE)//Clan Invite
                            {
                                var content = _response.content[index] as InviteContent;
                                if (content.data.user_id != _userId)
                                    notificationCount++;
                            }
                            else if (_response.content[index].notification_type == TYPE_CLAN_MATCH_INVITE)//Clan Match Invite
                            {
                                var content = _response.content[index] as InviteContent;
                                if (content.data.user_id != _userId)
                                    notificationCount++;
                            }
                            else if (_response.content[index].notification_type == 5)//Clan Match End
                            {
                                // Type 5 counts every time, with no check on the sender.
                                notificationCount++;
                            }

                        }
                    }

                    // Achievements are rechecked on every successful poll, not only when new
                    // notifications arrive.
                    m_CheckForNewAchievement();
                    m_CheckNotification(notificationCount);

                    // Saving the newest id makes the next poll count only notifications that
                    // arrived after this one.
                    PlayerPrefs.SetInt("LastNotificationId", _response.last_notification_id);
                }
            });

        }

        /// <summary>
        /// Adds the new count to the badge total, plays a sound and shows the badge only when
        /// something new arrived; the next poll is started in either case.
        /// </summary>
        void m_CheckNotification(int pNotificationCount)
        {
            if (pNotificationCount > 0)
            {
                notificationCountPanel.SetActive(true);
                // Example: polls returning 2 and then 3 show "5" until the badge is cleared.
                _notificationCount += pNotificationCount;
                notificationCountText.text = _notificationCount.ToString();

                FindObjectOfType<AudioManager>().PlaySound("Notification");

            }
            StartCoroutine(m_GetNotificationCount());
        }

        /// <summary>
        /// Public so other code can force a profile reload; it also runs from Activate and after a
        /// rewarded video.
        /// </summary>
        public void UpdateUserDetails()
        {
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");

            ServerCommunicator.Main.LoginGetDetails(userId, accessToken, detailResponse => {
                // A null response is treated as a login from another device, as in m_GetDailyRewards.
                if (detailResponse == null)
                {
                    m_OnAnotherLogin();
                    return;
                }
                // Copies the server's profile into ActivePlayerProfile before the label and bar
                // are redrawn from it.
                GameManager.Main.shareLink = detailResponse.share_link;

                ActivePlayerProfile.Main.ClanId = detailResponse.clan_id;
                ActivePlayerProfile.Main.PlayerLevel = detailResponse.level;
                ActivePlayerProfile.Main.PlayerDiamond = detailResponse.diamond;
                ActivePlayerProfile.Main.PlayerXP = detailResponse.xp;
                ActivePlayerProfile.Main.PlayerName = detailResponse.user_name;
                ActivePlayerProfile.Main.PlayerLoginType = true;
                diamondCount.text = ActivePlayerProfile.Main.PlayerDiamond.ToString();
                // The animation runs from GameManager's stored previous XP and level to the values
                // just copied in.
                StartCoroutine(c_UpdateLevelBar());
            });

        }

        /// <summary>
        /// Asks the server for the daily reward state; Activate hides the marker first, and only
        /// status 1 shows it again and keeps the server message.
        /// </summary>
        void m_GetDailyRewards()
        {
            ServerCommunicator.Main.GetDailyReward(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), 0, pResponse =>
            {
                if (pResponse != null)
                {
                    if (pResponse.status == 1)
                    {
                        rewards.gameObject.SetActive(true);
                        _dialyRewardMessage = pResponse.message;
                    }
                }
                else
                {
                    ScreenFactory.Instance.Activate<LoginScreen>();
                    ScreenFactory.Instance.Deactivate<MainMenuScreen>();
                    PopupFactory.Instance.Activate<ClanInvitedPopup>();
                    ClanInvitedPopup._instance.DisplayMsg("Another login detected, please try to login via different account", false);
                }
            });
        }
    }

    #endregion
}
