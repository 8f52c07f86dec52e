/*
 * Scene-level controller for gameplay that other code calls to open and close screens and popups.
 * Awake keeps the device awake, publishes the static gamePlayController and starts the
 * connectivity checker. OnEnable and OnDisable pair the subscriptions to connectivity, exit
 * confirmation and interstitial ad events. Start shows the loading and gameplay screens, then
 * either starts the tutorial after three seconds or requests an interstitial. Leaving the game
 * happens when an interstitial closes after the exit flag has been set.
 */
using Tellazo.Session;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GamePlayUIController : MonoBehaviour
{
    /// <summary>
    /// Set by the exit confirmation event; decides whether a closed interstitial leaves the scene
    /// or requests the next ad.
    /// </summary>
    private bool isExitingGame = false;


    public static GamePlayUIController gamePlayController;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        gamePlayController = this;

        ConnectivityChecker connectivityChecker = ConnectivityChecker.Main;
        // A server address and a zero timeout interval are set before Initialize starts the
        // checker.
        connectivityChecker.SetServerURL("https://www.google.com/");
        connectivityChecker.SetTimeOutInterval(0);
        connectivityChecker.Initialize();
    }

    private void OnEnable()
    {
        ConnectivityChecker.ConnectionStatusChange += HandleConnectionStatusChangeDelegate;

        ExitConfirmationPopup.OnExitingGame += ExitConfirmationPopup_OnExitingGame;

        AdManager.OnInterstitialAdClosed += AdManager_OnInterstitialAdClosed;
    }


    /// <summary>
    /// The events are static, so unsubscribing here stops them from calling into a disabled or
    /// destroyed controller.
    /// </summary>
    private void OnDisable()
    {
        ConnectivityChecker.ConnectionStatusChange -= HandleConnectionStatusChangeDelegate;

        ExitConfirmationPopup.OnExitingGame -= ExitConfirmationPopup_OnExitingGame;

        AdManager.OnInterstitialAdClosed -= AdManager_OnInterstitialAdClosed;
    }

    private void AdManager_OnInterstitialAdClosed()
    {
        // When exiting, this tears down the ~RoomManager object, stops music and effects, unloads
        // sessions, records SkipSplash as 1 and loads the Splash scene. Otherwise a new
        // interstitial is requested so that one is ready next time.
        if (isExitingGame)
        {
            Destroy(GameObject.Find("~RoomManager"));
            FindObjectOfType<AudioManager>().StopSound("Gameplay");
            FindObjectOfType<AudioManager>().StopAllSfx();
            SessionsManager.Main.UnloadSessions();
            PlayerPrefs.SetInt("SkipSplash", 1);
            SceneManager.LoadScene("Splash");
        }
        else
        {
            AdManager.Instance.RequestInterstitial();
        }
    }


    private void ExitConfirmationPopup_OnExitingGame()
    {
        isExitingGame = true;
    }


    // Use this for initialization
    void Start()
    {
        ScreenFactory.Instance.Activate<LoadingScreen>();
        ScreenFactory.Instance.Activate<GamePlayScreen>();

        if (GameManager.Main.IsTutorialMode)
        {
            // StartTutorial is found by name after a three-second delay, and the loading screen
            // stays up until then.
            Invoke("StartTutorial", 3f);
        }
        else
        {
            AdManager.Instance.RequestInterstitial();
        }


    }

    private void StartTutorial()
    {
        RoomSession _roomSessoion = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
        ScreenFactory.Instance.Deactivate<LoadingScreen>();
        FindObjectOfType<AudioManager>().PlaySound("Gameplay");
        PopupFactory.Instance.Activate<TutorialPopup>();
    }

    private void HandleConnectionStatusChangeDelegate(bool isConnectionAvailable, eInternetConnectionStatus eStatus)
    {
        // Slow and disconnected both show the same popup; connected hides it, and any other status
        // changes nothing.
        if (eStatus == eInternetConnectionStatus.kSlow)
        {
            PopupFactory.Instance.Activate<InternetDisconnectedPopupGameplay>();
        }
        else if (eStatus == eInternetConnectionStatus.kDisconnected)
        {
            Debug.Log("Internet Disconnected");
            PopupFactory.Instance.Activate<InternetDisconnectedPopupGameplay>();
        }
        else if (eStatus == eInternetConnectionStatus.kConnected)
        {
            Debug.Log("Internet Connected");
            PopupFactory.Instance.Deactivate<InternetDisconnectedPopupGameplay>();
        }
    }

    public void OnTurnMiss()
    {
        PopupFactory.Instance.Activate<TurnMissWarningPopup>();
    }

    public void OnWin(double pRank, double pXp, double pDiamond, double pHomePoints, double pKillPoints)
    {
        ScreenFactory.Instance.Deactivate<GamePlayScreen>();
        PopupFactory.Instance.Activate<WinningPopup>();
        WinningPopup.Instance.OnGameEnd(true, pRank, pXp, pDiamond, pHomePoints, pKillPoints);
    }

    public void OnLose(double pXp, double pDiamond, double pHomePoints, double pKillPoints)
    {
        ScreenFactory.Instance.Deactivate<GamePlayScreen>();
        PopupFactory.Instance.Activate<WinningPopup>();
        // A loss passes false and a rank of -1 to the same WinningPopup.
        WinningPopup.Instance.OnGameEnd(false, -1, pXp, pDiamond, pHomePoints, pKillPoints);
    }

    public void OnShellValueUpdated(int pValue)
    {
        GamePlayScreen.Instance.UpdateShellValue(pValue.ToString());
    }

    public void ResetShellValue()
    {
        GamePlayScreen.Instance.UpdateShellValue(string.Empty);
    }

    public void HideLoading()
    {
        ScreenFactory.Instance.Deactivate<LoadingScreen>();
    }

    //Disconnect

    public void OnInternetDisconnects()
    {
        PopupFactory.Instance.Activate<InternetDisconnectedPopupGameplay>();
    }

    public void OnInternetReConnects()
    {
        PopupFactory.Instance.Deactivate<InternetDisconnectedPopupGameplay>();
    }

    /// <summary>
    /// Start and stop hand off to GamePlayScreen's countdown; StopTimmer also resets it to 10.
    /// </summary>
    public void StartTimmer()
    {
        GamePlayScreen.Instance.StartTick();
    }

    public void StopTimmer()
    {
        GamePlayScreen.Instance.StopTick();
    }

    public void ResetPopups()
    {
        PopupFactory.Instance.Deactivate<TurnMissWarningPopup>();
        PopupFactory.Instance.Deactivate<AIReplacedPlayerPopup>();
    }

    public void OnOtherPlayerReplacedByAI(string pPlayers, bool isTextShown)
    {
        // The popup is activated before Instance is used to set its text.
        PopupFactory.Instance.Activate<AIReplacedPlayerPopup>();
        AIReplacedPlayerPopup.Instance.UpdateReplacedMsg(pPlayers, isTextShown);
    }

    public void EnableShellMechanic(bool isOn)
    {
        if (isOn)
        {
            ScreenFactory.Instance.Activate<ShellMechanismScreen>();
        }

        else
        {
            ScreenFactory.Instance.Deactivate<ShellMechanismScreen>();
        }

        
    }
}
