/*
 * Form for creating a clan. A create click disables the button, then checks in order for an empty
 * name and a player level below 5. It then fetches the clan top list, rejects a name equal to any
 * listed title, and only after that sends ClanCreate. Each failure path that stops the flow
 * re-enables the button, and Deactivate re-enables it as well. Success makes the player clan admin
 * with the new clan id, and OnDisable empties both fields whenever the object is disabled.
 */
using Tellazo.Communication.Server;
using Tellazo.PlayerProfile;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;


namespace Tellazo.Clan
{
    public class CreateClanPopup : PopupBase
    {
        [SerializeField]
        Button createButton;

        [SerializeField]
        InputField _clanName;

        [SerializeField]
        InputField _clanDescrptn;

        /// <summary>
        /// Reset before each scan of the returned list; it becomes true at the first title that
        /// matches the typed name.
        /// </summary>
        bool isNameExists;

        private void Awake()
        {
            createButton.onClick.AddListener(() =>
            {
                OnCreateBtnClick();
            });
        }

        void OnDestroy()
        {
            createButton.onClick.RemoveAllListeners();
        }

        public override void Activate()
        {
            base.Activate();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            createButton.interactable = true;
        }

        /// <summary>
        /// The back key closes the clan hub as well as the topmost popup.
        /// </summary>
        public override void OnBackKeyPressed()
        {
            PopupFactory.Instance.Deactivate<ClanPagePopup>();
            PopupFactory.Instance.DeactivateTopPopup();
        }

        void OnDisable()
        {
            _clanName.text = null;
            _clanDescrptn.text = null;
        }
        void OnCreateBtnClick()
        {
            // Disabled at once so further clicks can't start a second create while the checks and
            // requests are under way.
            createButton.interactable = false;
            FindObjectOfType<AudioManager>().PlaySound("PopupButton");
            // The texts are read here, so the callbacks compare and send the values as they were
            // at the click, even if the fields change meanwhile.
            string _clnName = _clanName.text;
            string _clnDescription = _clanDescrptn.text;
            int userId = PlayerPrefs.GetInt("userId");
            string accToken = PlayerPrefs.GetString("accessToken");
            // Only the name is checked; an empty description passes on to the level check.
            if (_clanName.text == string.Empty)
            {
                string errorMsg = "Fields cannot be empty!!";
                PopupFactory.Instance.Activate<WarningPopup>();
                WarningPopup._warning.DisplayErrorMsg(errorMsg, true);
                createButton.interactable = true;
            }
            else
            {
                // Example: a level 4 player is refused here, while a level 5 player goes on to the
                // name check.
                if(Tellazo.PlayerProfile.ActivePlayerProfile.Main.PlayerLevel < 5)
                {
                    string errorMsg = "Clan creation failed!! As you are below level 5";
                    PopupFactory.Instance.Activate<WarningPopup>();
                    WarningPopup._warning.DisplayErrorMsg(errorMsg, true);
                    createButton.interactable = true;
                }
                else
                {
                    // The loading panel stays up until one of the callback paths below deactivates
                    // it.
                    PopupFactory.Instance.Activate<LoadingPanelPopup>();
                    // Duplicates are found only among the titles in this top list, by exact
                    // ordinal string equality, so "Wolves" and "wolves" count as different names.
                    ServerCommunicator.Main.ClanTopList(userId, accToken, (ClanTopListResponse _response) =>
                    {
                        // A null list response removes the loading panel and re-enables the button
                        // without showing any warning.
                        if (_response == null)
                        {
                            PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                            createButton.interactable = true;
                            return;
                        }
                        isNameExists = false;
                        for (int i = 0; i < _response.clan_list.Count; i++)
                        {
                            if (_response.clan_list[i].title == _clnName)
                            {
                                PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                                PopupFactory.Instance.Activate<WarningPopup>();
                                WarningPopup._warning.DisplayErrorMsg("Clan Creation failed!! Clan name already exists", true);
                                createButton.interactable = true;
                                isNameExists = true;
                                // Stops the scan at the first match, so only one warning opens.
                                break;
                            }
                            else
                            {
                                isNameExists = false;
                            }
                        }

                        if (!isNameExists)
                        {
                            ServerCommunicator.Main.ClanCreate(userId, accToken, _clnName, _clnDescription, (ClanCreateResponse response) =>
                            {
                                if (response != null)
                                {
                                    PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                                    ActivePlayerProfile.Main.IsClanAdmin = true;
                                    ActivePlayerProfile.Main.ClanId = response.clan_id;
                                    // The notice opens the chat and closes the hub after two seconds.
                                    PopupFactory.Instance.Activate<ClanCreatedPopup>();
                                }
                                else
                                {
                                    // A failed create shows no warning; it only removes the
                                    // loading panel and re-enables the button.
                                    PopupFactory.Instance.Deactivate<LoadingPanelPopup>();
                                    createButton.interactable = true;
                                }
                            });


                        }
                    });


                }

            }

        }
    }
}
