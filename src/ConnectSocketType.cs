/// <summary>
/// Which socket SocketServerManager opens: the match's or the clan chat's.
/// </summary>
public enum ConnectSocketType
{
    GamePlay,
    Chat
}
