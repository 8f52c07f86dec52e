/*
 * Leaderboard popup with two toggle pairs, friends/global and daily/overall. The pair of toggles
 * that is on picks one of four tab popups. Each tab calls back into LoadLeaderBoard with its
 * category numbers: main 1 or 2, sub 1 or 2. LoadLeaderBoard fetches rows from the server or
 * redraws a given list, using a pool of row objects that only grows. Activate resets the toggles
 * to friends and daily and hooks a background click that closes the popup. Deactivate closes every
 * tab, unhooks that click and empties the cached lists. The tabs reach this class through
 * _instance, so Awake must have run before any tab activates.
 */
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using Tellazo.Communication.Server;
using VelvoMex;
using Tellazo.UI;
using Tellazo.Clan;
using Tellazo;
using waqashaxhmi.AndroidNativePlugin;
using UnityEngine.EventSystems;
public class LeaderBoardPopup : PopupBase
{

    [SerializeField]
    private Button btnBack;

    [SerializeField]
    private EventTrigger bgClickTrigger;

    [SerializeField]
    private Toggle friends;

    [SerializeField]
    private Toggle global;

    [SerializeField]
    private Toggle daily;

    [SerializeField]
    private Toggle overall;

    /// <summary>
    /// Instantiated under position only when the data has more rows than the pool.
    /// </summary>
    [SerializeField]
    private GameObject leaderBoardItemPrefab;

    [SerializeField]
    private Transform position;

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private Text NoDataText;

    AudioManager _audioManager;

    bool _prevFriendsToggleStatus;
    bool _prevWorldWideToggleStatus;
    bool _prevDailyToggleStatus;
    bool _prevOverallToggleStatus;

    [SerializeField]
    private GameObject BlurImage;

    /// <summary>
    /// Set in Awake; the tab popups call LoadLeaderBoard and OnBackKeyPressed through it.
    /// </summary>
    public static LeaderBoardPopup _instance;

    /// <summary>
    /// Kept so Deactivate removes the very entry that Activate added.
    /// </summary>
    EventTrigger.Entry entry;

    /// <summary>
    /// In this class only friendsDailyList is ever passed to LoadLeaderBoard, by Activate;
    /// Deactivate clears all four.
    /// </summary>
    List<LeaderBoardItems> friendsDailyList = new List<LeaderBoardItems>();
    List<LeaderBoardItems> friendsOverallList = new List<LeaderBoardItems>();
    List<LeaderBoardItems> worldWideDailyList = new List<LeaderBoardItems>();
    List<LeaderBoardItems> worldWideOverallList = new List<LeaderBoardItems>();

    /// <summary>
    /// The row pool is never destroyed or shrunk; rows past the current data are hidden instead.
    /// </summary>
    List<GameObject> leaderboardItemGO = new List<GameObject>();

    void Awake()
    {
        // Listeners are added once per object here and removed in OnDestroy.
        _instance = this;
        btnBack.onClick.AddListener(delegate
        {
            OnBtnBackClick();
        });

        friends.onValueChanged.AddListener(delegate (bool value)
        {
            OnFriendsToggle(value);
        });
        global.onValueChanged.AddListener(delegate (bool value)
        {
            OnWorldWideToggle(value);
        });

        daily.onValueChanged.AddListener(delegate (bool value)
        {
            OnDailyToggle(value);
        });

        overall.onValueChanged.AddListener(delegate (bool value)
        {
            OnOverAllToggle(value);
        });

    }

