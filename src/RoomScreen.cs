/*
 * Drives the screen where the player picks a room tier, and each tier carries an entry cost in
 * diamonds. A tier button records the cost and room name on GameManager.Main, then starts either a
 * room join or a clan start based on the stored game mode and type. Both paths first fetch the
 * player's details from the server to check the diamond balance. A shared isButtonClicked flag
 * blocks further tier taps until a request path clears it. The arrow buttons step a scrollbar
 * between 0, 0.5 and 1, and the scrollbar callback shows or hides the arrows for the current
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tellazo.UI;
using Tellazo.Communication.Server;
using Tellazo.Pvp;
using Tellazo.Session;
using Tellazo.Clan;
using Tellazo.TagTeam;

public class RoomScreen : VelvoMex.ScreenBase
{
    /// <summary>
    /// Entry cost per tier: the value is cast to int and stored in GameManager.Main.diamonds, then
    /// compared with the balance the server returns.
    /// </summary>
    public enum Diamonds
    {
        novice = 10,
        semiPro = 50,
        professional = 100,
        worldClass = 500,
        legendary = 1000
    }

    [SerializeField]
    Button backBtn;
    [SerializeField]
    Button noviceRoomBtn;
    [SerializeField]
    Button semiProRoomBtn;
    [SerializeField]
    Button professionalRoomBtn;
    [SerializeField]
    Button worldClassRoomBtn;
    [SerializeField]
    Button legendaryRoomBtn;
    [SerializeField]
    Button _moveNextBtn;
    [SerializeField]
    Button _movePreviousBtn;
    [SerializeField]
    Scrollbar _scrollBar;

    AudioManager _audioManager;

    private int _roomId;
    /// <summary>
    /// Set by a tier tap and cleared when a request path finishes or the balance is too low; while
    /// it is set, further tier taps only play the click sound.
    /// </summary>
    private bool isButtonClicked;

    /// <summary>
    /// Wires every button once; the scrollbar listener is added in OnEnable and removed in
    /// OnDisable, so it follows the screen's enabled state.
    /// </summary>
    void Awake()
    {
        noviceRoomBtn.onClick.AddListener(() => { OnNoviceBtnClick(); });
        semiProRoomBtn.onClick.AddListener(() => { OnSemiProBtnClick(); });
        professionalRoomBtn.onClick.AddListener(() => { OnProfessionalBtnClick(); });
        worldClassRoomBtn.onClick.AddListener(() => { OnWorldClassBtnClick(); });
        legendaryRoomBtn.onClick.AddListener(() => { OnLegendaryBtnClick(); });
        _moveNextBtn.onClick.AddListener(() => { OnMoveNexBtnClick(); });
        _movePreviousBtn.onClick.AddListener(() => { OnMovePreviousBtnClick(); });
        backBtn.onClick.AddListener(() => { OnBtnBackCLick(); });
    }

    void Destroy()
    {
        noviceRoomBtn.onClick.RemoveAllListeners();
        semiProRoomBtn.onClick.RemoveAllListeners();
        professionalRoomBtn.onClick.RemoveAllListeners();
        worldClassRoomBtn.onClick.RemoveAllListeners();
        legendaryRoomBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Paired with OnDisable, so the callback is registered only while the screen is enabled and is
    /// never added twice.
    /// </summary>
    private void OnEnable()
    {
        _scrollBar.onValueChanged.AddListener(scrollbarCallBack);
    }
    private void OnDisable()
    {
        _scrollBar.onValueChanged.RemoveListener(scrollbarCallBack);
    }
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine; the yield delays resetting the scrollbar to
    /// its start position by one frame.
    /// </summary>
    public IEnumerator Start()
    {
        yield return null;
        _scrollBar.value = 0;
    }

    /// <summary>
    /// Hides the banner ad while the screen is open and shows only the next arrow, which matches
    /// scroll position 0.
    /// </summary>
    public override void Activate()
    {
        base.Activate();

        AdManager.Instance.DestroyBanner();
        _moveNextBtn.gameObject.SetActive(true);
        _movePreviousBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores the banner before handing off to the base deactivation.
    /// </summary>
    public override void Deactivate()
    {
        AdManager.Instance.ShowBanner();
        base.Deactivate();
    }

    /// <summary>
    /// The back key closes the screen without playing the click sound.
    /// </summary>
    public override void OnBackKeyPressed()
    {
        ScreenFactory.Instance.Deactivate<RoomScreen>();
    }

    /// <summary>
    /// Maps the scroll position to arrow visibility. Positive values below 0.01 snap to 0, so a
    /// near-start position counts as the start. Examples: 0.005 becomes 0 and shows only next, 0.5
    /// shows both arrows, and 0.95 is above 0.9 and shows only previous.
    /// </summary>
    private void scrollbarCallBack(float value)
    {
        if (value > 0 && value < 0.01f)
        {
            value = 0;
        }
        value = Mathf.Clamp(value, 0f, 1f);
        Debug.Log("Updated value" + value);
        if (value <= 0)
        {
            _moveNextBtn.gameObject.SetActive(true);
            _movePreviousBtn.gameObject.SetActive(false);
        }
        else if (value > 0.9)
        {
            _moveNextBtn.gameObject.SetActive(false);
            _movePreviousBtn.gameObject.SetActive(true);
        }
        else
        {
            _moveNextBtn.gameObject.SetActive(true);
            _movePreviousBtn.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Steps forward through the stops 0, 0.5 and 1: exactly 0 moves to 0.5, and any other value
    /// moves to 1. Setting value raises onValueChanged, which updates the arrows.
    /// </summary>
    void OnMoveNexBtnClick()
    {
        if (_scrollBar.value == 0)
        {
            _scrollBar.value = 0.5f;
        }
        else
        {
            _scrollBar.value = 1;
        }

    }
    /// <summary>
    /// Steps back: a value from 0.999 to 1 moves to 0.5, and anything lower moves to 0, so one tap
    /// from 0.5 returns to the start.
    /// </summary>
    void OnMovePreviousBtnClick()
    {
        if (_scrollBar.value >= 0.999 && _scrollBar.value <= 1)
        {
            _scrollBar.value = 0.5f;
        }
        else
        {
            _scrollBar.value = 0;
        }
    }

    /// <summary>
    /// Tier handler for the cheapest room; the other four handlers repeat this body with their own
    /// cost and room name. The click sound plays even while a request is pending. GangWars with
    /// PlayerVsPlayer joins a room and GangWars with Clan_Tag starts a clan. Battle4Way with
    /// PlayerVsPlayer, or Clan_Tag with any other mode, also joins a room. Other combinations start
    /// no request.
    /// </summary>
    void OnNoviceBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (!isButtonClicked)
        {
            isButtonClicked = true;
            GameManager.Main.diamonds = (int)Diamonds.novice;
            GameType myGameType = GameManager.Main.gameType;
            GameMode myGameMode = GameManager.Main.gameMode;
            Debug.Log("gametype +++> " + myGameType + "gamemode ===>> " + myGameMode);
            GameManager.Main.roomType = "Novice";
            if (myGameMode == GameMode.GangWars && myGameType == GameType.PlayerVsPlayer)
            {
                m_JoinRoom();
            }
            else if (myGameMode == GameMode.GangWars && myGameType == GameType.Clan_Tag)
            {
                m_StartClan();
            }
            else if ((myGameMode == GameMode.Battle4Way && myGameType == GameType.PlayerVsPlayer) || myGameType == GameType.Clan_Tag)
            {
                m_JoinRoom();
            }
        }
    }

    /// <summary>
    /// Same dispatch as OnNoviceBtnClick, with a cost of 50 diamonds and room name SemiPro.
    /// </summary>
    void OnSemiProBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (!isButtonClicked)
        {
            isButtonClicked = true;
            GameManager.Main.diamonds = (int)Diamonds.semiPro;
            GameType myGameType = GameManager.Main.gameType;
            GameMode myGameMode = GameManager.Main.gameMode;
            GameManager.Main.roomType = "SemiPro";
            if (myGameMode == GameMode.GangWars && myGameType == GameType.PlayerVsPlayer)
            {
                m_JoinRoom();
            }
            else if (myGameMode == GameMode.GangWars && myGameType == GameType.Clan_Tag)
            {
                m_StartClan();
            }
            else if ((myGameMode == GameMode.Battle4Way && myGameType == GameType.PlayerVsPlayer) || myGameType == GameType.Clan_Tag)
            {
                m_JoinRoom();
            }
        }
    }

    /// <summary>
    /// Same dispatch, with a cost of 100 diamonds and room name Professional.
    /// </summary>
    void OnProfessionalBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (!isButtonClicked)
        {
            isButtonClicked = true;
            GameManager.Main.diamonds = (int)Diamonds.professional;
            GameType myGameType = GameManager.Main.gameType;
            GameMode myGameMode = GameManager.Main.gameMode;
            GameManager.Main.roomType = "Professional";
            if (myGameMode == GameMode.GangWars && myGameType == GameType.PlayerVsPlayer)
            {
                m_JoinRoom();
            }
            else if (myGameMode == GameMode.GangWars && myGameType == GameType.Clan_Tag)
            {
                m_StartClan();
            }
            else if ((myGameMode == GameMode.Battle4Way && myGameType == GameType.PlayerVsPlayer) || myGameType == GameType.Clan_Tag)
            {
                m_JoinRoom();
            }
        }
    }

    /// <summary>
    /// Same dispatch, with a cost of 500 diamonds and room name WorldClass.
    /// </summary>
    void OnWorldClassBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (!isButtonClicked)
        {
            isButtonClicked = true;
            GameManager.Main.diamonds = (int)Diamonds.worldClass;
            GameType myGameType = GameManager.Main.gameType;
            GameMode myGameMode = GameManager.Main.gameMode;
            GameManager.Main.roomType = "WorldClass";
            if (myGameMode == GameMode.GangWars && myGameType == GameType.PlayerVsPlayer)
            {
                m_JoinRoom();
            }
            else if (myGameMode == GameMode.GangWars && myGameType == GameType.Clan_Tag)
            {
                m_StartClan();
            }
            else if ((myGameMode == GameMode.Battle4Way && myGameType == GameType.PlayerVsPlayer) || myGameType == GameType.Clan_Tag)
            {
                m_JoinRoom();
            }
        }
    }

    /// <summary>
    /// Same dispatch, with a cost of 1000 diamonds and room name Legendary.
    /// </summary>
    void OnLegendaryBtnClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (!isButtonClicked)
        {
            isButtonClicked = true;
            GameManager.Main.diamonds = (int)Diamonds.legendary;
            GameType myGameType = GameManager.Main.gameType;
            GameMode myGameMode = GameManager.Main.gameMode;
            GameManager.Main.roomType = "Legendary";
            if (myGameMode == GameMode.GangWars && myGameType == GameType.PlayerVsPlayer)
            {
                m_JoinRoom();
            }
            else if (myGameMode == GameMode.GangWars && myGameType == GameType.Clan_Tag)
            {
                m_StartClan();
            }
            else if ((myGameMode == GameMode.Battle4Way && myGameType == GameType.PlayerVsPlayer) || myGameType == GameType.Clan_Tag)
            {
                m_JoinRoom();
            }
        }
    }

    /// <summary>
    /// Plays the click sound and restores the banner before closing the screen.
    /// </summary>
    void OnBtnBackCLick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        AdManager.Instance.ShowBanner();
        ScreenFactory.Instance.Deactivate<RoomScreen>();
    }

    /// <summary>
    /// Join path: it reads the saved credentials, records the game details in RoomManager, then
    /// chains three server calls. A null detail response is treated as the account being logged in
    /// elsewhere and sends the player to the login screen. If the balance is below
    /// GameManager.Main.diamonds, a warning appears and the flag clears. Otherwise JoinRoom is sent
    /// with mode, type, cost and 0, its ids go to RoomManager.OnJoinRoom, and RoomGetDetails
    /// follows.
    /// </summary>
    void m_JoinRoom()
    {
        int userId = PlayerPrefs.GetInt("userId");
        string accessToken = PlayerPrefs.GetString("accessToken");
        RoomManager.Main.GameDetails(GameManager.Main.gameType, GameManager.Main.gameMode, GameManager.Main.roomType);
        ServerCommunicator.Main.LoginGetDetails(userId, accessToken, (detailResponse) =>
        {
            if (detailResponse != null)
            {
                Debug.Log("level =>  " + detailResponse.level + "diamonds => " + detailResponse.diamond);
                if (detailResponse.diamond < GameManager.Main.diamonds)
                {
                    string message = "You don't have enough diamonds";
                    PopupFactory.Instance.Activate<WarningPopup>();
                    WarningPopup._warning.DisplayErrorMsg(message, true);
                    isButtonClicked = false;
                }
                else
                {
                    ServerCommunicator.Main.JoinRoom(userId, accessToken, _roomId, (int)GameManager.Main.gameMode, (int)GameManager.Main.gameType, GameManager.Main.diamonds, 0, (joinRoomResponse) =>
                    {
                        Debug.Log("Room Joined");
                        // + "" converts the player id to the string OnJoinRoom expects; this call
                        // sets the TeamId that later detail handlers compare against.
                        RoomManager.Main.OnJoinRoom(joinRoomResponse.room_id, joinRoomResponse.room_team_player_id + "", joinRoomResponse.team_id);
                        RoomManager.Main.SessionInitData.xp_reward = joinRoomResponse.xp_reward;
                        Debug.Log(" XP value=>  " + RoomManager.Main.SessionInitData.xp_reward);
                        ServerCommunicator.Main.RoomGetDetails(userId, accessToken, joinRoomResponse.room_id, (getRoomDetailResponse) =>
                        {
                            Debug.Log("Get Details");
                            // Indexes room_players[0], so the detail response must list at least
                            // one player.
                            Debug.Log("RoomDetails.playerId " + getRoomDetailResponse.room_players[0].player_id + "RoomDetails.coincontrol  " + getRoomDetailResponse.room_players[0].coin_control + "RoomPlayer teamId " + getRoomDetailResponse.room_players[0].team_id);
                            ScreenFactory.Instance.Deactivate<RoomScreen>();

                            // GangWars goes to the PvP waiting popup, and every other mode goes to
                            // the tag-team waiting popup.
                            if (GameManager.Main.gameMode == GameMode.GangWars)
                            {
                                PopupFactory.Instance.Activate<PvpWaitingPopup>();
                            }
                            else
                            {
                                PopupFactory.Instance.Activate<TagTeamWaitingPopup>();
                            }
                            isButtonClicked = false;

                        });
                    });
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

    /// <summary>
    /// Clan path: battle type, friendly battle type and cost are read at tap time, before any
    /// server call. It then runs the same login and balance checks as m_JoinRoom, and a loading
    /// popup covers the ClanStart request. The response stores the clan room id through OnClanStart
    /// and opens the clan chat popups, with IsMatchRequested set before ClanGetDetails is
    /// requested. Finally it closes this screen, clears the flag and hides the loading popup.
    /// </summary>
    void m_StartClan()
    {
        int userId = PlayerPrefs.GetInt("userId");
        string accessToken = PlayerPrefs.GetString("accessToken");
        int _battleType = (int)GameManager.Main.battleType;
        int _friendlyBattleType = (int)GameManager.Main.friendlyBattleType;
        int _diamond = GameManager.Main.diamonds;
        ServerCommunicator.Main.LoginGetDetails(userId, accessToken, (detailResponse) =>
        {
            if (detailResponse != null)
            {
                // The balance is compared with GameManager.Main.diamonds as it stands when the
                // response arrives, while ClanStart sends the cost captured earlier in _diamond.
                if (detailResponse.diamond < GameManager.Main.diamonds)
                {
                    string message = "You don't have enough diamonds";
                    PopupFactory.Instance.Activate<WarningPopup>();
                    WarningPopup._warning.DisplayErrorMsg(message, true);
                    isButtonClicked = false;
                }
                else
                {
                    PopupFactory.Instance.Activate<LoadingPanelPopup>();
                    RoomManager.Main.GameDetails(GameManager.Main.gameType, GameManager.Main.gameMode, GameManager.Main.roomType);
                    ServerCommunicator.Main.ClanStart(userId, accessToken, _battleType, _friendlyBattleType, _diamond, (response) =>
                    {
                        Debug.Log("Clan Room Id :  " + response.clan_room_id);
                        RoomManager.Main.OnClanStart(response.clan_room_id);
                        PopupFactory.Instance.Activate<ClanChatManagePopup>(); ;
                        ClanChatManagePopup.Instance.IsMatchRequested = true;
                        PopupFactory.Instance.Activate<ChatClanPopup>();
                        ClanChatManagePopup.Instance.ClanGetDetails(response.clan_room_id, GameManager.Main.gameMode, GameManager.Main.gameType, GameManager.Main.friendlyBattleType);
                        ScreenFactory.Instance.Deactivate<RoomScreen>();
                        isButtonClicked = false;
                        PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                    });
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
