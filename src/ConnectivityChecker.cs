using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Probes the server URL every few seconds and raises ConnectionStatusChange whenever the status
/// differs from ePreviousReachabilty. InternetDisconnected is raised when a connection that was
/// up is lost. Lives in the scene that first asks for Main.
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
    /// Starts probing; later calls do nothing.
    /// </summary>
    public void Initialize()
    {
        if (_isInitialized)
            return;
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
