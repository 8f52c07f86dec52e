/// <summary>
/// Holds the string constants a Socket.IO client uses: event names such as connect, disconnect,
/// reconnect, turn, join and winner, the payload keys sent with them, and the server address
/// constant. All members are const strings, so their values are fixed at compile time. Several
/// names differ from their values: GANGSTER_KILLED is coinsKilled and LAST_MOVED_GANGSTER_ID is
/// movedCoinId, so check the value, not the name, against what the server sends. MESSAGE and
/// CHAT_MSG share the value message, so either one reads or writes the same key.
/// </summary>
public static class SocketServerConstants
{
    //response after connecting    
    public const string CONNECT = "connect";

    public const string DISCONNECT = "disconnect";

    public const string RECONNECTING = "reconnecting";

    public const string RECONNECTION_FAILED = "reconnect_failed";

    public const string RECONNECT = "reconnect";
    
    //server IP
    public const string SOCKET_URI = "https://api.gameserver.example:3007/socket.io/";

    public const string TURN = "turn";

    //Player decision to kill on select, declare winner
    public const string PLAYER_DECISION = "player_decision";

    //join the room to start matchmaking process to find room
    public const string JOIN_ROOM = "joinroom";

    public const string JOIN = "join";

    public const string TUTORIAL_OVER = "tutorial_over";

    public const string DECISION = "decision";

    public const string WINNER = "winner";

    public const string DICE_VALUE = "diceValue";

    public const string ROOM_ID = "roomId";

    public const string LAST_PLAYER_TURN = "lastTurn";

    public const string POSITION = "position";

    public const string POSITION_DATA = "position_data";

    public const string PLAYER_LIST = "playerList";

    public const string PLAYER_ID = "playerId";

    public const string PLAYER_TYPE = "playerType";

    public const string GANGSTER_ID = "gangsterId";

    public const string GANGSTER_KILLED = "coinsKilled";

    public const string GANGSTER_POSITION = "gangsterPosition";

    public const string LAST_MOVED_GANGSTER_ID = "movedCoinId";

    public const string SAFEZONE_OCCUPIED_LIST = "occupiedSafeZoneList";

    public const string RANK_LIST = "rankList";

    public const string POINT = "point";

    //chat
    public const string MESSAGE = "message";

    public const string MESSAGE_BOARDCAST = "messageBroadcast";

    public const string MESSAGE_INDEX = "messageIndex";

    public const string TEAM_ID = "teamId";

    public const string REWARDLIST = "rewardList";

    public const string POINTS_LIST = "pointList";

    public const string XP = "xp";

    public const string DIAMOND = "diamond";

    public const string HOME_POINTS = "homePoint";

    public const string KIll_POINTS = "killingPoint";


    public const string RANK = "rank";

    //chatroom constants


    public const string CHAT_MESSAGE = "chat_message";

    public const string NEW_MESSAGE = "new_message";

    public const string JOIN_CHAT_ROOM = "joinChatRoom";

    public const string MESSAGE_TYPE = "type";

    public const string CLAN_ID = "clanId";

    public const string USER_ID = "userId";

    public const string USER_NAME = "userName";

    public const string CHAT_MSG = "message";

    public const string MESSAGE_ID = "messageId";

    public const string SENT_ON = "sentOn";

    public const string DATA = "data";
    
    public const string ROOM_TYPE = "room_type";

    public const string CLAN_ROOM_ID = "clan_room_id";

    public const string CLAN_MATCH_TYPE = "clan_match_type";

    public const string FRIENDLY_BATTLE_TYPE = "friendly_battle_type";

    public const string PLAYER_COUNT = "player_count";

    public const string TUTORIAL_MODE = "tutorial_mode";
}
