// Stands in for the Facebook SDK for Unity (Facebook.Unity): sign-in succeeds with the user from env FB_USER
// (default "Test User", id "1000"; FB_USER_ID sets the id), friends from env FB_FRIENDS ("id:name,id:name"), blank pictures;
// the Graph API calls the game makes are answered locally and every callback runs on the main loop. A "/me" query
// with no one signed in answers with the Graph error, as Facebook does, and the sign-in is kept on the device (in
// PlayerPrefs) for the next start, as the SDK keeps its token; env FB_FAIL ("login", "picture", or both,
// comma-separated) makes that call answer with an SDK error.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get; set; }
        public string PostId { get; set; }

        public FacebookResult(Dictionary<string, object> data)
        {
            ResultDictionary = data;
            RawResult = data == null ? string.Empty : JsonText.Serialize(data);
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        static string UserName { get { return Environment.GetEnvironmentVariable("FB_USER") ?? "Test User"; } }
        static string UserId { get { return Environment.GetEnvironmentVariable("FB_USER_ID") ?? "1000"; } }
        const string SignedInKey = "facebook.standin.userId";
        static bool Fails(string call) { return (Environment.GetEnvironmentVariable("FB_FAIL") ?? "").Split(',').Contains(call); }

        static FacebookResult Failed(string message)
        {
            return new FacebookResult(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message } } } }) { Error = message };
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            string kept = PlayerPrefs.GetString(SignedInKey);
            if (AccessToken.CurrentAccessToken == null && kept != "")
                AccessToken.CurrentAccessToken = new AccessToken { TokenString = "fb-token-" + kept, UserId = kept };
            Engine.Post(() => { if (onInitComplete != null) onInitComplete(); });
        }

        /// <summary>
        /// Does nothing here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        /// <summary>
        /// Works here without Init having been called, whereas the SDK fails when FB.Init has not
        /// run. Every requested permission is reported as granted, and Cancelled is never set.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (Fails("login"))
            {
                var failed = Failed("Login failed: network error");
                Engine.Post(() => { if (callback != null) callback(failed); });
                return;
            }
            var token = new AccessToken { TokenString = "fb-token-" + UserId, UserId = UserId };
            AccessToken.CurrentAccessToken = token;
            PlayerPrefs.SetString(SignedInKey, token.UserId);
            var result = new FacebookResult(new Dictionary<string, object>
            {
                { "access_token", token.TokenString },
                { "user_id", token.UserId },
                { "granted_permissions", string.Join(",", permissions ?? new string[0]) }
            }) { AccessToken = token };
            Engine.Post(() => { if (callback != null) callback(result); });
        }

        public static void LogOut()
        {
            PlayerPrefs.DeleteKey(SignedInKey);
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// The method is ignored here, so POST and DELETE are answered like GET, whereas the Graph
        /// API acts on the method.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            FacebookResult result;
            if (query.StartsWith("/me") && !IsLoggedIn)
            {
                result = Failed("An active access token must be used to query information about the current user.");
            }
            else if (query.Contains("/picture") && Fails("picture"))
            {
                result = Failed("Picture request failed: network error");
            }
            else if (query.Contains("/picture"))
            {
                result = new FacebookResult(null) { Texture = new Texture2D(128, 128) };
            }
            else if (query.StartsWith("/me/friends"))
            {
                List<object> friends = (Environment.GetEnvironmentVariable("FB_FRIENDS") ?? string.Empty)
                    .Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(f => f.Split(':', 2))
                    .Select(p => (object)new Dictionary<string, object> { { "id", p[0].Trim() }, { "name", p.Length > 1 ? p[1].Trim() : p[0].Trim() } })
                    .ToList();
                result = new FacebookResult(new Dictionary<string, object>
                {
                    { "data", friends },
                    { "summary", new Dictionary<string, object> { { "total_count", (long)friends.Count } } }
                });
            }
            else
            {
                result = new FacebookResult(new Dictionary<string, object>
                {
                    { "first_name", UserName.Split(' ')[0] },
                    { "name", UserName },
                    { "id", UserId }
                });
            }
            Engine.Post(() => { if (callback != null) callback(result); });
        }

        /// <summary>
        /// No share dialog opens here, so the share always succeeds and is never cancelled, unlike
        /// the SDK, where the user can cancel.
        /// </summary>
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
            Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("FB SHARE: " + link + " / " + linkName + " / " + linkCaption + " / " + linkDescription);
            var result = new FacebookResult(new Dictionary<string, object> { { "id", UserId + "_1" } }) { PostId = UserId + "_1" };
            Engine.Post(() => { if (callback != null) callback(result); });
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json) { return JsonText.Parse(json); }
        public static string Serialize(object obj) { return JsonText.Serialize(obj); }
    }
}