    /// <summary>
    /// The background click entry is not touched here; Deactivate removes it.
    /// </summary>
    void OnDestroy()
    {
        btnBack.onClick.RemoveAllListeners();
        overall.onValueChanged.RemoveAllListeners();
        daily.onValueChanged.RemoveAllListeners();
        global.onValueChanged.RemoveAllListeners();
        friends.onValueChanged.RemoveAllListeners();
    }
    public override void Activate()
    {
        base.Activate();
        // A new entry is made on each open and removed in Deactivate, so repeated opens do not
        // stack click handlers.
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener(delegate (BaseEventData data)
        {
            m_Trigger_OnPointerClick((PointerEventData)data);
        });
        bgClickTrigger.triggers.Add(entry);

        // An empty pool means nothing has been drawn yet, so this first open loads friends daily
        // into the cached list.
        if (leaderboardItemGO.Count == 0)
        {
            LoadLeaderBoard(1, 1, friendsDailyList);
        }

        // Friends and daily left on fire no event below, so their tab is opened here.
        if (friends.isOn && daily.isOn)
        {
            PopupFactory.Instance.Activate<FriendsDailyPopup>();
        }

        // Each change of state fires its toggle handler. For example, reopening after global and
        // overall were left on first opens FriendsOverall when friends turns on. Turning daily on
        // then switches to FriendsDaily. Turning global and overall off only plays the sound and
        // resets the scroll.
        friends.isOn = true;
        daily.isOn = true;
        global.isOn = false;
        overall.isOn = false;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        // All four tabs are closed, whichever one is showing.
        PopupFactory.Instance.Deactivate<FriendsDailyPopup>();
        PopupFactory.Instance.Deactivate<FriendsOverallPopup>();
        PopupFactory.Instance.Deactivate<GlobalDailyPopup>();
        PopupFactory.Instance.Deactivate<GlobalOverallPopup>();
        bgClickTrigger.triggers.Remove(entry);
        // The lists are emptied but the pool is kept. On the next open Activate therefore skips
        // its own load, and the rows come from the tab that opens.
        if (friendsDailyList != null)
        {
            friendsDailyList.Clear();
        }
        if (friendsOverallList != null)
        {
            friendsOverallList.Clear();
        }
        if (worldWideDailyList != null)
        {
            worldWideDailyList.Clear();
        }
        if (worldWideOverallList != null)
        {
            worldWideOverallList.Clear();
        }
    }

    /// <summary>
    /// After the base handling, shows an interstitial and closes whichever popup is on top.
    /// </summary>
    public override void OnBackKeyPressed()
    {
        base.OnBackKeyPressed();
        AdManager.Instance.ShowInterstitial();
        PopupFactory.Instance.DeactivateTopPopup();
    }

    void OnBtnBackClick()
    {
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        PopupFactory.Instance.Deactivate<LeaderBoardPopup>();
        AdManager.Instance.ShowInterstitial();
    }

    /// <summary>
    /// Any click on the background closes the popup.
    /// </summary>
    void m_Trigger_OnPointerClick(PointerEventData ptrEventData)
    {
        Debug.Log("Ptr click");
        PopupFactory.Instance.Deactivate<LeaderBoardPopup>();
    }

    /// <summary>
    /// All four toggle handlers follow one rule. When a toggle turns on, it is paired with
    /// whichever toggle of the other pair is on; that one tab activates and the other three close.
    /// When a toggle turns off, or no toggle of the other pair is on, no tab changes.
    /// </summary>
    void OnFriendsToggle(bool isOn)
    {
        // The scroll is reset on every change, whether the toggle turns on or off.
        scrollbar.value = 1;
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (isOn && daily.isOn)
        {
            PopupFactory.Instance.Activate<FriendsDailyPopup>();
            PopupFactory.Instance.Deactivate<FriendsOverallPopup>();
            PopupFactory.Instance.Deactivate<GlobalDailyPopup>();
            PopupFactory.Instance.Deactivate<GlobalOverallPopup>();
        }
        else if (isOn && overall.isOn)
        {
            PopupFactory.Instance.Deactivate<FriendsDailyPopup>();
            PopupFactory.Instance.Activate<FriendsOverallPopup>();
            PopupFactory.Instance.Deactivate<GlobalDailyPopup>();
            PopupFactory.Instance.Deactivate<GlobalOverallPopup>();
        }

    }
    
    void OnWorldWideToggle(bool isOn)
    {
        scrollbar.value = 1;
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (isOn && daily.isOn)
        {
            PopupFactory.Instance.Deactivate<FriendsDailyPopup>();
            PopupFactory.Instance.Deactivate<FriendsOverallPopup>();
            PopupFactory.Instance.Activate<GlobalDailyPopup>();
            PopupFactory.Instance.Deactivate<GlobalOverallPopup>();
        }
        else if (isOn && overall.isOn)
        {
            PopupFactory.Instance.Deactivate<FriendsDailyPopup>();
            PopupFactory.Instance.Deactivate<FriendsOverallPopup>();
            PopupFactory.Instance.Deactivate<GlobalDailyPopup>();
            PopupFactory.Instance.Activate<GlobalOverallPopup>();
        }
    }

