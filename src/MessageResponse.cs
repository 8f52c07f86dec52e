/*
 * Fills a message response from a decoded socket payload, reading the player id, team id and
 * message index through DoesExist and logging each.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageResponse : AbstractSocketResponse
{
    public string playerId;
    public string teamId;
    public int msgIndex;

    public override void Parse(Dictionary<string, object> pResponseData)
    {
        playerId = TellazoUtility.GetInstance.DoesExist<string>(pResponseData, SocketServerConstants.PLAYER_ID);
        teamId = TellazoUtility.GetInstance.DoesExist<string>(pResponseData, SocketServerConstants.TEAM_ID);
        // The index is read as a double and truncated to int by the cast, so 3.0 becomes 3.
        msgIndex = (int)TellazoUtility.GetInstance.DoesExist<double>(pResponseData, SocketServerConstants.MESSAGE_INDEX);
        Debug.Log("Message response playerid" + playerId);
        Debug.Log("Message response teamId" + teamId);
        Debug.Log("Message response msgIndex" + msgIndex);
    }
}
