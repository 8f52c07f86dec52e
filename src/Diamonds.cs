/// <summary>
/// Diamond amounts per tier, from novice at 10 up to legendary at 1000.
/// </summary>
public enum Diamonds
{
    novice      = 10,
    semiPro     = 50,
    professional = 100,
    worldClass   = 500,
    legendary    = 1000,
}
