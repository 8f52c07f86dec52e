// Starts the server stand-in once for all tests, points the game at it and drives the host's scenes.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    public class GameFixture : IDisposable
    {
        public static string RepoRoot;
        public readonly string ServerUrl;
        readonly Process server;

        public GameFixture()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
            RepoRoot = dir;
            var start = new ProcessStartInfo("node", "stubs/GameServer/server.js --port 0 --room-wait 2 --ai-delay 0.1 --join-wait 10 --turn-time 8")
            { WorkingDirectory = RepoRoot, RedirectStandardOutput = true, RedirectStandardError = true };
            server = Process.Start(start);
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on ")) { }
            if (line == null) throw new Exception("server stand-in did not start: " + server.StandardError.ReadToEnd());
            new System.Threading.Thread(() => server.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
            server.BeginErrorReadLine();
            ServerUrl = "http://127.0.0.1:" + line.Substring("listening on ".Length).Trim();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerUrl);
            Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(Engine.PersistentDataPath);
            Scenes.Register();
        }

        public void Dispose()
        {
            try { server.Kill(true); } catch (InvalidOperationException) { }
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }

    /// <summary>Base of the tests: a fresh Splash scene with no saved login, and the host's commands.</summary>
    [Collection("game")]
    public abstract class GameTest
    {
        protected readonly GameFixture Fixture;
        protected readonly Host Host = new Host();

        protected GameTest(GameFixture fixture)
        {
            Fixture = fixture;
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1f;
        }

        /// <summary>Starts the menus. The push token's registration, 3 s later, writes back the diamonds it has just read.</summary>
        protected void StartSplash()
        {
            Tellazo.PlayerProfile.ActivePlayerProfile.Main.androidPlayerToken = null;
            Engine.LoadScene("Splash");
        }

        /// <summary>Runs until that registration is over, so that it undoes no change to the diamonds that follows.</summary>
        protected static void PushTokenRegistered() =>
            Until(() => Tellazo.PlayerProfile.ActivePlayerProfile.Main.androidPlayerToken == PlayerPrefs.GetString("FCMToken"));

        /// <summary>Runs frames (with short real pauses for the network) until the condition holds.</summary>
        protected static void Until(Func<bool> condition, float seconds = 15f) =>
            Assert.True(Engine.RunUntil(condition, seconds), "timed out");

        protected string Do(string command)
        {
            string result = Host.Execute(command);
            Assert.DoesNotContain("error:", result);
            return result;
        }

        protected static bool Shows(string text) => Host.Show().Contains(text);

        /// <summary>Starts the menus with no saved login and logs in (as a guest, or with Google), up to the main menu.</summary>
        protected void LogIn(bool google = false)
        {
            StartSplash();
            Until(() => Shows("screen LoginScreen"));
            Do(google ? "click ScreenFactory/LoginScreen/googleLoginButton" : "click ScreenFactory/LoginScreen/guestLoginButton");
            Until(() => Shows("screen MainMenuScreen") && PlayerPrefs.GetInt("userId") != 0);
        }

        /// <summary>Logs in as a guest, up to the main menu, once the push token is registered.</summary>
        protected void LoginAsGuest()
        {
            LogIn();
            PushTokenRegistered();
        }

        /// <summary>Logs in (guest or Google), has the server count the first-run tutorial as played, and starts again to the menu.</summary>
        protected void LoginPastTheTutorial(bool google = false)
        {
            LogIn(google);
            Rest("user.update", Me(("tutorial_played", "1")));
            Engine.Reset();
            StartSplash();
            Until(() => Shows("screen MainMenuScreen") && !GameManager.Main.IsTutorialMode);
            Engine.RunFrames(2); // the menu takes the tutorial flag when it is shown, a frame after it opens
            PushTokenRegistered();
        }

        /// <summary>The game's own credentials, followed by these fields.</summary>
        protected static (string, string)[] Me(params (string, string)[] fields) =>
            new[] { ("user_id", PlayerPrefs.GetInt("userId").ToString()), ("access_token", PlayerPrefs.GetString("accessToken")) }.Concat(fields).ToArray();

        static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();

        /// <summary>A REST call, as another player would make it, to the server the game talks to; the JSON answer.</summary>
        protected static string Rest(string method, params (string key, string value)[] fields) =>
            Post(Environment.GetEnvironmentVariable("GAME_SERVER_URL"), method, fields);

        /// <summary>A REST call to the given server; the JSON answer.</summary>
        protected static string Post(string server, string method, params (string key, string value)[] fields)
        {
            var form = new System.Collections.Generic.Dictionary<string, string> { ["methodName"] = method };
            foreach (var (key, value) in fields) form[key] = value;
            var answer = http.PostAsync(server + "/rest.php?" + method, new System.Net.Http.FormUrlEncodedContent(form)).Result;
            return answer.Content.ReadAsStringAsync().Result;
        }
    }
}
