/*
 * Handles app startup and connectivity. Awake configures and starts ConnectivityChecker. Start
 * sets the default sound settings, picks the first screen from the SkipSplash preference, and
 * installs the native dialog's retry handler. Connection events show or hide the disconnection
 * popup. Once connected, the stored user's profile, tutorial state, clan role and friend list load
 * from the server, once per instance, guarded by IsCommunicatedToServer. A lost connection shows a
 * retry dialog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tellazo;
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using Tellazo.UI;
using UnityEngine;
using Debug = UnityEngine.Debug;
using waqashaxhmi.AndroidNativePlugin;

public class UIController : MonoBehaviour
{
	public static UIController controller;

	/// <summary>
	/// Set only when a kConnected status arrives; the profile branch in Start fires only if that
	/// event came before Start ran.
	/// </summary>
	private bool IsInternetConnection;

	private bool IsCommunicatedToServer;

	public UIController()
	{
	}

	private void Awake()
	{
		ConnectivityChecker main = ConnectivityChecker.Main;
		UIController.controller = this;
		main.SetServerURL("https://www.google.com/");
		main.SetTimeOutInterval(0);
		main.Initialize();
	}

	private void Start()
	{
		// If either sound key is missing, both keys are set to SoundOff, overwriting the one that
		// existed.
		if (!PlayerPrefs.HasKey("Sfx") || !PlayerPrefs.HasKey("Music"))
		{
			PlayerPrefs.SetInt("Sfx", (int)SoundStatus.SoundOff);
			PlayerPrefs.SetInt("Music", (int)SoundStatus.SoundOff);
		}
		if (this.IsInternetConnection && PlayerPrefs.HasKey("userId"))
		{
			this.UserDetails();
			this.IsCommunicatedToServer = true;
		}
		// SkipSplash 0 or missing shows the splash, 1 opens the main menu, and 2 opens the main
		// menu with the room screen on top. Both non-zero cases write 0 back, so each skip applies
		// once. Any other value activates no screen.
		if (!PlayerPrefs.HasKey("SkipSplash") || PlayerPrefs.GetInt("SkipSplash") == 0)
		{
			ScreenFactory.Instance.Activate<SplashScreen>();
		}
		else if (PlayerPrefs.GetInt("SkipSplash") == 1)
		{
			UnityEngine.Object.FindObjectOfType<AudioManager>().PlaySound("MainAudio");
			ScreenFactory.Instance.Activate<MainMenuScreen>();
			PlayerPrefs.SetInt("SkipSplash", 0);
		}
		else if (PlayerPrefs.GetInt("SkipSplash") == 2)
		{
			UnityEngine.Object.FindObjectOfType<AudioManager>().PlaySound("MainAudio");
			ScreenFactory.Instance.Activate<MainMenuScreen>();
			ScreenFactory.Instance.Activate<RoomScreen>();
			PlayerPrefs.SetInt("SkipSplash", 0);
		}
		// Assigned with =, so it replaces any earlier handler. In the editor the retry does
		// nothing. On a device it raises OnRetryLogin, closes the listed popups and screens, shows
		// the splash, and resets the checker's previous status to kNone.
		AndroidNativeController.OnPositiveButtonPressEvent = new Action<string>(delegate(string message)
		{
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
			{
				return;
			}
			if (UIController.OnRetryLogin != null)
			{
				UIController.OnRetryLogin();
			}
			this.DeactivateAllPopups();
			this.DeactivateAllScreen();
			ScreenFactory.Instance.Activate<SplashScreen>();
			ConnectivityChecker.Main.ePreviousReachabilty = eInternetConnectionStatus.kNone;
		});
	}

	private void OnEnable()
	{
		ConnectivityChecker.ConnectionStatusChange += new ConnectivityChecker.ConnectionStatusChangeDelegate(this.HandleConnectionStatusChangeDelegate);
		ConnectivityChecker.InternetDisconnected += new ConnectivityChecker.InternetDisconnectedDelegates(this.ConnectivityChecker_InternetDisconnected);
	}

	/// <summary>
	/// OnRetryLoginDialogueShown subscribers are notified before the confirmation dialog opens, and
	/// the main music stops.
	/// </summary>
	private void ConnectivityChecker_InternetDisconnected()
	{
		if (UIController.OnRetryLoginDialogueShown != null)
		{
			UIController.OnRetryLoginDialogueShown();
		}
		AndroidNativePluginLibrary.Instance.ShowConfirmationDialouge("Connection Lost", "Please try logging in again!", "RETRY LOGIN", string.Empty);
		UnityEngine.Object.FindObjectOfType<AudioManager>().StopSound("MainAudio");
	}

	private void OnDisable()
	{
		// Removing a new delegate instance works, because delegates compare equal by target and
		// method.
		ConnectivityChecker.ConnectionStatusChange -= new ConnectivityChecker.ConnectionStatusChangeDelegate(this.HandleConnectionStatusChangeDelegate);
		ConnectivityChecker.InternetDisconnected -= new ConnectivityChecker.InternetDisconnectedDelegates(this.ConnectivityChecker_InternetDisconnected);
	}

	/// <summary>
	/// Slow and disconnected states both show the same popup. Only kConnected hides it and sets
	/// IsInternetConnection, and nothing here sets that flag back to false. The profile load here
	/// needs both userId and accessToken, while Start checks userId alone.
	/// </summary>
	private void HandleConnectionStatusChangeDelegate(bool isConnectionAvailable, eInternetConnectionStatus eStatus)
	{
		if (eStatus == eInternetConnectionStatus.kSlow)
		{
			Debug.Log("slow connection ");
			PopupFactory.Instance.Activate<InternetDisconnectionPopupMain>();
		}
		else if (eStatus == eInternetConnectionStatus.kDisconnected)
		{
			Debug.Log("Internet Disconnected");
			PopupFactory.Instance.Activate<InternetDisconnectionPopupMain>();
		}
		else if (eStatus == eInternetConnectionStatus.kConnected)
		{
			Debug.Log("Internet Connected");
			PopupFactory.Instance.Deactivate<InternetDisconnectionPopupMain>();
			this.IsInternetConnection = true;
			if (!this.IsCommunicatedToServer && PlayerPrefs.HasKey("userId") && PlayerPrefs.HasKey("accessToken"))
			{
				this.UserDetails();
				this.IsCommunicatedToServer = true;
			}
		}
	}

	/// <summary>
	/// Loads the clan of ActivePlayerProfile.Main.ClanId and works out whether the player owns it.
	/// </summary>
	public void ClanAdminDetails()
	{
		ServerCommunicator.Main.ClanGetDetail(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), ActivePlayerProfile.Main.ClanId, delegate(ClanGetDetailResponse response)
		{
			// A null response leaves IsClanAdmin unchanged.
			if (response != null)
			{
				if (response.clan_detail.owner_user_id == PlayerPrefs.GetInt("userId"))
				{
					ActivePlayerProfile.Main.IsClanAdmin = true;
				}
				else
				{
					ActivePlayerProfile.Main.IsClanAdmin = false;
				}
			}
		});
	}

	/// <summary>
	/// Starts two independent requests: profile details and the friend list. ClanAdminDetails is
	/// chained inside the details callback because it reads the ClanId set there.
	/// </summary>
	private void UserDetails()
	{
		int userId = PlayerPrefs.GetInt("userId");
		string accessToken = PlayerPrefs.GetString("accessToken");
		ServerCommunicator.Main.LoginGetDetails(userId, accessToken, delegate(UserDetailResponse detailResponse)
		{
			ActivePlayerProfile.Main.ClanId = detailResponse.clan_id;
			ActivePlayerProfile.Main.PlayerDiamond = detailResponse.diamond;
			ActivePlayerProfile.Main.PlayerXP = detailResponse.xp;
			GameManager.Main.PreviousXp = detailResponse.xp;
			ActivePlayerProfile.Main.PlayerLevel = detailResponse.level;
			GameManager.Main.PreviousLevel = detailResponse.level;
			ActivePlayerProfile.Main.PlayerName = detailResponse.user_name;
			ActivePlayerProfile.Main.PlayerLoginType = true;
			// tutorial_played 1 turns tutorial mode off and clears IsGangwarsTutorialDone. Any
			// other value turns tutorial mode on and leaves that flag as it is.
			if (detailResponse.tutorial_played == 1)
			{
				GameManager.Main.IsTutorialMode = false;
				GameManager.Main.IsGangwarsTutorialDone = false;
			}
			else
			{
				GameManager.Main.IsTutorialMode = true;
			}
			this.ClanAdminDetails();
		});
		FbScript.fbController.FbFriendList(delegate(bool isFbFriendCallDone)
		{
			if (isFbFriendCallDone)
			{
				List<FBFriend> friendData = FbScript.fbController.fbFriendsData.FriendData;
				string friendIds = string.Empty;
				// Builds a comma-separated list with no trailing comma: ids 11, 22 and 33 give
				// "11,22,33". An empty friend list still sends an empty string to AddFriend.
				for (int i = 0; i < friendData.Count; i++)
				{
					if (i == friendData.Count - 1)
					{
						friendIds += friendData[i].FBFriendId.ToString();
					}
					else
					{
						friendIds = friendIds + friendData[i].FBFriendId + ",";
					}
				}
				ServerCommunicator.Main.AddFriend(userId, accessToken, friendIds, delegate(UserAddFriendResponse _response)
				{
					if (_response != null)
					{
						Debug.Log("AddFriend Done succesful");
					}
				});
			}
		});
	}

	/// <summary>
	/// Deactivates a fixed set of popup types; the retry handler calls it before showing the
	/// splash.
	/// </summary>
	private void DeactivateAllPopups()
	{
		PopupFactory.Instance.Deactivate<UpdateXPPopup>();
		PopupFactory.Instance.Deactivate<SettingScreenPopup>();
		PopupFactory.Instance.Deactivate<HelpPanelPopup>();
		// The leaderboard closes its four tab popups itself.
		PopupFactory.Instance.Deactivate<LeaderBoardPopup>();
		PopupFactory.Instance.Deactivate<ClanPagePopup>();
		PopupFactory.Instance.Deactivate<Tellazo.Clan.ClanChatManagePopup>();
		PopupFactory.Instance.Deactivate<Tellazo.Clan.ChatClanPopup>();
		PopupFactory.Instance.Deactivate<Tellazo.Clan.ManageClanPopup>();
		PopupFactory.Instance.Deactivate<StorePopup>();
		PopupFactory.Instance.Deactivate<DailyRewardsPopup>();
		PopupFactory.Instance.Deactivate<Tellazo.Pvp.PvpWaitingPopup>();
		PopupFactory.Instance.Deactivate<Tellazo.TagTeam.TagTeamWaitingPopup>();
		PopupFactory.Instance.Deactivate<FriendsListPopup>();
		PopupFactory.Instance.Deactivate<FacebookConfirmationPopup>();
		PopupFactory.Instance.Deactivate<RoomStartedPopup>();
		PopupFactory.Instance.Deactivate<ClanCreatedPopup>();
		PopupFactory.Instance.Deactivate<ClanInvitedPopup>();
		PopupFactory.Instance.Deactivate<WarningPopup>();
		PopupFactory.Instance.Deactivate<CommonPopup>();
		PopupFactory.Instance.Deactivate<ExitConfirmationPopup>();
		PopupFactory.Instance.Deactivate<InternetDisconnectionPopupMain>();
		PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
	}

	private void DeactivateAllScreen()
	{
		ScreenFactory.Instance.Deactivate<LoginScreen>();
		ScreenFactory.Instance.Deactivate<MainMenuScreen>();
		ScreenFactory.Instance.Deactivate<RoomScreen>();
		ScreenFactory.Instance.Deactivate<Tellazo.Notification.NotificationScreen>();
		ScreenFactory.Instance.Deactivate<LoadingScreen>();
		ScreenFactory.Instance.Deactivate<LoginScreen>();
	}

	/// <summary>
	/// Raised on a device when retry is pressed, before the UI is torn down; it is static, so
	/// subscriptions are not tied to any UIController instance.
	/// </summary>
	public static event UIController.OnRetryLoginDelegates OnRetryLogin;

	/// <summary>
	/// Raised when connection loss is reported, before the retry dialog appears.
	/// </summary>
	public static event UIController.OnRetryLoignDialogueShownDelegates OnRetryLoginDialogueShown;

	public delegate void OnRetryLoginDelegates();

	public delegate void OnRetryLoignDialogueShownDelegates();
}
