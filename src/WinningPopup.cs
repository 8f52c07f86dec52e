/*
 * Result popup shown at the end of a game. OnGameEnd picks the win or loss sprite, fills the XP
 * and diamond texts, and shows or hides the share, badge, points, diamond and new-room parts by
 * game type. The main menu, new room and back actions all tear down the room and sessions and
 * reload the Splash scene; they differ in the SkipSplash value they store. The Facebook and
 * Twitter buttons share GameManager's share link and report shares to the server through
 * UserShare.
 */
using Tellazo;
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using Tellazo.Session;
using VelvoMex;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using waqashaxhmi.AndroidNativePlugin;

#pragma warning disable

public class WinningPopup : PopupBase
{
	[SerializeField]
	Button _mainMenuButton;
    [SerializeField]
    Button _newRoomButton;
    [SerializeField]
    Button _fbShareButton;
    [SerializeField]
    Button _twitterShareButton;
    [SerializeField]
    GameObject _newRoomButtonHolder;
    [SerializeField]
    GameObject _diamondHolder;
	[SerializeField]
	Text _xpScore;
	[SerializeField]
	Text _diamondScore;
	[SerializeField]
	Sprite _congratulationSprite;
    [SerializeField]
    Sprite _lostSprite;
    [SerializeField]
    Image _result;
    [SerializeField]
    GameObject _BadgeHolder;
    [SerializeField]
    GameObject _pointsHolder;
    [SerializeField]
    Image _badge;
    [SerializeField]
    Text _rank;
    [SerializeField]
    Text _totalPoints;
    [SerializeField]
    Text _killPoints;
    [SerializeField]
    Text _finishPoints;
    [SerializeField]
    Image BlurImage;
    [SerializeField]
    List<Sprite> _badgeSprites;

    RoomSession _roomSession;
    /// <summary>
    /// Static text set outside this class and appended to the tweet body; a null value adds
    /// nothing.
    /// </summary>
    public static string descriptionParam;
    AudioManager _audioManager;
    public static WinningPopup Instance;
    private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
    private const string TWEET_LANGUAGE = "en";
    /// <summary>
    /// Set to home plus kill points as text for Clan_Tag losses and PvP wins.
    /// </summary>
    string score;
    string appStoreLink = "http://www.studio.example/";
    void Awake()
	{
        Instance = this;
        _mainMenuButton.onClick.AddListener(() => OnMainMenuBtnClick());
		_newRoomButton.onClick.AddListener(() => OnNewRoomBtnClick());
		_fbShareButton.onClick.AddListener(() => OnshareBtnCLick());
        _twitterShareButton.onClick.AddListener(() => ShareToTW());
    }

    void Start()
	{
       
    }

	void Destroy()
	{
		_mainMenuButton.onClick.RemoveAllListeners();
		_newRoomButton.onClick.RemoveAllListeners();
	}

    public override void Activate()
    {
        base.Activate();
        FindObjectOfType<AudioManager>().StopSound("Gameplay");
		FindObjectOfType<AudioManager>().PlaySound("GameResult");
	}

	public override void Deactivate()
	{
		base.Deactivate();
	}

	/// <summary>
	/// The back key follows the main menu path but plays no sounds.
	/// </summary>
	public override void OnBackKeyPressed()
	{
        m_Reset();
        PlayerPrefs.SetInt("SkipSplash", 1);
        SceneManager.LoadScene("Splash");
    }

	private void OnMainMenuBtnClick()
	{
		FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        FindObjectOfType<AudioManager>().PlaySound("MainAudio");
        m_Reset();
        PlayerPrefs.SetInt("SkipSplash", 1);
        SceneManager.LoadScene("Splash");
    }

	private void OnNewRoomBtnClick()
	{
		FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        m_Reset();
        // Writes 2 where the main menu path writes 1; apart from the sounds, that is the only
        // difference.
        PlayerPrefs.SetInt("SkipSplash", 2);
        SceneManager.LoadScene("Splash");
    }

