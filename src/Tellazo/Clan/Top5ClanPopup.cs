/*
 * Popup that lists up to five top clans. Each Activate asks the server for the clan top list using
 * the stored user id and access token. The callback instantiates one row prefab per clan under
 * ParentPanel, or shows a placeholder message when the list is null or empty. Rows are built only
 * on the first non-empty response, tracked by shownOnce, so later activations keep the existing
 * rows instead of adding duplicates.
 */
using System.Collections.Generic;
using UnityEngine;
using VelvoMex;
using Tellazo.Communication;
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using UnityEngine.UI;

namespace Tellazo.Clan
{
    public class Top5ClanPopup : PopupBase
    {
        [SerializeField]
        GameObject ClanListPrefab;
        [SerializeField]
        GameObject ParentPanel;
        [SerializeField]
        private Text displayText;
        /// <summary>
        /// Set to true once rows exist and never cleared in this class.
        /// </summary>
        bool shownOnce = false;

        List<GameObject> TopClanGOList = new List<GameObject>();

        public override void Activate()
        {
            base.Activate();
            m_Top5Clan();
        }

        public override void Deactivate()
        {
            base.Deactivate();

        }

        public override void OnBackKeyPressed()
        {
            // Closes the clan page as well, then the top popup, so the back key leaves both.
            PopupFactory.Instance.Deactivate<ClanPagePopup>();
            PopupFactory.Instance.DeactivateTopPopup();
        }

        void m_Top5Clan()
        {
            int userId = PlayerPrefs.GetInt("userId");
            string accessToken = PlayerPrefs.GetString("accessToken");
            ServerCommunicator.Main.ClanTopList(userId, accessToken, delegate (ClanTopListResponse _response)
            {
                if (_response != null && _response.clan_list.Count != 0)
                {
                    int count = _response.clan_list.Count;
                    // Caps the rows at five: 8 clans give 5 rows, and 3 clans give 3.
                    if (_response.clan_list.Count > 5)
                    {
                        count = 5;
                    }
                    if(!shownOnce)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            displayText.text = string.Empty;
                            GameObject clanRow = Instantiate(ClanListPrefab);
                            // Passing false for worldPositionStays keeps the prefab's local layout
                            // values under the panel.
                            clanRow.transform.SetParent(ParentPanel.transform, false);
                            clanRow.transform.localScale = new Vector3(1f, 1f, 1f);
                            clanRow.GetComponent<ClanListPrefabHandler>().ClanTopList(_response.clan_list[i].title, _response.clan_list[i].member_count, _response.clan_list[i].clan_id);
                            TopClanGOList.Add(clanRow);
                            shownOnce = true;
                        }
                    }                    
                }
                else
                {
                    displayText.text = "No clans created yet!!\n be the first one to create one so that your clan appears here!!";
                }
            });
        }
    }
}
