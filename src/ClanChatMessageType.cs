/// <summary>
/// The server's chat message "type"; only battle requests are told apart.
/// </summary>
public enum ClanChatMessageType
{
    BattleRequest = 2
}
