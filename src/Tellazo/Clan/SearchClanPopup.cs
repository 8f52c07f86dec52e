/*
 * Search tab of the clan hub. Every change to the name field calls OnSearchBtnCLick, which sends
 * ClanSearch for non empty text. When the reply still matches the field, it replaces the spawned
 * rows with one row per clan or shows a no result message. Activate sets the scrollbar to 1 and
 * Deactivate clears the message.
 */
using Tellazo.Communication.Server;
using System.Collections.Generic;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

namespace Tellazo.Clan
{
    public class SearchClanPopup : PopupBase
    {
        [SerializeField]
        InputField _clanName;

        [SerializeField]
        Button SearchBtn;

        [SerializeField]
        Text _messageText;

        [SerializeField]
        Scrollbar _scrollBar;


        [SerializeField]
        GameObject ClanSearchListPrefab;

        [SerializeField]
        GameObject ParentPanel;

        private List<GameObject> TopClanSearchGOList = new List<GameObject>();

        /// <summary>
        /// Guards m_ClanList: once a row has spawned, later top list replies add no rows.
        /// </summary>
        bool spawnOnce;

        public override void Activate()
        {
            base.Activate();
            _scrollBar.value = 1;
        }

        public override void Deactivate()
        {
            base.Deactivate();

            _messageText.text = string.Empty;
        }

        public override void OnBackKeyPressed()
        {
            PopupFactory.Instance.Deactivate<ClanPagePopup>();
            PopupFactory.Instance.DeactivateTopPopup();
        }

        private void Awake()
        {
            // Fires on every character typed, so each keystroke sends a new request.
            _clanName.onValueChange.AddListener((string text) =>
            {
                OnSearchBtnCLick(_clanName.text);
            });
        }

        /// <summary>
        /// Clearing the field here also fires the change listener, which plays the click sound but
        /// sends no request because the text is empty.
        /// </summary>
        void OnDisable()
        {
            _clanName.text = null;
        }
        void OnDestroy()
        {
            _clanName.onValueChanged.RemoveAllListeners();
        }

        /// <summary>
        /// Fills the panel from the top list instead of a search, at most once while spawnOnce is
        /// set. Each row is placed at the previous row's world position plus one unit up, and is
        /// then parented without keeping its world position.
        /// </summary>
        void m_ClanList()
        {
            Vector3 lastPosition = new Vector3(0, 0, 0);
            Vector3 offsetVector = new Vector3(0, 1, 0);

            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            ServerCommunicator.Main.ClanTopList(userId, accessToken, (ClanTopListResponse _response) =>
            {
                if (!spawnOnce)
                {
                    for (int i = 0; i < _response.clan_list.Count; i++)
                    {
                        GameObject TopClanSearchList = Instantiate(ClanSearchListPrefab, lastPosition + offsetVector, Quaternion.identity);
                        TopClanSearchList.transform.SetParent(ParentPanel.transform, false);
                        TopClanSearchList.transform.localScale = new Vector3(1, 1, 1);
                        TopClanSearchList.GetComponent<ClanListPrefabHandler>().ClanTopList(_response.clan_list[i].title, _response.clan_list[i].member_count, _response.clan_list[i].clan_id);
                        TopClanSearchGOList.Add(TopClanSearchList);
                        spawnOnce = true;
                        lastPosition = TopClanSearchList.transform.position;
                    }
                }
            });
        }

        void OnSearchBtnCLick(string pClanName)
        {
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            // Empty text sends no request and leaves the rows of the last search in place.
            if (pClanName.Length > 0)
            {
                string clanName = pClanName;
                int userId = PlayerPrefs.GetInt("userId");
                string accessToken = PlayerPrefs.GetString("accessToken");
                // Responses can arrive out of order when typing fast: only the answer for the text
                // now in the field replaces the rows.
                ServerCommunicator.Main.ClanSearch(userId, accessToken, clanName, (ClanSearchListSearchResponse _response) =>
                {
                    if (clanName != _clanName.text)
                        return;
                    // Old rows are destroyed even when the reply is null, so a failed search
                    // empties the list before the message appears.
                    foreach (GameObject clanSearchGO in TopClanSearchGOList)
                    {
                        Destroy(clanSearchGO);
                    }
                    TopClanSearchGOList.Clear();
                    if (_response != null && _response.clan_list.Count > 0)
                    {
                        for (int i = 0; i < _response.clan_list.Count; i++)
                        {
                            // Clears the message when at least one result exists.
                            _messageText.text = string.Empty;
                            // Rows are driven by ClanListPrefabHandler, so a clan at 100 members
                            // shows without a join button.
                            GameObject TopClanSearchList = Instantiate(ClanSearchListPrefab);
                            TopClanSearchList.transform.SetParent(ParentPanel.transform, false);
                            TopClanSearchList.transform.localScale = new Vector3(1, 1, 1);
                            TopClanSearchList.GetComponent<ClanListPrefabHandler>().ClanTopList(_response.clan_list[i].title, _response.clan_list[i].member_count, _response.clan_list[i].clan_id);
                            TopClanSearchGOList.Add(TopClanSearchList);
                        }
                    }
                    else
                    {
                        // A failed search or an empty list shows the no result message.
                        _messageText.text = "No result found!!";
                    }
                });
            }

        }
    }
}
