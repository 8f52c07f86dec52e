/*
 * Holds the REST API strings: the base URL, the app version, the methodName values that name each
 * server call, and the parameter keys sent with them. All are const strings, fixed at compile
 * time. Several keys share a value, so two constants can address the same field. In that case the
 * value is what matters, not the constant's name.
 */
namespace Tellazo.Constant.RESTAPI
{
    public static class ServerConstants
    {
        //restAPI
        public const string RESTAPI_APPLICATIONKEY = "applicationKey";

        /// <summary>
        /// Ends in a question mark, so query parameters can follow directly without another
        /// separator.
        /// </summary>
        public const string RESTAPI_BASEURL = "https://api.gameserver.example/TELLAZO/API/V1/PHP/rest.php?";
        public const string METHODNAME = "methodName";
        public const string APP_VERSION_VALUE = "v0.0.2";



        //methodName
        //config
        public const string M_GET_CONFIG = "config.get";

        //user
        public const string M_USER_LOGIN = "user.login";
        /// <summary>
        /// Calls on the user record share the user. prefix in their method names.
        /// </summary>
        public const string M_USER_UPDATE = "user.update";
        public const string M_USER_GETDETAIL = "user.getDetail";
        public const string M_USER_ADDFRIEND = "user.addFriend";
        public const string M_USER_GETFRIEND = "user.getFriendList";
        public const string M_USER_REMOVEFRIEND = "user.removeFriend";
        public const string M_USER_ADDIAPACHIEVEMENT = "user.addIapAchievement";
        public const string M_USER_RESETBADGE = "user.resetBadge";
        public const string M_USER_SHARE = "user.share";

        //room
        public const string M_JOIN_ROOM = "room.join";
        /// <summary>
        /// Room calls share the room. prefix.
        /// </summary>
        public const string M_ROOM_GETDETAILS = "room.getDetail";
        public const string M_ROOM_INVITE = "room.invite";
        public const string M_ROOM_RESPOND = "room.respond";
        public const string M_ROOM_GETLATESTROOM = "room.getLatestRoom";
        public const string M_ROOM_LEAVE = "room.leave";

        //notification
        public const string M_GET_NOTIFICATION = "notification.get";

        //clan
        public const string M_CLANSTART = "clan.start";
        /// <summary>
        /// Clan calls share the clan. prefix, and the chat history call later in this class uses it
        /// too.
        /// </summary>
        public const string M_CLANACCEPTREQUEST = "clan.acceptRequest";
        public const string M_CLAN_REQUESTGET_DETAIL = "clan.requestGetDetail";
        public const string M_CLAN_TOPLIST = "clan.topList";
        public const string M_CLANJOIN = "clan.join";
        public const string M_CLAN_GETDETAIL = "clan.getDetail";
        public const string M_CLAN_SEARCH = "clan.search";
        public const string M_CLAN_CREATE = "clan.create";
        public const string M_CLAN_LEAVE = "clan.leave";
        public const string M_CLAN_KICK = "clan.kick";
        public const string M_CLAN_INVITE = "clan.invite";
        public const string M_CLAN_ROOM_CANCEL = "clan.cancelRoom";

        //chatRoom
        public const string M_GET_CHAT_HISTORY = "clan.getChatHistory";

        //ad
        public const string M_AD_VIEW = "ad.view";
        public const string M_AD_CANSHOW = "ad.canShow";

        //iap
        public const string M_INAPP_PURCHASE = "iap.purchase";



        //parameter
        public const string USER_ID = "user_id";

        public const string ACCESS_TOKEN = "access_token";
        public const string ANDROID_TOKEN = "android_token";
        public const string IOS_TOKEN = "ios_token";
        public const string OTHER_USER_ID = "other_user_id";
        /// <summary>
        /// The value sent is name, not username.
        /// </summary>
        public const string USERNAME = "name";
        public const string INVITE_USERID = "invite_user_id";
        public const string FACEBOOK_INVITE_USERID = "invite_facebook_id";
        public const string FACEBOOK_IDS = "facebook_id_list";
        /// <summary>
        /// LOGINTYPE, WARTYPE, ACCEPT_TYPE, BATTLE_TYPE and TYPE all have the value type. A request
        /// that set more than one of them would repeat the same key.
        /// </summary>
        public const string LOGINTYPE = "type";
        public const string DEVICETOKEN = "device_token";
        public const string FACEBOOK_TOKEN = "facebook_access_token";
        public const string GOOGLE_ID = "google_id";
        public const string ROOM_ID = "room_id";
        public const string MODE = "mode";
        public const string FORCE_LOGIN = "force_login";
        public const string WARTYPE = "type";

        public const string DIAMOND = "diamond";


        public const string SFX = "sfx";
        /// <summary>
        /// Has the same value as TUTORIAL_PLAYED, so the two constants address one field.
        /// </summary>
        public const string TUTORIAL_STATUS = "tutorial_played";
        public const string MUSIC = "music";
        public const string TUTORIAL_MODE = "tutorial_mode";
        public const string LEVEL = "level";


        public const string TEAMID = "team_id";
        public const string ACCEPT_TYPE = "type";
        public const string BATTLE_TYPE = "type";
        /// <summary>
        /// The value is battle_type, not clan_type; the server sees only the value.
        /// </summary>
        public const string CLAN_TYPE = "battle_type";
        public const string CONTENT_TYPE = "content_type";
        public const string LAST_NOTIFICATION_ID = "last_notification_id";
        /// <summary>
        /// Matches the value of SocketServerConstants.CLAN_ROOM_ID, so REST and socket payloads use
        /// the same key here.
        /// </summary>
        public const string CLAN_ROOMID = "clan_room_id";
        /// <summary>
        /// REST uses clan_id while the socket constants use clanId. The two sides spell this key
        /// differently.
        /// </summary>
        public const string CLAN_ID = "clan_id";
        public const string CLAN_NAME = "clan_name";
        public const string CLAN_TITLE = "title";
        public const string CLAN_DESCRIPTION = "description";
        /// <summary>
        /// Has the same value, limit, as LIMIT in the leaderboard group.
        /// </summary>
        public const string MESSAGE_LIMIT = "limit";
        public const string TUTORIAL_PLAYED = "tutorial_played";



        public const string PRODUCT = "product";

        //dailyreward
        public const string M_GET_DAILY_REWARD = "dailyReward.get";
        public const string VIEW = "view";

        //leaderBoard
        public const string M_GET_LEADERBOARD = "leaderboard.get";
        public const string SCOPE = "scope";
        public const string TYPE = "type";
        public const string LIMIT = "limit";

        //Achievements
        public const string M_GET_ACHIEVEMENTS = "user.getAchievement";
        public const string ACHIVEMENTS_TYPE = "achievement_type";
    }
}
