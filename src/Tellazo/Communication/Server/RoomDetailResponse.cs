/*
 * Serializable room state reply. RoomDetail gives the status code, comment and time_remaining as a
 * string. Each RoomPlayer carries id, name, status, team, coin_control strings and type.
 * board_type_two_data lists, per player_id, an opponentList pairing each opponent player_id with a
 * position_index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tellazo.Communication.Server
{
    [Serializable]
    public class RoomDetailResponse : AbstractServerResponse
    {
        public RoomDetail room_detail;
        public int treasure;
        public int xp_reward;
        public List<RoomPlayer> room_players;
        public List<BoardTwoData> board_type_two_data;
    }

    [Serializable]
    public class RoomDetail
    {
        public int room_status;
        public string time_remaining;
        public string room_status_comment;
    }

    [Serializable]
    public class RoomPlayer
    {
        public int user_id;
        public string user_name;
        public int status;
        public string player_id;
        public string team_id;
        public List<string> coin_control;
        public int type;
    }

    [Serializable]
    public class BoardTwoData
    {
        public string player_id;
        public List<OpponentIndex> opponentList;
    }

    [Serializable]
    public class OpponentIndex
    {
        public string player_id;
        public int position_index;
    }
}
