/*
 * Wraps the Facebook SDK for login, the player's first name and picture, the friend list and
 * logout. Awake stores the component in the static fbController, then either initialises the SDK
 * or, if it is already initialised, activates the app. FbLogin keeps the caller's callback, and
 * AuthCallBack answers it once both profile requests have returned. m_GetFbfriends rebuilds
 * fbFriendsData from the Graph friends call and reports to the callback it was given. The results
 * are left in the public fields playerName, profilePic and fbFriendsData.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using waqashaxhmi.AndroidNativePlugin;

public class FbScript : MonoBehaviour
{
    public static FbScript fbController;
    public FBFriendsData fbFriendsData;
    public string playerName;
    System.Action<bool> _loginCallBack;
    System.Action<bool> _FbFriendCallBack;
    public byte[] profilePic;
    void Awake()
    {
        fbController = this;
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallBack, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    void InitCallBack()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("failed to intialize facebook SDk");
        }
    }

    /// <summary>
    /// Called by the SDK when it hides or shows the game; a time scale of 0 pauses time-based
    /// updates while the game is hidden, and 1 resumes them.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;

        }
    }

    public void FbLogin(System.Action<bool> fbCall)
    {
        _loginCallBack = fbCall;
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, AuthCallBack);
    }

    void AuthCallBack(IResult result)
    {
        // Shared by both Graph request callbacks below, which each add one; the one that brings it
        // to 2 reports success, so the caller hears once, after both have answered, in whatever
        // order they arrive.
        int callBackCounts = 0;
        // On an SDK error the stored callback is told that the login failed.
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            _loginCallBack.Invoke(false);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                string _accessToken = AccessToken.CurrentAccessToken.TokenString;

                // The Facebook token is kept in PlayerPrefs under its own key, apart from the
                // server access token stored by LoginManager.
                PlayerPrefs.SetString("fbAccessToken", _accessToken);
                FB.API("/me?fields=first_name", HttpMethod.GET, (IGraphResult nameResult) =>
                {
                    if (nameResult.Error == null)
                    {

                        playerName = nameResult.ResultDictionary["first_name"].ToString();
                    }
                    else
                    {
                        // A failed name request is only logged; it still counts toward the two
                        // answers, so login is reported true with playerName unchanged.
                        Debug.Log(nameResult.Error);
                    }
                    callBackCounts++;
                    if (callBackCounts == 2)
                    {
                        _loginCallBack.Invoke(true);
                    }
                });

                FB.API("/me/picture?type=square&width=128&height=128", HttpMethod.GET, (IGraphResult dpResult) =>
                {
                    // A missing texture keeps the earlier picture but still counts as an answer.
                    if (dpResult.Texture != null)
                    {
                        profilePic = dpResult.Texture.EncodeToPNG();
                    }
                    callBackCounts++;
                    if (callBackCounts == 2)
                    {
                        _loginCallBack.Invoke(true);
                    }
                });
            }
            else
            {
                // No error was returned but no session exists, which is reported as a failed
                // login.
                _loginCallBack.Invoke(false);
            }
        }

    }




    public void FbFriendList(System.Action<bool> fbFriendCall)
    {
        _FbFriendCallBack = fbFriendCall;
        // The callback is both stored and passed on; m_GetFbfriends answers only the one it
        // receives.
        m_GetFbfriends(fbFriendCall);
    }

    System.Collections.IEnumerator CheckFbInit(System.Action<bool> fbFriendCall)
    {
        yield return new WaitForSeconds(2f);
        if (FB.IsLoggedIn)
        {
            m_GetFbfriends(fbFriendCall);
        }
    }
    void m_GetFbfriends(System.Action<bool> fbFriendCall)
    {
        FB.API("/me/friends", HttpMethod.GET, (IGraphResult friendResult) =>
         {
             // A failed request (or one with no answer) is reported as false.
             if (friendResult.Error != null || string.IsNullOrEmpty(friendResult.RawResult))
             {
                 Debug.Log(friendResult.Error);
                 fbFriendCall.Invoke(false);
                 return;
             }
             // The raw JSON is parsed with the SDK's MiniJSON into a dictionary whose "data" entry
             // is read as a list of friend dictionaries.
             var json = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(friendResult.RawResult);
             Debug.Log(JsonUtility.ToJson(friendResult.RawResult));
             var friends_list = (List<object>)json["data"];

             // A new list replaces any earlier one on every successful call, so repeated calls
             // don't append duplicates.
             fbFriendsData = new FBFriendsData();
             fbFriendsData.FriendData = new List<FBFriend>();

             for (int i = 0; i < friends_list.Count; i++)
             {
                 FBFriend friend = new FBFriend();

                 friend.FBFriendName = TellazoUtility.GetInstance.DoesExist<string>(((Dictionary<string, object>)friends_list[i]), "name");
                 friend.FBFriendId = TellazoUtility.GetInstance.DoesExist<string>(((Dictionary<string, object>)friends_list[i]), "id");

                 // Each picture is requested separately and set on its friend object when it
                 // arrives, so FBFriendDp can still be null when the callback below reports true.
                 FB.API(("https://graph.facebook.com/" + friend.FBFriendId+ "/picture?type=square&width=128&height=128"), HttpMethod.GET, (IGraphResult _result) =>
                 {
                     friend.FBFriendDp = _result.Texture;
                 });

                 fbFriendsData.FriendData.Add(friend);
             }
             
             fbFriendCall.Invoke(true);
         }); 
    }

    private void DisplayUsername(IResult result)
    {
        if (result.Error == null)
        {
            playerName = result.ResultDictionary["first_name"].ToString();
        }
        else
        {
            Debug.Log(result.Error);
        }
    }

    private void DisplayProfilePic(IGraphResult result)
    {
    }

    public void FbLogout()
    {
        StartCoroutine(FBLogout());
    }
    System.Collections.IEnumerator FBLogout()
    {
        // FB.LogOut is followed by polling once per frame until the SDK reports no login, and only
        // then is the message printed.
        FB.LogOut();
        while (FB.IsLoggedIn) yield return null;
        print("Logout Successful");
    }


}

public class FBFriendsData
{
    public List<FBFriend> FriendData;
}

public class FBFriend
{
    public string FBFriendName;
    public string FBFriendId;
    public Texture FBFriendDp;
}
