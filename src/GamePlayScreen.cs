/*
 * In-game HUD screen. Init reads the RoomSession and turns chat, room name, treasure total and
 * points column on or off by game type and mode; Update later reads the same session for the
 * Escape key, so Init must run first. LoadPlayersOnScreen builds one indicator per player and
 * keeps them in playersIndiGO, which ChangePlayerTurn walks to highlight whoever is on turn. The
 * other methods set texts, run a ten-second countdown through InvokeRepeating and fill the XP
 * slider from a per-level threshold table.
 */
using System.Collections.Generic;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;
using Tellazo.Session;


public class GamePlayScreen : ScreenBase
{
    [SerializeField]
    private Text _shellValueText;

    [SerializeField]
    private Text _timmerText;

    [SerializeField]
    private GameObject _playerPrefab;

    [SerializeField]
    private GameObject _myTeamParentPanel;

    [SerializeField]
    private GameObject _opponentTeamParentPlayer;

    [SerializeField]
    private GameObject _chat;

    [SerializeField]
    private Button chatButton;

    [SerializeField]
    private Text _roomName;

    [SerializeField]
    private GameObject _pointsColoumn;

    [SerializeField]
    private Text _points;

    [SerializeField]
    private Text _totalTreasure;

    [SerializeField]
    private GameObject _totalTreasurePanel;

    [SerializeField]
    private Slider _xpBar;

    public static GamePlayScreen Instance;

    /// <summary>
    /// Indicators created by LoadPlayersOnScreen; null until that runs, so ChangePlayerTurn must
    /// not be called earlier.
    /// </summary>
    private List<GameObject> playersIndiGO;

    /// <summary>
    /// Four name colours, indexed by player position in the non-GangWars layout.
    /// </summary>
    List<Color32> _playercolor = new List<Color32>();

    private RoomSession _roomSessoion;

    private Vector2 _initialPosition;

    [HideInInspector]
    public bool IsChatBtnClicked;


    public Text UserId;
    public Text RoomId;
    public Text Code;

    /// <summary>
    /// Seconds shown on the countdown; Tick lowers it and StopTick puts it back to 10.
    /// </summary>
    private int timer = 10;

    /// <summary>
    /// XP and level both start at 0, and _getMaxXpForLevelUp maps level 0 to its default threshold
    /// of 300.
    /// </summary>
    private int _xp;
    private int _level;



    private void Awake()
    {
        Instance = this;

        _playercolor.Add(new Color32(221, 1, 0, 255));
        _playercolor.Add(new Color32(156, 106, 0, 255));
        _playercolor.Add(new Color32(11, 155, 27, 255));
        _playercolor.Add(new Color32(0, 78, 156, 255));

        chatButton.onClick.AddListener(() =>
        {
            ChatBtnClick();
        });

    }
    private enum messages
    {
        Wellplayed = 1,
        HelpMe,
        GotYourBack,
        CommomBoys,
        LetsDoThis
    }

