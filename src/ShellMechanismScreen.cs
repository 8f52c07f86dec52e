/*
 * Screen type with no behaviour beyond ScreenBase; only its constructor is defined.
 */
using VelvoMex;

public class ShellMechanismScreen : ScreenBase
{
    public ShellMechanismScreen()
    {

    }
}
