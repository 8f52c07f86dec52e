/// <summary>
/// Male is boss prefab index 0, Female index 1 (Team.CreatePlayers).
/// </summary>
public enum BossGender
{
    Male,
    Female
}
