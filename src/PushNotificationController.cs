/*
 * Sets up Firebase Cloud Messaging three seconds after Start and reacts to its tokens and
 * messages. WaitForFCM checks the Firebase dependencies, tries to repair them when needed, and
 * subscribes OnTokenReceived and OnMessageReceived only once they are available. A new token is
 * stored in player prefs and sent to the server along with the level and diamonds just fetched for
 * the player. An opened message carries a notification_type that chooses between joining a game
 * room, joining a clan, accepting a clan match or opening the leaderboard. Type 6 closes the clan
 * chat popups whether or not it was opened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Messaging;
using Tellazo.Communication.Server;
using waqashaxhmi.AndroidNativePlugin;
using Tellazo.Clan;
using Tellazo.Pvp;
using Tellazo.PlayerProfile;
using Tellazo.TagTeam;

public class PushNotificationController : MonoBehaviour
{

    private bool isTokenRecieved = false;
    /// <summary>
    /// These ids persist between messages. A type 2 or 3 message that lacks the key reuses the id
    /// from an earlier message, or 0 if none came before.
    /// </summary>
    private int _clanId;
    private int _clanRoomId;
    /// <summary>
    /// Holds UnavailableOther until WaitForFCM has checked the dependencies.
    /// </summary>
    private Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    string data = System.String.Empty;
    // Start is called before the first frame update
    void Start()
    {

        Debug.Log("firebase ");

        StartCoroutine(WaitForFCM());

        Debug.Log("firebase ");
    }


    private IEnumerator WaitForFCM()
    {
        // Firebase is not touched until three seconds after Start.
        yield return new WaitForSeconds(3f);

        //Check the app dependencies
        dependencyStatus = Firebase.FirebaseApp.CheckDependencies();

        //Unable to load dependency
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            // After the repair attempt finishes, the status is checked again. Messaging is
            // subscribed only if it is now Available; otherwise an error is logged and no token or
            // message handlers are attached.
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                Debug.Log("FCM Received Registration Token:  199991------------");
                dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    Debug.Log("FCM Received Registration Token:  199992------------");
                    InitializeFirebase();
                }
                else
                {
                    Debug.Log("FCM Received Registration Token:  199993------------");
                    Debug.LogError(
                        "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            Debug.Log("FCM Received Registration Token:  199994------------");
            InitializeFirebase();
        }
    }





    void InitializeFirebase()
    {
        Debug.Log("entered Firebase initialisation");
        // Each call adds another subscription, and WaitForFCM calls this at most once per run.
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("*********Received Registration Token: " + token.Token);

        // The token is kept under FCMToken, which ExitConfirmationPopup deletes on logout.
        PlayerPrefs.SetString("FCMToken", token.Token);

        // Fetched details update the profile's level and diamonds first, and UserUpdate then sends
        // them back as strings with the FCM token in the Android slot and an empty iOS token. The
        // profile's token fields change only when that update returns non-null.
        ServerCommunicator.Main.LoginGetDetails(PlayerPrefs.GetInt("userId"),
           PlayerPrefs.GetString("accessToken"),
           (  detailResponse =>
           {
               if(detailResponse!=null)
               {
                   ActivePlayerProfile.Main.PlayerLevel = detailResponse.level;


                   ActivePlayerProfile.Main.PlayerDiamond = detailResponse.diamond;

                  
                    var androidToken = token.Token;
                   string iOSToken = System.String.Empty;


                   ServerCommunicator.Main.UserUpdate(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), ActivePlayerProfile.Main.PlayerDiamond.ToString(), ActivePlayerProfile.Main.PlayerLevel.ToString(), iOSToken, androidToken, (
                                            response =>
                                            {
                                                if (response != null)
                                                {
                                                    ActivePlayerProfile.Main.androidPlayerToken = androidToken;

                                                    ActivePlayerProfile.Main.iosPlayerToken = iOSToken;

                                                }
                                            }
                                            ));
               }
               else
               {
                   // Without fetched details, no server update is made and the token is recorded
                   // only on the local profile.
                   ActivePlayerProfile.Main.androidPlayerToken = token.Token;

                   ActivePlayerProfile.Main.iosPlayerToken = System.String.Empty;
               }
           }
           ));

    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {

        Debug.Log("Received a new message from: " + e.Message.From);

        // Only opened notifications that carry notification_type reach this block. Unknown type
        // values fall through with no effect beyond the data record.
        if (e.Message.NotificationOpened == true && e.Message.Data.ContainsKey("notification_type"))
        {
            // Keeps a running record of how many data fields each opened typed message held, and it
            // grows with every opened notification.
            data = data + " " + e.Message.Data.Count;



            // Convert.ToInt32 below throws on values that are not numbers.
            if (e.Message.Data["notification_type"] == "1")
            {

                // Known keys are copied into GameManager and other keys are ignored. A key that is
                // absent leaves whatever value GameManager already held.
                foreach (KeyValuePair<string, string> keyValue in e.Message.Data)
                {
                    switch (keyValue.Key)
                    {
                        case "diamond":
                            GameManager.Main.diamonds = System.Convert.ToInt32(keyValue.Value);
                            break;

                        case "game_type":
                            GameManager.Main.gameType = (GameType)System.Convert.ToInt32(keyValue.Value);
                            break;

                        case "room_id":
                            GameManager.Main.roomId = System.Convert.ToInt32(keyValue.Value);
                            break;

                        case "room_type":
                            GameManager.Main.gameMode = (GameMode)System.Convert.ToInt32(keyValue.Value);
                            break;

                        case "team_id":
                            GameManager.Main.teamId = keyValue.Value;
                            break;
                    }
                }


            
                // Joining uses the room and team just copied from the message. Only status 1 in
                // the reply leads into the room, and any other status shows the room-started
                // popup.
                ServerCommunicator.Main.RoomRespond(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), GameManager.Main.roomId, GameManager.Main.teamId, 1, (
                response =>
                {
                    if(response.status==1)
                    {
                        // The room name comes from the diamond amount. A message with diamond "50"
                        // gives 50 and so "SemiPro".
                        GameManager.Main.roomType = m_GetRoomName(GameManager.Main.diamonds);
                       
                        RoomManager.Main.GameDetails(GameManager.Main.gameType, GameManager.Main.gameMode, GameManager.Main.roomType);

                        RoomManager.Main.OnJoinRoom(response.roomId,response.roomTeamPlayerId.ToString(), response.team_id);

                        // GangWars rooms wait in the PvP popup, and every other mode waits in the
                        // tag team popup.
                        if (GameManager.Main.gameMode == GameMode.GangWars)
                        {
                            PopupFactory.Instance.Activate<PvpWaitingPopup>();
                        }
                        else
                        {
                            PopupFactory.Instance.Activate<TagTeamWaitingPopup>();
                        }

                    }
                    else
                    {
                        PopupFactory.Instance.Activate<RoomStartedPopup>();
                    }
                }));

            }

            else if (e.Message.Data["notification_type"] == "2")
            {

                foreach (KeyValuePair<string, string> keyValue in e.Message.Data)
                {
                    switch (keyValue.Key)
                    {
                        case "clan_id":
                            _clanId =  System.Convert.ToInt32(keyValue.Value);
                            break;
                    }
                }

                // Only a non-null reply makes the clan id the profile's clan, marks the player as
                // a non-admin member and opens the clan chat. A null reply does nothing.
                ServerCommunicator.Main.ClanJoin(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), _clanId, (_response =>
                {
                    if(_response!=null)
                    {
                        ActivePlayerProfile.Main.ClanId = _clanId;

                        ActivePlayerProfile.Main.IsClanAdmin = false;

                        PopupFactory.Instance.Activate<ClanChatManagePopup>();

                        PopupFactory.Instance.Activate<ChatClanPopup>();
                    }



                }));

            }

            else if (e.Message.Data["notification_type"] == "3")
            {
                // Type 3 reads the clan room, stake, mode, match type and friendly battle type. It
                // does not read game_type.
                foreach (var keyValue in e.Message.Data)
                {
                    switch (keyValue.Key)
                    {
                        case "clan_room_id":
                            _clanRoomId = System.Convert.ToInt32(keyValue.Value);
                            break;

                        case "diamond":
                            GameManager.Main.diamonds = System.Convert.ToInt32(keyValue.Value);
                            break;

                        case "room_type":
                            GameManager.Main.gameMode = (GameMode)System.Convert.ToInt32(keyValue.Value);
                            break;

                        case "clan_match_type":
                            GameManager.Main.battleType = (BattleType)System.Convert.ToInt32(keyValue.Value);
                            break;

                        case "friendly_battle_type":
                            GameManager.Main.friendlyBattleType = (FriendlyBattleType)System.Convert.ToInt32(keyValue.Value);
                            break;
                    }
                }

                ServerCommunicator.Main.ClanAcceptRequest(PlayerPrefs.GetInt("userId"), PlayerPrefs.GetString("accessToken"), _clanRoomId, (_response =>
                {
                    if (_response != null)
                    {
                        GameManager.Main.roomType = m_GetRoomName(GameManager.Main.diamonds);

                        // The game type is set here, not read from the message, so a clan match is
                        // always configured as Clan_Tag.
                        GameManager.Main.gameType = GameType.Clan_Tag;

                        RoomManager.Main.GameDetails(GameManager.Main.gameType, GameManager.Main.gameMode, GameManager.Main.roomType);

                        // The room manager is configured and started before the chat popups open
                        // and ClanChatManagePopup is told which room was accepted.
                        RoomManager.Main.OnClanStart(_clanRoomId);

                        Debug.Log("******@@@@@@@***request accepted****@@@@@****");

                        PopupFactory.Instance.Activate<ClanChatManagePopup>();

                        PopupFactory.Instance.Activate<ChatClanPopup>();

                        ClanChatManagePopup.Instance.DisableButtons();

                        ClanChatManagePopup.Instance.onAcceptPushNotification(_clanRoomId);

                        ClanChatManagePopup.Instance.ClanGetDetails(_clanRoomId, GameManager.Main.gameMode, GameManager.Main.gameType, GameManager.Main.friendlyBattleType);
                    }
                    else
                    {
                        // A null reply is reported as a room that has already begun.
                        PopupFactory.Instance.Activate<WarningPopup>();
                        WarningPopup._warning.DisplayErrorMsg("Oops!! the room has already begun", true);
                        
                    }

                }));

               
            }

            else if(e.Message.Data["notification_type"] == "7")
            {
                PopupFactory.Instance.Activate<LeaderBoardPopup>();
            }


         }





        // Checked outside the opened-message block, so a type 6 message closes the clan popups and
        // shows the toast even when the notification was not opened.
        if (e.Message.Data.ContainsKey("notification_type") && e.Message.Data["notification_type"] == "6")
        {
            PopupFactory.Instance.Deactivate<ClanChatManagePopup>();
            PopupFactory.Instance.Deactivate<ChatClanPopup>();

            AndroidNativePluginLibrary.Instance.ShowToast("You are kicked out of clan", 0);
        }


           

    }


    /// <summary>
    /// Maps a diamond stake to a room name: 10 gives Novice, 50 SemiPro, 100 Professional, 500
    /// WorldClass and 1000 Legendary. Any other amount, such as 25 or 0, returns an empty string.
    /// </summary>
    private string m_GetRoomName(int pDiamond)
    {

        string _roomName = string.Empty;

        if (pDiamond == 10)
        {
            _roomName = "Novice";
        }
        else if (pDiamond == 50)
        {
            _roomName = "SemiPro";
        }
        else if (pDiamond == 100)
        {
            _roomName = "Professional";
        }
        else if (pDiamond == 500)
        {
            _roomName = "WorldClass";
        }
        else if(pDiamond == 1000)
        {
            _roomName = "Legendary";
        }

        return _roomName;

    }






}
