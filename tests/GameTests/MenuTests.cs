/*
 * Runs the menu scene against a game server and checks start-up, connection loss, Google and guest
 * login, the main menu's counters, popups, ads, tutorial, logout, quit and the back key. The
 * constructor gives each test a fresh device id and Google account id, and Dispose puts the
 * previous values and the server address back. Tests drive the game through the base class's
 * helpers: they start or log in, send input, wait until the screen shows a text, and call the
 * server directly through Rest to set up or check a player. Some tests redirect the server address
 * or the console while they run and restore them in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GooglePlayGames;
using UnityEngine;
using waqashaxhmi.AndroidNativePlugin;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The menu scene: start, connection status, Google login, the main menu and its popups, ads, the first-run
    /// tutorial, log out and quit, the back key. Each test plays on its own device (and Google account), so the
    /// server's players of other tests stay untouched.
    /// </summary>
    public class MenuTests : GameTest, IDisposable
    {
        /// <summary>
        /// Prefix for objects under the main menu screen; tests append a child's name to reach its
        /// buttons and panels.
        /// </summary>
        const string Menu = "ScreenFactory/MainMenuScreen/";
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the device id as it
        /// was before the constructor replaces it, for Dispose to restore.
        /// </summary>
        readonly string device = SystemInfo.deviceUniqueIdentifier;
        /// <summary>
        /// Likewise captured before the constructor overwrites the variable; it may be null if the
        /// variable was never set.
        /// </summary>
        readonly string googleId = Environment.GetEnvironmentVariable("GPG_USER_ID");

        public MenuTests(GameFixture fixture) : base(fixture)
        {
            // The first 8 characters of the "N" format, which has 32 hex digits and no hyphens,
            // make the suffix that separates this test's players from any other test's.
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            SystemInfo.deviceUniqueIdentifier = "menu-device-" + id;
            Environment.SetEnvironmentVariable("GPG_USER_ID", "g-menu-" + id);
            // Signs out so that no Google session from an earlier test carries over into this one.
            PlayGamesPlatform.Instance.SignOut();
        }

        public void Dispose()
        {
            // Undoes the constructor's changes so the next test class starts from the same device
            // and Google account.
            SystemInfo.deviceUniqueIdentifier = device;
            Environment.SetEnvironmentVariable("GPG_USER_ID", googleId);
            // Some tests point the game at a dead port or at a separately started server; this
            // sends the next test back to the fixture's server.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
            PlayGamesPlatform.Instance.SignOut();
        }

        // ------------------------------------------------------------ helpers

        void LoginWithGoogle()
        {
            // Logs in first and then waits on the push token, because the token is only registered
            // once a player is logged in.
            LogIn(google: true);
            PushTokenRegistered();
        }

        /// <summary>This device's guest player, logged in on the server before the game starts; its id and token.</summary>
        (string id, string token) GuestOnServer()
        {
            // Logs in with this device's id before the game does, so the server already has the
            // guest and the test can change its record first; the answer's JSON supplies user_id
            // and access_token.
            string answer = Rest("user.login", ("type", "3"), ("device_token", SystemInfo.deviceUniqueIdentifier), ("name", "Guest User"));
            var json = Newtonsoft.Json.Linq.JObject.Parse(answer);
            return ((string)json["user_id"], (string)json["access_token"]);
        }

        /// <summary>The signed-in player's record on the server, as JSON text.</summary>
        string Detail() => Rest("user.getDetail", ("user_id", PlayerPrefs.GetInt("userId").ToString()),
            ("access_token", PlayerPrefs.GetString("accessToken")));

        /// <summary>
        /// Checks for null before asking activeInHierarchy, so a missing object counts as hidden
        /// rather than throwing.
        /// </summary>
        static bool Visible(string path) => Engine.Find(path) != null && Engine.Find(path).activeInHierarchy;

        static string FreePortUrl()
        {
            // Port 0 lets the operating system choose a free port; stopping the listener then
            // leaves nothing on it, so requests to this URL fail to connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }

        // ------------------------------------------------------------ one test a job

        [Fact]
        public void AnOtherVersionOnTheServerShowsTheUpdateWarningAndHoldsTheSplash()
        {
            // Port 0 lets the server pick its own port, and the server's config version is set to
            // one the game is expected not to match.
            var start = new ProcessStartInfo("node", "stubs/GameServer/server.js --port 0 --config-version v0.0.1")
            { WorkingDirectory = GameFixture.RepoRoot, RedirectStandardOutput = true };
            using (Process server = Process.Start(start))
            {
                try
                {
                    string line = server.StandardOutput.ReadLine();
                    Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + line.Substring("listening on ".Length).Trim());
                    StartSplash();
                    Until(() => Shows("popup WarningPopup"));
                    Assert.True(Shows("New update available"));
                    Assert.True(Shows("changeableText: \"Update\""));
                    // After three more seconds the game must still be on the splash screen,
                    // showing that it does not move on to the login screen.
                    Engine.RunSeconds(3f);
                    Assert.True(Shows("screen SplashScreen"));
                    Assert.False(Shows("LoginScreen"));
                }
                finally
                {
                    // Kill(true) ends the whole process tree, so the node server does not outlive
                    // the test even if an assertion fails.
                    server.Kill(true);
                }
            }
        }

        [Fact]
        public void TheNoInternetPopupComesAndGoesAndALostConnectionAsksToRetryTheLogin()
        {
            // One dead URL is reused both to start offline and, later, to lose the connection
            // after the game is running.
            string nowhere = FreePortUrl();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", nowhere);
            StartSplash();
            Until(() => Shows("popup InternetDisconnectionPopupMain"));
            Assert.True(Shows("screen SplashScreen"));

            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
            // Restoring the address without restarting the game checks that it retries and both
            // closes the popup and reaches the login screen.
            Until(() => Shows("screen LoginScreen") && !Shows("InternetDisconnectionPopupMain"));

            PopupFactory.Instance.Activate<HelpPanelPopup>(); // as the settings' help button does
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", nowhere);
            // The native dialog is only created once the lost connection is noticed, so the test
            // waits for it before reading its entries.
            Until(() => AndroidNativeController.Dialog != null);
            Assert.Equal("RETRY LOGIN", AndroidNativeController.Dialog[2]);
            Assert.True(Shows("popup InternetDisconnectionPopupMain"));

            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
            // The server is back before the dialog is answered, so the retried login goes through
            // the splash screen again and ends on the login screen with the help popup gone.
            Do("dialog yes");
            Until(() => Shows("screen SplashScreen"));
            Assert.False(Shows("LoginScreen") || Shows("HelpPanelPopup"));
            Until(() => Shows("screen LoginScreen") && !Shows("InternetDisconnectionPopupMain"));
        }

        [Fact]
        public void GoogleSignInReachesTheMainMenuAsAGooglePlayer()
        {
            // Sets the Google display name for this login; the finally clears it even when the
            // login fails, so later tests get no name from here.
            Environment.SetEnvironmentVariable("GPG_USER", "Gina Google");
            try { LoginWithGoogle(); }
            finally { Environment.SetEnvironmentVariable("GPG_USER", null); }
            Until(() => Shows("logoutText: \"Logout\""));
            Assert.True(Shows("diamondCount: \"500\""));
            Assert.Equal(2, PlayerPrefs.GetInt("LoginType"));
            // Reads the server's record to check that the Google name, not a guest name, was
            // stored for the player.
            Assert.Contains("\"user_name\":\"Gina Google\"", Detail());

            // The saved Google login comes back on the next start.
            Engine.Reset();
            // Starting again after the reset, without logging in, must lead straight to the main
            // menu with a Google player, so the login saved by the first run is used.
            StartSplash();
            Until(() => Shows("screen MainMenuScreen") && Shows("logoutText: \"Logout\""));
        }

        [Fact]
        public void TheMainMenuShowsTheProfileTheRewardMarkerAndTheNotificationBadge()
        {
            StartSplash();
            Until(() => Shows("screen LoginScreen"));
            Do("click ScreenFactory/LoginScreen/guestLoginButton");
            // Frames at the host's pace, 30 a second: the server's answers may come within one frame.
            Assert.True(Engine.RunUntil(() => Shows("screen MainMenuScreen") && Visible(Menu + "rewards"), 10f, 33));
            // A new player starts at 500 diamonds and level 0, which the menu shows as "00".
            Assert.True(Shows("diamondCount: \"500\""));
            Assert.True(Shows("LevelText: \"00\""));
            Assert.True(Shows("levelBar [slider 0]"));
            Assert.True(Shows("logoutText: \"Login\""));
            Assert.False(Visible(Menu + "notificationCountPanel"));
            // The daily reward's OK refreshes the open menu twice.
            Do("click " + Menu + "dailyGiftBtn");
            Until(() => Shows("popup DailyRewardsPopup"));
            Do("click PopupFactory/DailyRewardsPopup/okayBtn");

            // Another player invites this one into a clan: the badge polling counts it, once.
            var other = Newtonsoft.Json.Linq.JObject.Parse(Rest("user.login", ("type", "3"), ("device_token", "menu-other-" + Guid.NewGuid()), ("name", "Bob")));
            (string id, string token) = ((string)other["user_id"], (string)other["access_token"]);
            Rest("clan.create", ("user_id", id), ("access_token", token), ("title", "Badge " + id));
            // The invite targets the user id the game saved for this player.
            Rest("clan.invite", ("user_id", id), ("access_token", token), ("invite_user_id", PlayerPrefs.GetInt("userId").ToString()));
            Until(() => Shows("notificationCountPanel/notificationCountText: \"1\""));
            // RunUntil returning false means that for three seconds the badge never left "1", so
            // the single invite was not counted again on later polls.
            Assert.False(Engine.RunUntil(() => !Shows("notificationCountPanel/notificationCountText: \"1\""), 3f));
        }

        [Fact]
        public void ARewardedVideoGivesFiftyDiamondsAndTheBannerShowsOutsideTheTutorial()
        {
            // The guest is created on the server first so that tutorial_played can be set before
            // the game logs in, which keeps the tutorial, and with it the missing banner, out of
            // the way.
            var (id, token) = GuestOnServer();
            Rest("user.update", ("user_id", id), ("access_token", token), ("tutorial_played", "1"));
            var console = new StringWriter();
            TextWriter old = Console.Out;
            // Console output is captured because the banner and ad calls only show up as "AD:"
            // lines written there.
            Console.SetOut(console);
            try
            {
                LoginAsGuest();
                Until(() => Visible(Menu + "rewardaAds/WatchVideoButtons") && console.ToString().Contains("AD: banner"));

                Do("click " + Menu + "rewardaAds/WatchVideoButtons");
                // The reward is added to the starting count: 500 + 50 = 550, both on screen and on
                // the server.
                Until(() => Shows("You are rewarded with 50 diamonds") && Shows("diamondCount: \"550\""));
                Assert.Contains("\"diamond\":550", Detail());
                // The next video waits for the server's cool-down: the button stays hidden.
                Engine.RunSeconds(2f);
                Assert.False(Visible(Menu + "rewardaAds"));
            }
            finally
            {
                // Restored in finally so later tests write to the real console even if an
                // assertion failed here.
                Console.SetOut(old);
            }
        }

        [Fact]
        public void TheFirstRunTutorialLeadsFromTheFacebookStepToGangWars()
        {
            LoginAsGuest();
            // Without tutorial_played set, a new guest reaches the tutorial, in which the
            // tutorial's Gang Wars button stands in for the normal one.
            Until(() => Visible(Menu + "tutorialFb"));
            Assert.True(Visible(Menu + "TutorialGangwarsButtonGO"));
            Assert.False(Visible(Menu + "GangwarsButtonGO"));
            // The pointing hand only appears after a delay, so the test waits 5.5 seconds before
            // looking for it.
            Engine.RunSeconds(5.5f);
            Assert.True(Visible(Menu + "TutorialHand"));

            Do("click " + Menu + "tutorialFb/tutorialFbBtn");
            Until(() => Visible(Menu + "tutorialOne"));
            Assert.False(Visible(Menu + "tutorialFb"));
            // Finishing the first step brings back the normal Gang Wars button.
            Assert.True(Visible(Menu + "GangwarsButtonGO"));

            Do("click " + Menu + "_gangWarBtnSelected");
            Until(() => Visible(Menu + "tutorialPanelOne_G"));
            Assert.False(Visible(Menu + "tutorialOne"));
            // No banner in the tutorial, and the friend list stays shut.
            Do("click " + Menu + "friendListBtn");
            // Two frames give the click time to open something; no popup afterwards means the
            // friend list is blocked while the tutorial runs.
            Engine.RunFrames(2);
            Assert.False(Shows("popup"));
        }

        [Fact]
        public void AchievementsEarnedOnTheServerAreUnlockedAndShownForAGooglePlayer()
        {
            LoginWithGoogle();
            // Two earned at once: the server answers one a call, and both are unlocked.
            Rest("user.share", Me());
            Rest("user.addIapAchievement", Me());
            Until(() => PlayGamesPlatform.Instance.Achievements.ContainsKey("achievement_share") && PlayGamesPlatform.Instance.Achievements.ContainsKey("achievement_iap"));
            // An earned achievement is unlocked at 100 percent.
            Assert.Equal(100.0, PlayGamesPlatform.Instance.Achievements["achievement_share"]);
            // An empty list left on the server shows that the game has fetched both achievements.
            Assert.Contains("\"achievement\":[]", Rest("user.getAchievement", ("user_id", PlayerPrefs.GetInt("userId").ToString()),
                ("access_token", PlayerPrefs.GetString("accessToken")), ("type", "1")));

            var console = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(console);
            try
            {
                // Opening the achievements view writes each achievement and its progress to the
                // console, which the test checks for the share achievement.
                Do("click " + Menu + "_achievementsUIBtn");
                Until(() => console.ToString().Contains("achievement_share=100"));
            }
            finally
            {
                Console.SetOut(old);
            }
        }

        [Fact]
        public void SettingsSwitchTheMusicOnTheServerOpenTheHelpAndReplayTheTutorial()
        {
            var (id, token) = GuestOnServer();
            Rest("user.update", ("user_id", id), ("access_token", token), ("tutorial_played", "1"));
            LoginAsGuest();
            // tutorial_played is set before login, so the menu starts without the tutorial and
            // with the music playing.
            Until(() => Shows("sound MainAudio [playing]"));
            Assert.False(Visible(Menu + "tutorialFb"));

            Do("click " + Menu + "settingsButton");
            Until(() => Shows("musicBtn [toggle on]") && Shows("sfxButton [toggle on]"));
            Do("click PopupFactory/SettingScreenPopup/musicBtn");
            // Detail() is called on every check of the condition, so the test polls the server
            // until the music flag there has changed as well as the toggle and the sound.
            Until(() => Shows("musicBtn [toggle off]") && !Shows("sound MainAudio") && Detail().Contains("\"music\":1"));
            Do("click PopupFactory/SettingScreenPopup/musicBtn");
            Until(() => Shows("sound MainAudio [playing]") && Detail().Contains("\"music\":0"));

            Do("click PopupFactory/SettingScreenPopup/_helpBtn");
            // Opening the help closes the settings popup rather than stacking on top of it.
            Until(() => Shows("popup HelpPanelPopup") && !Shows("SettingScreenPopup"));
            Do("click PopupFactory/HelpPanelPopup/_backBtn");
            Until(() => !Shows("popup"));

            Do("click " + Menu + "settingsButton");
            Until(() => Shows("popup SettingScreenPopup"));
            Do("click PopupFactory/SettingScreenPopup/replayTutorialbutton");
            // Replaying the tutorial closes the settings and shows its first step again, and also
            // resets tutorial_played on the server.
            Until(() => !Shows("popup") && Visible(Menu + "tutorialFb"));
            Assert.Contains("\"tutorial_played\":0", Detail());
        }

        [Fact]
        public void TheDailyRewardIsCollectedOnceADay()
        {
            LoginAsGuest();
            Until(() => Visible(Menu + "rewards"));
            Do("click " + Menu + "dailyGiftBtn");
            // The first collection gives 25 diamonds: 500 + 25 = 525.
            Until(() => Shows("messageText: \"You have received 25 diamonds!!\""));
            Do("click PopupFactory/DailyRewardsPopup/okayBtn");
            Until(() => !Shows("popup") && Shows("diamondCount: \"525\""));
            Assert.False(Visible(Menu + "rewards"));

            Do("click " + Menu + "dailyGiftBtn");
            Until(() => Shows("You have already collected today's reward"));
            Do("click PopupFactory/DailyRewardsPopup/okayBtn");
            Until(() => !Shows("popup"));
            // A second after the repeated collection the count must still be 525 on screen and on
            // the server, so no reward was given twice.
            Engine.RunSeconds(1f);
            Assert.True(Shows("diamondCount: \"525\""));
            Assert.Contains("\"diamond\":525", Detail());
        }

        [Fact]
        public void TheXpPopupSetsDiamondsAndLevelAndIgnoresAnEmptyOrNonNumericField()
        {
            LoginAsGuest();
            Do("click " + Menu + "addXPBtn");
            Until(() => Shows("popup UpdateXPPopup"));

            // A mistake: the level left empty. Nothing is sent and the popup stays.
            Do("type PopupFactory/UpdateXPPopup/_xpValue 900");
            Do("click PopupFactory/UpdateXPPopup/_updateBtn");
            Engine.RunSeconds(1f);
            Assert.True(Shows("popup UpdateXPPopup"));
            // The server still has the starting 500, so nothing was sent for the incomplete form.
            Assert.Contains("\"diamond\":500", Detail());
            // Another: a level that is not a number.
            Do("type PopupFactory/UpdateXPPopup/_level abc");
            Do("click PopupFactory/UpdateXPPopup/_updateBtn");
            // For one second the server must not reach 900, since "abc" is not a number and the
            // update is held back.
            Assert.False(Engine.RunUntil(() => Detail().Contains("\"diamond\":900"), 1f));
            Assert.True(Shows("popup UpdateXPPopup"));

            Do("type PopupFactory/UpdateXPPopup/_level 3");
            Do("click PopupFactory/UpdateXPPopup/_updateBtn");
            // With a numeric level the update goes through: 900 diamonds, and level 3 shown as
            // "03".
            Until(() => !Shows("popup") && Shows("diamondCount: \"900\"") && Shows("LevelText: \"03\""));
            Assert.Contains("\"level\":3", Detail());
            Assert.Contains("\"diamond\":900", Detail());
        }

        [Fact]
        public void LogOutForgetsTheLoginAndQuitEndsTheGame()
        {
            LoginWithGoogle();
            Do("click " + Menu + "logOutButton");
            Until(() => Shows("Are you sure you want to Logout of the game?"));
            Do("click PopupFactory/ExitConfirmationPopup/_okayButton");
            Until(() => Shows("screen LoginScreen") && !Shows("popup"));
            // Logging out deletes the saved id, token and login type and also signs out of Google.
            Assert.False(PlayerPrefs.HasKey("userId"));
            Assert.False(PlayerPrefs.HasKey("accessToken"));
            Assert.False(PlayerPrefs.HasKey("LoginType"));
            Assert.False(Social.localUser.authenticated);

            // A guest is offered the login instead.
            Do("click ScreenFactory/LoginScreen/guestLoginButton");
            Until(() => Shows("logoutText: \"Login\""));
            Do("click " + Menu + "logOutButton");
            // A guest's logout button offers a login instead of a logout; cancel keeps the guest
            // in the menu.
            Until(() => Shows("Would you like to login?"));
            Do("click PopupFactory/ExitConfirmationPopup/_cancelButton");
            Until(() => !Shows("popup"));

            Do("key Escape");
            Until(() => Shows("Are you sure you want to quit the game?"));
            // Quitting is only requested once the prompt's OK is pressed, not when the prompt
            // opens.
            Assert.False(Engine.QuitRequested);
            Do("click PopupFactory/ExitConfirmationPopup/_okayButton");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void TheBackKeyClosesThePopupOnTopElseAsksTheScreen()
        {
            LoginAsGuest();
            Do("click " + Menu + "settingsButton");
            Until(() => Shows("popup SettingScreenPopup"));
            Do("key Escape");
            Until(() => !Shows("popup"));
            // Two more frames with no popup show that the same key press did not also open the
            // quit prompt.
            Engine.RunFrames(2);
            Assert.False(Shows("popup"));

            Do("key Escape");
            Until(() => Shows("popup ExitConfirmationPopup"));
            // The quit prompt ignores the back key.
            Do("key Escape");
            // Three frames give the back key time to act; the prompt must still be open after
            // them.
            Engine.RunFrames(3);
            Assert.True(Shows("popup ExitConfirmationPopup"));
            Do("click PopupFactory/ExitConfirmationPopup/_cancelButton");
            Until(() => !Shows("popup"));

            // On the login screen too, the back key asks to quit.
            Engine.Reset();
            // The saved login is deleted after the reset, so this start stops at the login screen
            // instead of the menu.
            PlayerPrefs.DeleteAll();
            StartSplash();
            Until(() => Shows("screen LoginScreen"));
            Do("key Escape");
            Until(() => Shows("Are you sure you want to quit the game?"));
        }

        // ------------------------------------------------------------ rules and error paths

        [Fact]
        public void AMenuRefreshedByItsPopupsStillRewardsAVideoOnce()
        {
            LoginAsGuest();
            Until(() => Visible(Menu + "rewardaAds/WatchVideoButtons"));
            // The daily reward's OK activates the open menu twice more.
            Do("click " + Menu + "dailyGiftBtn");
            // 500 + 25 = 525 after the daily reward.
            Until(() => Shows("You have received 25 diamonds!!"));
            Do("click PopupFactory/DailyRewardsPopup/okayBtn");
            Until(() => Shows("diamondCount: \"525\""));

            Do("click " + Menu + "rewardaAds/WatchVideoButtons");
            Until(() => Shows("You are rewarded with 50 diamonds") && Shows("diamondCount: \"575\""));
            // Two seconds later the count must still be 575 (525 + 50), so the menu, refreshed
            // twice more, paid the video only once.
            Engine.RunSeconds(2f);
            Assert.True(Shows("diamondCount: \"575\""));
            Assert.Contains("\"diamond\":575", Detail());
        }

        [Fact]
        public void AMenuRequestRefusedAfterAnotherLoginGoesBackToTheLoginScreen()
        {
            LoginAsGuest();
            // The refusal sends the player to the login screen with the menu and the loading
            // screen both closed.
            void Refused() => Until(() => Shows("Another login detected") && Shows("screen LoginScreen") && !Shows("MainMenuScreen") && !Shows("LoadingScreen"));

            // The same guest logs in again elsewhere: a room join is refused,
            Do("click " + Menu + "_gangWarBtnSelected");
            // Logging the same device in again on the server issues a new token, so the token the
            // game holds no longer works.
            GuestOnServer();
            Do("click " + Menu + "gw_PlayerVsAiBtn");
            Refused();
            // then the room's polling, once the join is through.
            Until(() => !Shows("ClanInvitedPopup"));
            Do("click ScreenFactory/LoginScreen/guestLoginButton");
            Until(() => Shows("screen MainMenuScreen"));
            Do("click " + Menu + "_gangWarBtnSelected");
            // The current room id is saved so the test can wait until the join has produced a new
            // room before the second login elsewhere.
            int room = RoomManager.Main.SessionInitData.RoomId;
            Do("click " + Menu + "gw_PlayerVsAiBtn");
            Until(() => RoomManager.Main.SessionInitData.RoomId != room);
            GuestOnServer();
            Refused();
        }

        [Fact]
        public void ALoginOnAnotherDeviceIsConfirmedAndClearsTheFirstDevicesSavedLogin()
        {
            // The constructor's Google id, so the other device claims the very account this test's
            // game logs in with.
            string google = Environment.GetEnvironmentVariable("GPG_USER_ID");
            // Device "menu-phone-2" stands for the other device; its two logins use different
            // force_login values.
            Rest("user.login", ("type", "2"), ("google_id", google), ("device_token", "menu-phone-2"), ("force_login", "2"), ("name", "Fay"));

            // Another device holds this Google account: the game asks before taking it over.
            StartSplash();
            Until(() => Shows("screen LoginScreen"));
            Do("click ScreenFactory/LoginScreen/googleLoginButton");
            Until(() => Shows("You have already logged in on other device"));
            Do("click PopupFactory/ClanInvitedPopup/_okayBtn");
            Until(() => Shows("screen LoginScreen") && !Shows("popup"));
            // Confirming the message saves forceLogin, and the next Google login with it takes the
            // account over.
            Assert.Equal(1, PlayerPrefs.GetInt("forceLogin"));
            Do("click ScreenFactory/LoginScreen/googleLoginButton");
            Until(() => Shows("screen MainMenuScreen") && PlayerPrefs.GetInt("userId") != 0);

            // The other device takes it back: at the next start this one's saved login is refused and forgotten.
            Rest("user.login", ("type", "2"), ("google_id", google), ("device_token", "menu-phone-2"), ("force_login", "1"), ("name", "Fay"));
            Engine.Reset();
            StartSplash();
            Until(() => Shows("You have already logged in on other device"));
            // At the next start the refused saved login is deleted before the game returns to the
            // login screen.
            Assert.False(PlayerPrefs.HasKey("userId"));
            Assert.False(PlayerPrefs.HasKey("accessToken"));
            Assert.False(PlayerPrefs.HasKey("LoginType"));
            Until(() => Shows("screen LoginScreen"));
            Assert.False(Shows("MainMenuScreen"));
        }
    }
}