    void OnDailyToggle(bool isOn)
    {
        scrollbar.value = 1;
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (isOn && friends.isOn)
        {
            PopupFactory.Instance.Activate<FriendsDailyPopup>();
            PopupFactory.Instance.Deactivate<FriendsOverallPopup>();
            PopupFactory.Instance.Deactivate<GlobalDailyPopup>();
            PopupFactory.Instance.Deactivate<GlobalOverallPopup>();
        }
        else if (isOn && global.isOn)
        {
            PopupFactory.Instance.Deactivate<FriendsDailyPopup>();
            PopupFactory.Instance.Deactivate<FriendsOverallPopup>();
            PopupFactory.Instance.Activate<GlobalDailyPopup>();
            PopupFactory.Instance.Deactivate<GlobalOverallPopup>();
        }
    }

    void OnOverAllToggle(bool isOn)
    {
        scrollbar.value = 1;
        FindObjectOfType<AudioManager>().PlaySound("PopupButton");
        if (isOn && friends.isOn)
        {
            PopupFactory.Instance.Deactivate<FriendsDailyPopup>();
            PopupFactory.Instance.Activate<FriendsOverallPopup>();
            PopupFactory.Instance.Deactivate<GlobalDailyPopup>();
            PopupFactory.Instance.Deactivate<GlobalOverallPopup>();
        }
        else if (isOn && global.isOn)
        {
            PopupFactory.Instance.Deactivate<FriendsDailyPopup>();
            PopupFactory.Instance.Deactivate<FriendsOverallPopup>();
            PopupFactory.Instance.Deactivate<GlobalDailyPopup>();
            PopupFactory.Instance.Activate<GlobalOverallPopup>();
        }

    }

