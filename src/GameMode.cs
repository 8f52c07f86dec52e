/// <summary>
/// Game mode selection: None at 0, GangWars, or Battle4Way.
/// </summary>
public enum GameMode
{
    None = 0,
    GangWars,
    Battle4Way
}
