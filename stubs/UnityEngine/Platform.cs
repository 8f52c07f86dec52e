// Stands in for the Unity engine: Application, Debug, Screen, SystemInfo, GUI, Social, Assert, Android bridges.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static LogCallback registered;
        [Obsolete] public static void RegisterLogCallback(LogCallback handler) => registered = handler;
        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            registered?.Invoke(condition, stack, type);
            logMessageReceived?.Invoke(condition, stack, type);
        }

        /// <summary>
        /// Always reports Android, whatever the host, while Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; } }
        public static string version { get; set; } = "1.0";
        /// <summary>Sets Engine.QuitRequested for the host.</summary>
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>
        /// Only prints the URL to stdout, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>Prints to stdout with the level as prefix and feeds the log callbacks.</summary>
    public static class Debug
    {
        static readonly object gate = new object();
        static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            lock (gate) Console.WriteLine("[" + type + "] " + text);
            Application.RaiseLog(text, type == LogType.Log ? "" : Environment.StackTrace, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed defaults that code may set. In Unity they are read-only and
        /// report the current screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
    }

    // IMGUI (DebugGUI): layout calls draw nothing; the labels' texts are kept for the frame.
    public sealed class GUILayoutOption { }
    public static class GUILayout
    {
        /// <summary>The texts of the labels drawn by the last frame's OnGUI calls.</summary>
        public static readonly List<string> Labels = new List<string>();
        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void Label(string text, params GUILayoutOption[] options) => Labels.Add(text);
    }

    public class AndroidJavaObject { }
    public class AndroidJavaClass : AndroidJavaObject { }

    /// <summary>Social: Active is settable so the Google Play Games stand-in can plug its platform in.</summary>
    public static class Social
    {
        static SocialPlatforms.ISocialPlatform active;
        public static SocialPlatforms.ISocialPlatform Active { get => active ??= new SocialPlatforms.Local(); set => active = value; }
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>Unity's default platform where no social service is plugged in: a local user that signs in at once.</summary>
    public class Local : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser => user;
        public void Authenticate(ILocalUser u, Action<bool> callback) => u.Authenticate(callback);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(true);
        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(true);
        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }

    public class LocalUser : ILocalUser
    {
        public string userName => "Lerpz";
        public string id => "1000";
        public bool isFriend => false;
        public UserState state => UserState.Online;
        public Texture2D image => null;
        public IUserProfile[] friends => new IUserProfile[0];
        public bool authenticated { get; private set; }
        public bool underage => false;
        public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        public void Authenticate(Action<bool, string> callback) { authenticated = true; callback?.Invoke(true, null); }
        public void LoadFriends(Action<bool> callback) => callback?.Invoke(true);
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        /// <summary>
        /// Throws a plain Exception on every failed check. Unity's Assert throws AssertionException
        /// only when Assert.raiseExceptions is set and otherwise logs the failure, and its calls
        /// are stripped from builds without UNITY_ASSERTIONS.
        /// </summary>
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new Exception("Assertion failed. " + message); }
    }
}