    /// <summary>
    /// Fetches the RoomSession here, so it must still be loaded. Guest winners and every loser have
    /// the share buttons hidden.
    /// </summary>
    public void OnGameEnd(bool pIsWin, double pRank, double pXp, double pDiamond, double pHomePoints, double pKillPoints)
    {
		_roomSession = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();
        if (pIsWin)
        {
            _result.sprite = _congratulationSprite;
            if (PlayerPrefs.GetInt("LoginType") == (int)LoginType.GuestLogin)
            {
                _fbShareButton.gameObject.SetActive(false);
                _twitterShareButton.gameObject.SetActive(false);
            }
        }
        else if (_roomSession.GameType == GameType.Clan_Tag)
        {
            _result.sprite = _lostSprite;
            _diamondHolder.SetActive(false);
            _newRoomButtonHolder.SetActive(false);
            _BadgeHolder.SetActive(false);
            _fbShareButton.gameObject.SetActive(false);
            _twitterShareButton.gameObject.SetActive(false);
            score = (pHomePoints + pKillPoints).ToString();

        }
        else
        {
            _result.sprite = _lostSprite;
            _fbShareButton.gameObject.SetActive(false);
            _twitterShareButton.gameObject.SetActive(false);
        }
        
        _xpScore.text = pXp.ToString();
        _diamondScore.text = pDiamond.ToString();

        if (pIsWin && _roomSession.GameType == GameType.PlayerVsPlayer)
        {
            _BadgeHolder.SetActive(true);
            // Ranks 1 to 3 map to sprites 0 to 2, and every higher rank maps to sprite 3. Rank 2
            // shows _badgeSprites[1] and rank 7 shows _badgeSprites[3]. This expects a pRank of at
            // least 1 and four sprites in the list.
            if (pRank <= 3)
            {
                _badge.sprite = _badgeSprites[(int)pRank - 1];
            }
            else
            {
                _badge.sprite = _badgeSprites[3];
            }
            _rank.text = pRank.ToString();
            _pointsHolder.SetActive(true);
            // The total is finish plus kill points: 40 home and 25 kill points show as 65.
            _totalPoints.text = "Total Points : " + (pHomePoints + pKillPoints);
            _finishPoints.text = "Finish Points : " + pHomePoints;
            _killPoints.text = "Kill Points : " + pKillPoints;
            score = (pHomePoints + pKillPoints).ToString();
        }

        // Checked last, so in PlayerVsAI games these parts are hidden even after a win.
        if(_roomSession.GameType == GameType.PlayerVsAI)
        {
            _diamondHolder.SetActive(false);
            _newRoomButtonHolder.SetActive(false);
            _BadgeHolder.SetActive(false);
        }
    }

    void m_Reset()
    {
		Destroy(GameObject.Find("~RoomManager"));
		SessionsManager.Main.UnloadSessions();
    }

    public void ShareToTW()
    {
        String tweetText = "I have been victorious in this engaging Tellazo game";
        // The tweet is the fixed sentence, descriptionParam and the share link on separate lines,
        // URL-escaped as one query value. new Uri throws if the share link is not a valid absolute
        // URI.
        Application.OpenURL(TWITTER_ADDRESS +
                     "?text=" + WWW.EscapeURL(tweetText + "\n" + descriptionParam + "\nGet the Game:\n " + new Uri(GameManager.Main.shareLink)));

        int userId = PlayerPrefs.GetInt("userId");
        string accessToken = PlayerPrefs.GetString("accessToken");
        // Reported right after the browser opens, without knowing whether the tweet was posted;
        // the response is ignored.
        ServerCommunicator.Main.UserShare(userId, accessToken, delegate (UserShareResponse _response)
        {
        });
    }

    public void OnshareBtnCLick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        // When the player is not logged in, FbLogin runs first, and the share is attempted in its
        // callback whatever bool it passes.
        if (FB.IsLoggedIn)
        {
            Debug.Log("Share btn clicked");
            FB.FeedShare(string.Empty, new Uri(GameManager.Main.shareLink), "testting", string.Empty, "something", null, string.Empty,
                FeedShareCallback);
        }
        else
        {
            FbScript.fbController.FbLogin(delegate (bool isFbLoginDone)
            {
                FB.FeedShare(string.Empty, new Uri(GameManager.Main.shareLink), "testting", string.Empty, "something", null, string.Empty,
                FeedShareCallback);
            });
        }
    }

    private void FeedShareCallback(IResult result)
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        Debug.Log(result + "--------------" + result.Cancelled);

        // An error takes precedence over cancellation. Only a result with neither shows the toast
        // and reports the share to the server.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Facebook share failed - some error");
        }
        else if (result.Cancelled)
        {
            Debug.Log("Facebook share failed - cancelled");
        }
        else
        {
            Debug.Log("FBShare Success");
            AndroidNativePluginLibrary.Instance.ShowToast("Shared in facebook successfully", AndroidNativePluginLibrary.eAndroidNativePluginShowToasts.LENGTH_SHORT);
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            ServerCommunicator.Main.UserShare(userId, accessToken, delegate (UserShareResponse _response)
            {
            });
        }
    }
}
