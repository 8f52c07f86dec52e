/// <summary>
/// Opponent kind for a match: None, versus AI, versus player, or Clan_Tag.
/// </summary>
public enum GameType
{
    None = 0,
    PlayerVsAI,
    PlayerVsPlayer,
    Clan_Tag
}
