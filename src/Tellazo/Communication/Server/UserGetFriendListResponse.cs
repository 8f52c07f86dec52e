/*
 * Serializable friend list reply; each FriendList entry gives the friend id, name, level, picture
 * string, win count and a boolean invite_status.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Tellazo.Communication.Server {
    [Serializable]
    public class FriendList {
        public int friend_user_id;
        public string name;
        public int level;
        public string profile_picture;
        public int win;
        public bool invite_status;
    }

    [Serializable]
    public class UserGetFriendListResponse : AbstractServerResponse {
        public List<FriendList> friend_list;
    }
}
