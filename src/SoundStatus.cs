/// <summary>
/// Sound setting, with SoundOn as the zero default and SoundOff as 1.
/// </summary>
public enum SoundStatus
{
    SoundOn = 0,
    SoundOff = 1
}
