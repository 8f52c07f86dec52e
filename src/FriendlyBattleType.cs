/// <summary>
/// Friendly battle sizes: None is 0, then 1v1, 2v2 and 4v4 as 1 to 3.
/// </summary>
public enum FriendlyBattleType
{
    None = 0,
    OneVsOne = 1,
    TwoVsTwo = 2,
    FourVsFour = 3
}
