/// <summary>
/// Login methods numbered from 1: Facebook, Google, Guest; zero is not a member.
/// </summary>
public enum LoginType
{
    FacebookLogin = 1,
    GoogleLogin = 2,
    GuestLogin = 3,
}
