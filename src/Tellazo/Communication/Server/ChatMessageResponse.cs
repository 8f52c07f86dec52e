/*
 * Socket response for one clan chat message. Parse reads the common fields from the top-level
 * dictionary through TellazoUtility.DoesExist. When a nested "data" dictionary is present, it also
 * reads the battle-request fields from it. Numeric keys are read as double and cast to int, while
 * every battle-request value is read as a string.
 */
using System.Collections.Generic;

namespace Tellazo.Communication.Server
{
    public class ChatMessageResponse : AbstractSocketResponse
    {
        public int messageType;
        public int clanId;
        public int userId;
        public string userName;
        public string message;
        public int messageId;
        public string sentOn;

        //battle request data
        public string roomType;
        /// <summary>
        /// These come from the nested "data" dictionary, whose keys are snake_case, unlike the
        /// top-level camelCase keys.
        /// </summary>
        public string clanRoomId;
        public string clanMatchType;
        public string friendlyBattileType;
        public string playerCount;
        public string diamond;

        public override void Parse(Dictionary<string, object> pResponseData)
        {
            // Each numeric key is read as double, then cast to int, which truncates toward zero:
            // 7.0 gives 7.
            messageType = (int)TellazoUtility.GetInstance.DoesExist<double>(pResponseData, "type");
            clanId = (int)TellazoUtility.GetInstance.DoesExist<double>(pResponseData, "clanId");
            userId = (int)TellazoUtility.GetInstance.DoesExist<double>(pResponseData, "userId");
            userName = TellazoUtility.GetInstance.DoesExist<string>(pResponseData, "userName");
            message = TellazoUtility.GetInstance.DoesExist<string>(pResponseData, "message");
            messageId = (int)TellazoUtility.GetInstance.DoesExist<double>(pResponseData, "messageId");
            sentOn = TellazoUtility.GetInstance.DoesExist<string>(pResponseData, "sentOn");
            Dictionary<string, object> dataKey = TellazoUtility.GetInstance.DoesExist<Dictionary<string, object>>(pResponseData, "data");

            // Without a "data" dictionary the battle-request fields are not assigned, so they keep
            // their previous values (null on a new instance).
            if (dataKey != null)
            {
                roomType = TellazoUtility.GetInstance.DoesExist<string>(dataKey, "room_type");
                clanRoomId = TellazoUtility.GetInstance.DoesExist<string>(dataKey, "clan_room_id");
                clanMatchType = TellazoUtility.GetInstance.DoesExist<string>(dataKey, "clan_match_type");
                friendlyBattileType = TellazoUtility.GetInstance.DoesExist<string>(dataKey, "friendly_battle_type");
                // The counts and the stake stay strings here, like every other value in "data".
                playerCount = TellazoUtility.GetInstance.DoesExist<string>(dataKey, "player_count");
                diamond = TellazoUtility.GetInstance.DoesExist<string>(dataKey, "diamond");
            }
        }
    }
}