    /// <summary>
    /// An empty pitems means fetch this category from the server and append the rows to pitems. A
    /// non-empty pitems is redrawn with no request. Either way, row i goes into pool slot i, and
    /// objects are created only when the pool is shorter than the data.
    /// </summary>
    public void LoadLeaderBoard(int pMainCategory, int pSubCategory, List<LeaderBoardItems> pitems)
    {
        int userId = PlayerPrefs.GetInt("userId");
        string accessToken = PlayerPrefs.GetString("accessToken");
        if (pitems.Count == 0)
        {
            ServerCommunicator.Main.GetLeaderBoard(userId, accessToken, pMainCategory, pSubCategory, (LeaderBoardResponse detailResponse) =>
            {
                // A late answer for a tab that is no longer chosen leaves the rows to the chosen one.
                if (friends.isOn != (pMainCategory == 1) || daily.isOn != (pSubCategory == 1))
                {
                    // For example, a global daily (2, 1) answer that arrives after friends is
                    // chosen finds friends.isOn true with main category 2, so it returns here.
                    return;
                }

                if (detailResponse != null)
                {
                    // The whole pool is hidden first, and only indexes that have data are shown
                    // again below.
                    foreach (var item in leaderboardItemGO)
                    {
                        item.SetActive(false);
                    }

                    if (detailResponse.leaderboard.Count > 0)
                    {
                        NoDataText.gameObject.SetActive(false);
                        for (int i = 0; i < detailResponse.leaderboard.Count; i++)
                        {
                            // True when slot i does not exist yet; with 3 pooled rows, i = 3
                            // creates the fourth.
                            if (leaderboardItemGO.Count - 1 < i)
                            {
                                GameObject itemGO = Instantiate(leaderBoardItemPrefab, position);
                                LeaderBoardPrefabHandler row = itemGO.GetComponent<LeaderBoardPrefabHandler>();
                                row.UpdateDetails(detailResponse.leaderboard[i].user_id, detailResponse.leaderboard[i].smart_rank, detailResponse.leaderboard[i].name,
                                   detailResponse.leaderboard[i].total_win, detailResponse.leaderboard[i].total_lose, detailResponse.leaderboard[i].win_ratio, detailResponse.leaderboard[i].profile_picture);
                                leaderboardItemGO.Add(itemGO);
                            }
                            else
                            {
                                leaderboardItemGO[i].SetActive(true);
                                LeaderBoardPrefabHandler row = leaderboardItemGO[i].GetComponent<LeaderBoardPrefabHandler>();
                                row.UpdateDetails(detailResponse.leaderboard[i].user_id, detailResponse.leaderboard[i].smart_rank, detailResponse.leaderboard[i].name,
                                detailResponse.leaderboard[i].total_win, detailResponse.leaderboard[i].total_lose, detailResponse.leaderboard[i].win_ratio, detailResponse.leaderboard[i].profile_picture);
                            }


                            // so that internal data persist
                            LeaderBoardItems item = new LeaderBoardItems();
                            item.userId = detailResponse.leaderboard[i].user_id;
                            item.rank = detailResponse.leaderboard[i].smart_rank;
                            item.playerName = detailResponse.leaderboard[i].name;
                            item.wins = detailResponse.leaderboard[i].total_win;
                            item.lose = detailResponse.leaderboard[i].total_lose;
                            item.ratios = detailResponse.leaderboard[i].win_ratio;
                            item.profilePicUrl = detailResponse.leaderboard[i].profile_picture;
                            // Once filled, the same list passed again takes the redraw path
                            // instead of asking the server.
                            pitems.Add(item);


                        }
                    }
                    else
                    {
                        // An empty leaderboard leaves every row hidden and shows the no-data text.
                        NoDataText.gameObject.SetActive(true);
                    }

                }
                else
                {
                    // A null response is treated as another login having taken the session. The
                    // player goes back to the login screen, this popup closes, and both a toast
                    // and a message popup explain why.
                    ScreenFactory.Instance.Activate<LoginScreen>();
                    PopupFactory.Instance.Deactivate<LeaderBoardPopup>();
                    AndroidNativePluginLibrary.Instance.ShowToast("Another login detected, please try to login via different account ", 0);
                    PopupFactory.Instance.Activate<ClanInvitedPopup>();
                    ClanInvitedPopup._instance.DisplayMsg("Another login detected, please try to login via different account", false);
                }

                // Hides slots past the data. With 5 pooled rows and 3 entries, slots 3 and 4 stay
                // off. An empty pitems, for example after a null response, skips this.
                if (pitems.Count < leaderboardItemGO.Count && pitems.Count > 0)
                {
                    for (int i = pitems.Count; i < leaderboardItemGO.Count; i++)
                    {
                        leaderboardItemGO[i].SetActive(false);
                    }
                }
            });
        }
        else
        {
            // Redraws from the cached list without a request; NoDataText is left as it was.
            for (int i = 0; i < pitems.Count; i++)
            {
                if (leaderboardItemGO.Count - 1 < i)
                {
                    GameObject itemGO = Instantiate(leaderBoardItemPrefab, position);
                    LeaderBoardPrefabHandler row = itemGO.GetComponent<LeaderBoardPrefabHandler>();
                    row.UpdateDetails(pitems[i].userId, pitems[i].rank, pitems[i].playerName,
                       pitems[i].wins, pitems[i].lose, pitems[i].ratios, pitems[i].profilePicUrl);
                    leaderboardItemGO.Add(itemGO);
                }
                else
                {
                    leaderboardItemGO[i].SetActive(true);
                    LeaderBoardPrefabHandler row = leaderboardItemGO[i].GetComponent<LeaderBoardPrefabHandler>();
                    row.UpdateDetails(pitems[i].userId, pitems[i].rank, pitems[i].playerName,
                    pitems[i].wins, pitems[i].lose, pitems[i].ratios, pitems[i].profilePicUrl);
                }
            }

            // Nothing was hidden first on this path, so this step is what clears leftover rows.
            // With 5 pooled rows and 3 items, slots 3 and 4 are hidden.
            if (pitems.Count < leaderboardItemGO.Count && pitems.Count > 0)
            {
                for (int i = pitems.Count; i < leaderboardItemGO.Count; i++)
                {
                    leaderboardItemGO[i].SetActive(false);
                }
            }
        }
    }
}
