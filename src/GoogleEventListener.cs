using UnityEngine;

/// <summary>
/// Tells its listeners (LoginScreen) the name and id of a Google user who has signed in.
/// </summary>
public class GoogleEventListener : MonoBehaviour
{
    public delegate void LoginCallbackDelegate(string userName, string userId);
    public event LoginCallbackDelegate LoginCallback;
}
