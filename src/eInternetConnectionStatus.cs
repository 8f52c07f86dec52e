/*
* eInternetConnectionStatus is the information about internet connection status, is it working or not
*/

public enum eInternetConnectionStatus
{
    /// <summary>
    /// The default value, kNone, is distinct from kDisconnected.
    /// </summary>
    kNone = 0,
    kSlow,
    kConnected,
    kDisconnected,
}
