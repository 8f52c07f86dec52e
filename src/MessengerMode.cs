/// <summary>
/// Two modes: DONT_REQUIRE_LISTENER, the zero default, and REQUIRE_LISTENER.
/// </summary>
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}