    /// <summary>
    /// Toggles the predefined chat list popup. IsChatBtnClicked records whether the list is open,
    /// and because it is public other code can set it back when the list closes another way.
    /// </summary>
    private void ChatBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (!IsChatBtnClicked)
        {
            PopupFactory.Instance.Activate<PrefinedChatMsgListPopup>();
            IsChatBtnClicked = true;
        }
        else
        {
            PopupFactory.Instance.Deactivate<PrefinedChatMsgListPopup>();
            IsChatBtnClicked = false;
        }
    }

    public override void Init()
    {
        base.Init();

        // The cast assumes the session manager holds a RoomSession; Update and LoadPlayersOnScreen
        // both read this field.
        _roomSessoion = (RoomSession)SessionsManager.Main.GetSessionType<RoomSession>();

        UserId.text = PlayerPrefs.GetInt("userId").ToString();
        RoomId.text = _roomSessoion.RoomID;

        // Games against AI hide chat, room name and treasure panel; any other type shows them with
        // the session's treasure total and room type.
        if (_roomSessoion.GameType == GameType.PlayerVsAI)
        {
            _chat.SetActive(false);
            _roomName.text = string.Empty;
            _totalTreasurePanel.SetActive(false);
        }
        else
        {
            _chat.SetActive(true);
            _totalTreasurePanel.SetActive(true);
            _totalTreasure.text = _roomSessoion.GameTotalTresure.ToString();
            _roomName.text = "Room : " + _roomSessoion.RoomType;
        }

        // The points column appears only for GangWars played player against player.
        if (_roomSessoion.GameMode == GameMode.GangWars && _roomSessoion.GameType == GameType.PlayerVsPlayer)
        {
            _pointsColoumn.SetActive(true);
        }
        else
        {
            _pointsColoumn.SetActive(false);
        }
    }

    private void Update()
    {
        // Escape opens the quit confirmation only outside tutorial mode and only in games against
        // AI.
        if (!GameManager.Main.IsTutorialMode)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (_roomSessoion.GameType == GameType.PlayerVsAI)
                {
                    PopupFactory.Instance.Activate<ExitConfirmationPopup>();
                    ExitConfirmationPopup._instance.DisplayMessage("Are you sure you want to quit the game?", (int)ExitContentText.kGamePlay);
                }
            }
        }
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
    }

    /// <summary>
    /// Players in the first half of the list, by integer division of the count, go under the
    /// own-team panel and the rest go under the opponent panel. With five players, indexes 0 and 1
    /// are own team and 2 to 4 are opponents. Each call starts a new list.
    /// </summary>
    public void LoadPlayersOnScreen(List<Players> pAllPLayers)
    {
        playersIndiGO = new List<GameObject>();
        // In GangWars names are coloured by team: red for the first half, green for the second.
        if (_roomSessoion.GameMode == GameMode.GangWars)
        {
            for (int i = 0; i < pAllPLayers.Count; i++)
            {
                if (i < pAllPLayers.Count / 2)
                {
                    GameObject player = Instantiate(_playerPrefab, _myTeamParentPanel.transform);
                    player.name = "Player " + pAllPLayers[i].playerName;
                    PlayerIndicator playerIndicator = player.GetComponent<PlayerIndicator>();
                    playerIndicator._playerName.text = pAllPLayers[i].playerName;
                    playerIndicator._playerId = pAllPLayers[i].playerID;
                    playerIndicator._playerName.color = new Color32(221, 1, 0, 255);
                    playersIndiGO.Add(player);
                }
                else
                {
                    GameObject player = Instantiate(_playerPrefab, _opponentTeamParentPlayer.transform);
                    player.name = "Player " + pAllPLayers[i].playerName;
                    PlayerIndicator playerIndicator = player.GetComponent<PlayerIndicator>();
                    playerIndicator._playerName.text = pAllPLayers[i].playerName;
                    playerIndicator._playerId = pAllPLayers[i].playerID;
                    playerIndicator._playerName.color = new Color32(11, 155, 27, 255);
                    playersIndiGO.Add(player);
                }
            }

        }
        else
        {
            // Other modes colour each name by its index into _playercolor, so the list must hold
            // at most four players.
            for (int i = 0; i < pAllPLayers.Count; i++)
            {
                if (i < pAllPLayers.Count / 2)
                {

                    GameObject player = Instantiate(_playerPrefab, _myTeamParentPanel.transform);
                    player.name = "Player " + pAllPLayers[i].playerName;
                    PlayerIndicator playerIndicator = player.GetComponent<PlayerIndicator>();
                    playerIndicator._playerName.text = pAllPLayers[i].playerName;
                    playerIndicator._playerId = pAllPLayers[i].playerID;
                    playerIndicator._playerName.color = _playercolor[i];
                    Debug.Log("Gameplay = " + i + " " +pAllPLayers[i].playerName);
                    playersIndiGO.Add(player);
                }
                else
                {

                    GameObject player = Instantiate(_playerPrefab, _opponentTeamParentPlayer.transform);
                    player.name = "Player " + pAllPLayers[i].playerName;
                    PlayerIndicator playerIndicator = player.GetComponent<PlayerIndicator>();
                    playerIndicator._playerName.text = pAllPLayers[i].playerName;
                    playerIndicator._playerId = pAllPLayers[i].playerID;
                    playerIndicator._playerName.color = _playercolor[i];
                    Debug.Log("Gameplay = " + i + " " + pAllPLayers[i].playerName);
                    playersIndiGO.Add(player);
                }
            }

        }
    }

    /// <summary>
    /// Every indicator is reset first, then any whose id equals pPLayerId is highlighted; an id
    /// that matches none leaves all of them reset.
    /// </summary>
    public void ChangePlayerTurn(string pPLayerId)
    {
        foreach (GameObject indicatorGO in playersIndiGO)
        {
            PlayerIndicator _playerIndicator = indicatorGO.GetComponent<PlayerIndicator>();
            _playerIndicator.Reset();

            if (_playerIndicator._playerId == pPLayerId)
            {
                _playerIndicator.OnPlayerTurn();
            }
        }
    }

    public void UpdatePoints(double pPoints)
    {
        _points.text = pPoints.ToString();
    }

    public void UpdateShellValue(string pShellValue)
    {
        _shellValueText.text = pShellValue;
    }


    public void UpdateCode(string pCode)
    {
        Code.text = pCode;
    }

    /// <summary>
    /// Calls Tick at once and then once a second; Tick is found by name.
    /// </summary>
    public void StartTick()
    {
        InvokeRepeating("Tick", 0, 1);
    }


    public void Tick()
    {
        // At zero every invoke on this component is cancelled, but the zero is still shown.
        // Starting from 10 the display runs 10 down to 0 over eleven ticks, and timer ends at -1.
        if (timer == 0)
        {
            CancelInvoke();
        }

        _timmerText.text = timer.ToString();

        timer--;
    }

    public void StopTick()
    {
        // Cancels every pending invoke on this component and restores the 10-second start, so
        // StopTick should come before StartTick for a fresh countdown.
        CancelInvoke();
        timer = 10;
    }

    //xp bar

    public void UpdateXp(int xp)
    {
        // The new XP is added to the running total, and reaching the current level's threshold
        // raises the level before the bar is filled.
        _xp += xp;

        if (_getMaxXpForLevelUp(_level) <= _xp)
        {
            LevelUp();

        }
        // The threshold is a float, so this divides in floating point. From level 0, UpdateXp(350)
        // passes the 300 threshold, moves to level 1 and sets the bar to 350 / 700 = 0.5.
        _xpBar.value = _xp / _getMaxXpForLevelUp(_level);

    }

    public void LevelUp()
    {
        _level++;
    }

    /// <summary>
    /// Levels 1 to 9 have fixed thresholds rising from 700 to 19500; any other level, including 0
    /// and 10 or more, gets 300.
    /// </summary>
    private float _getMaxXpForLevelUp(int pLevel)
    {

        if (pLevel == 1)
        {
            return 700;
        }
        else if (pLevel == 2)
        {
            return 1200;
        }
        else if (pLevel == 3)
        {
            return 3000;
        }
        else if (pLevel == 4)
        {
            return 5000;
        }
        else if (pLevel == 5)
        {
            return 7200;
        }
        else if (pLevel == 6)
        {
            return 10000;
        }
        else if (pLevel == 7)
        {
            return 13500;

        }
        else if (pLevel == 8)
        {
            return 16000;

        }
        else if (pLevel == 9)
        {
            return 19500;

        }

        return 300;


    }


    /// <summary>
    /// Destroys the indicators this screen created and removes the chat button listener added in
    /// Awake.
    /// </summary>
    private void OnDestroy()
    {
        //Cleanup
        if (playersIndiGO != null)
        {
            foreach (GameObject indicatorGO in playersIndiGO)
            {
                Destroy(indicatorGO);
            }
        }
        chatButton.onClick.RemoveAllListeners();
    }
}
