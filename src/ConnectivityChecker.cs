using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Probes the server URL every few seconds and raises ConnectionStatusChange whenever the status
/// differs from ePreviousReachabilty. InternetDisconnected is raised when a connection that was
/// up is lost. Made by the first that asks for Main, it lives across scenes, as the game's other
/// "~" singletons do.
/// </summary>
public class ConnectivityChecker : MonoBehaviour
{
    public delegate void ConnectionStatusChangeDelegate(bool isConnectionAvailable, eInternetConnectionStatus eStatus);
    public static event ConnectionStatusChangeDelegate ConnectionStatusChange;

    public delegate void InternetDisconnectedDelegates();
    public static event InternetDisconnectedDelegates InternetDisconnected;

    private const float PROBE_INTERVAL = 3f;

    private static ConnectivityChecker _main;
    public static ConnectivityChecker Main
    {
        get
        {
            if (_main == null)
            {
                _main = new GameObject("~ConnectivityChecker").AddComponent<ConnectivityChecker>();
                DontDestroyOnLoad(_main);
            }
            return _main;
        }
    }

    /// <summary>
    /// Setting it to kNone makes the next probe raise the event again.
    /// </summary>
    public eInternetConnectionStatus ePreviousReachabilty = eInternetConnectionStatus.kNone;

    private string _serverURL;
    private int _timeOutInterval;
    private bool _isInitialized;

    public void SetServerURL(string pURL)
    {
        _serverURL = pURL;
    }

    /// <summary>
    /// Seconds a probe may take; 0 means no limit.
    /// </summary>
    public void SetTimeOutInterval(int pSeconds)
    {
        _timeOutInterval = pSeconds;
    }

    /// <summary>
    /// Starts probing. Later calls (each scene makes one) only have a lost connection raised
    /// again for the new scene's listeners; "connected" is not raised again.
    /// </summary>
    public void Initialize()
    {
        if (_isInitialized)
        {
            if (ePreviousReachabilty == eInternetConnectionStatus.kDisconnected)
                ePreviousReachabilty = eInternetConnectionStatus.kNone;
            return;
        }
        _isInitialized = true;
        StartCoroutine(m_Probe());
    }

    private IEnumerator m_Probe()
    {
        while (true)
        {
            // The first answer is raised a frame later at the earliest, after the listeners of
            // the scene have subscribed in OnEnable.
            yield return null;
            if (string.IsNullOrEmpty(_serverURL))
            {
                yield return new WaitForSeconds(PROBE_INTERVAL);
                continue;
            }
            UnityWebRequest request = UnityWebRequest.Get(_serverURL);
            request.timeout = _timeOutInterval;
            yield return request.SendWebRequest();
            m_SetStatus(request.isNetworkError ? eInternetConnectionStatus.kDisconnected : eInternetConnectionStatus.kConnected);
            yield return new WaitForSeconds(PROBE_INTERVAL);
        }
    }

    private void m_SetStatus(eInternetConnectionStatus pStatus)
    {
        eInternetConnectionStatus previous = ePreviousReachabilty;
        if (pStatus == previous)
            return;
        ePreviousReachabilty = pStatus;
        if (null != ConnectionStatusChange)
            ConnectionStatusChange(pStatus != eInternetConnectionStatus.kDisconnected, pStatus);
        if (pStatus == eInternetConnectionStatus.kDisconnected && previous == eInternetConnectionStatus.kConnected && null != InternetDisconnected)
            InternetDisconnected();
    }
}
