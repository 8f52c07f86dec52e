/*
 * Keeps the login credentials. Main returns a lazily created instance on a new "~LoginManager"
 * GameObject, and OnLogin writes the user id and access token to PlayerPrefs, where the popups
 * read them for server calls.
 */
using UnityEngine;

public class LoginManager : MonoBehaviour
{

    static LoginManager _loginManager;
    public static LoginManager Main
    {
        get
        {
            if (_loginManager == null)
            {
                GameObject _gmGameObject = new GameObject("~LoginManager");
                _gmGameObject.AddComponent<LoginManager>();
                _loginManager = _gmGameObject.GetComponent<LoginManager>();
            }
            return _loginManager;
        }
    }
    public void OnLogin(int uId, string accToken)
    {
        PlayerPrefs.SetInt("userId", uId);
        PlayerPrefs.SetString("accessToken", accToken);
        Debug.Log("userId " + PlayerPrefs.GetInt("userId"));
    }



}
