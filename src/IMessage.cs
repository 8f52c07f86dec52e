/*
 * Contract for a clan chat entry with sender, time, text and type, plus clan match fields such as
 * diamonds, match type, player count and mode, and an OnAccept action.
 */
using UnityEngine.Assertions;
using UnityEngine;

public interface IMessage
{
    int UserId { get; set; }
    string UserName { get; set; }
    string Time { get; set; }
    int MessageId { get; set; }
    string ChatMessage { get; set; }

    ClanChatMessageType MessageType { get; set; }

    void ShowMesage();

    void UpdateMessage(bool IsPlayerJoined);

    void OnAccept();

    int clanId { get; set; }

    int diamond { get; set; }

    BattleType clanMatchType { get; set; }

    int playerCount { get; set; }
    
    FriendlyBattleType fiendlyBattleType { get; set; }

    GameMode gameMode { get; set; }
}
