/// <summary>
/// Gangster colors numbered 1 to 4; no member has the zero default value.
/// </summary>
public enum GangsterColor
{
    Red     = 1,
    Green   = 2,
    Yellow  = 3,
    Blue    = 4,
}
