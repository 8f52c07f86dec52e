/*
 * Team data for session setup: a team id, plus for each teammate a player id, a name and the names
 * of the gangsters that player controls.
 */
using System.Collections.Generic;

namespace Tellazo.Session
{
    public class TeamInitInfo : InitModelBase
    {
        public string TeamId { get; set; }
        public List<TeamPlayerInfo> Teammates { get; set; }
    }

    public class TeamPlayerInfo
    {
        public string playerId;
        public string playerName;
        public List<string> controllebleGangsterNames;
    }
}
