/*
 * Drives the game's social features end to end: the clicks, keys and push messages a player would
 * send go in through Do, and Until waits for an outcome. Each outcome is then checked twice, once
 * in what Shows reports on screen and once in what the server returns through Rest. Environment
 * variables set in the constructor give the Google and Facebook identities, and Dispose clears
 * them again. Returning creates server-side players before the UI signs Alice in. The fields alice
 * and bob are shared between the helpers and the tests. Bob must exist with his Facebook id before
 * Alice links, so the friend list she sends can be matched to him.
 */
using System;
using System.Linq;
using System.Reflection;
using juego.inapp;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Facebook link, friends, leaderboards, the notifications inbox, the store and push messages. The local player is
    /// Alice, a returning player who signs in with Google; Bob, her Facebook friend, is played through REST calls.
    /// </summary>
    public class SocialTests : GameTest, IDisposable
    {
        /// <summary>
        /// Every environment variable a test may set, including FB_FAIL, which only some tests set.
        /// Dispose clears all of them so no value leaks into the next test.
        /// </summary>
        static readonly string[] Settings = { "GPG_USER", "GPG_USER_ID", "FB_USER", "FB_USER_ID", "FB_FRIENDS", "FB_FAIL" };

        /// <summary>
        /// Eight hex characters from a fresh GUID. xUnit builds a new instance for each test, so
        /// each test gets its own suffix. The prefixes keep the players' ids apart: with run
        /// "1a2b3c4d", Alice's Google id is "ga1a2b3c4d" and Bob's Facebook id is "fb1a2b3c4d".
        /// </summary>
        readonly string run = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Facebook ids for Alice and Bob; the constructor derives them from the run suffix.
        /// </summary>
        readonly string aliceFb, bobFb;
        /// <summary>
        /// Alice's server user id, where 0 means she has not been created yet. LoginWithGoogle
        /// fills it in, and tests read it to invite her or to check server answers.
        /// </summary>
        int alice;
        (int id, string token) bob;

        /// <summary>
        /// Sets the identity Alice signs in with. FB_FRIENDS holds the friend list as
        /// "facebookId:name", here only Bob. FB_USER is a full name, but the first test expects
        /// only its first word, "Alicia", as the player name.
        /// </summary>
        public SocialTests(GameFixture fixture) : base(fixture)
        {
            aliceFb = "fa" + run;
            bobFb = "fb" + run;
            Environment.SetEnvironmentVariable("GPG_USER", "Alice");
            Environment.SetEnvironmentVariable("GPG_USER_ID", "ga" + run);
            Environment.SetEnvironmentVariable("FB_USER", "Alicia Anders");
            Environment.SetEnvironmentVariable("FB_USER_ID", aliceFb);
            Environment.SetEnvironmentVariable("FB_FRIENDS", bobFb + ":Bob Brown");
        }

        /// <summary>
        /// Setting a variable to null removes it. The paid flag is reset so that a purchase in a
        /// later test is unpaid again.
        /// </summary>
        public void Dispose()
        {
            foreach (string name in Settings) Environment.SetEnvironmentVariable(name, null);
            StandardPurchasingModule.SetPaidForTests(false);
        }

        [Fact]
        public void FacebookLinkTakesTheNameUploadsThePictureAndSendsTheFriends()
        {
            // Bob is created and linked with his Facebook id before Alice links, so the friend
            // list she sends can resolve him on the server.
            bob = Returning("Bob", "gb" + run, bobFb);
            LoginWithGoogle();

            Do("click ScreenFactory/MainMenuScreen/friendListBtn");
            // Without a Facebook link, the friend button asks the player to sign in through
            // Facebook first.
            Until(() => Shows("To view your friend list") && Shows("sign-in through Facebook"));
            Do("click PopupFactory/FacebookConfirmationPopup/okButton");
            // The wait also covers both popups closing, so the assertions below run only after the
            // link flow has finished.
            Until(() => PlayerPrefs.GetInt("isFacebookUser") == 1 && !Shows("popup FacebookConfirmationPopup") && !Shows("popup LoadingPanelPopup"));

            Assert.Equal("Alicia", FbScript.fbController.playerName);
            // The token follows the same "fb-token-" + id form that Returning writes for linked
            // players.
            Assert.Equal("fb-token-" + aliceFb, PlayerPrefs.GetString("fbAccessToken"));
            // Bob's own friend list now names Alice, which shows the link sent her friends to the
            // server.
            Assert.Contains("\"name\":\"Alice\"", Rest("user.getFriendList", Bob()));
            // Blocks on .Result to fetch the picture the server stored under Alice's user id. The
            // test expects it to match byte for byte the picture held in memory after the link.
            var picture = new System.Net.Http.HttpClient().GetByteArrayAsync(Fixture.ServerUrl + "/profile_picture/" + alice + ".png").Result;
            Assert.Equal(FbScript.fbController.profilePic, picture);
        }

        [Fact]
        public void FacebookLinkEndsWhenFacebookFails()
        {
            bob = Returning("Bob", "gb" + run, bobFb);
            // Signs Facebook out before login, so the friend list request below must be refused.
            Facebook.Unity.FB.LogOut();
            LoginWithGoogle();
            // Signed out of Facebook, the friend list is refused, and the caller hears so.
            bool? friends = null;
            // The callback gets false on refusal, and the nullable starts as null so the wait can
            // tell "not called yet" from "refused".
            FbScript.fbController.FbFriendList(ok => friends = ok);
            Until(() => friends == false);

            // A failed sign-in ends the wait and links nothing.
            Environment.SetEnvironmentVariable("FB_FAIL", "login");
            Do("click ScreenFactory/MainMenuScreen/friendListBtn");
            Do("click PopupFactory/FacebookConfirmationPopup/okButton");
            Until(() => !Shows("popup LoadingPanelPopup") && !Shows("popup FacebookConfirmationPopup"));
            // PlayerPrefs.GetInt gives 0 for a missing key, so this passes whether the flag was
            // never written or was written as something other than 1.
            Assert.NotEqual(1, PlayerPrefs.GetInt("isFacebookUser"));

            // A failed picture still links the account and sends the friends.
            Environment.SetEnvironmentVariable("FB_FAIL", "picture");
            LinkFacebook();
            Until(() => Rest("user.getFriendList", Bob()).Contains("\"name\":\"Alice\""));
        }

        [Fact]
        public void FriendsListShowsTheFriendsInvitesOneToTheClanAndTheLogoutRemovesThem()
        {
            bob = Returning("Bob", "gb" + run, bobFb);
            // Alice is created here so her clan exists before she logs in. Because alice is set
            // and GPG_USER_ID is still "ga" + run, LoginWithGoogle does not create her again.
            var me = Returning("Alice", "ga" + run);
            alice = me.id;
            Rest("clan.create", ("user_id", me.id.ToString()), ("access_token", me.token), ("title", "Clan " + run));
            LoginWithGoogle();
            LinkFacebook();

            // Started again: the saved login finds Alice owning her clan.
            Engine.Reset();
            StartSplash();
            Until(() => Shows("screen MainMenuScreen") && Tellazo.PlayerProfile.ActivePlayerProfile.Main.IsClanAdmin);
            Do("click ScreenFactory/MainMenuScreen/friendListBtn");
            Until(() => Shows("FriendsListPopup.friendlistPrefab(Clone)/_name: \"Bob\""));
            // Bob was created through REST only and never played, so his row shows level 0.
            Assert.True(Shows("friendlistPrefab(Clone)/_level: \"Level 0\""));
            Do("click PopupFactory/FriendsListPopup/ParentPanel/FriendsListPopup.friendlistPrefab(Clone)/inviteBtn");
            Until(() => Shows("Invite to clan succesfully!!"));
            // Once Bob is invited, his row no longer offers an invite button.
            Assert.False(Shows("friendlistPrefab(Clone)/inviteBtn"));
            Assert.Contains("invited you to join the clan Clan " + run, BobsNotifications());
            Do("click PopupFactory/FriendsListPopup/backButton");

            // With Carol too, the rows stand one under the other wherever the list stands.
            var carol = Returning("Carol", "gk" + run);
            // Carol befriends Alice on the server by Alice's Facebook id. Alice's list then has
            // two rows without any change on the client.
            Rest("user.addFriend", ("user_id", carol.id.ToString()), ("access_token", carol.token), ("facebook_id_list", aliceFb));
            var list = Engine.Find("PopupFactory/FriendsListPopup/ParentPanel").transform;
            // Moves the list panel to y 400. Rows placed relative to the panel keep local
            // positions 1 and 2, so the check fails only if the layout uses world positions.
            list.position = new Vector3(0f, 400f, 0f);
            Do("click ScreenFactory/MainMenuScreen/friendListBtn");
            Until(() => Shows("_name: \"Carol\""));
            Assert.Equal(new[] { 1f, 2f }, list.GetComponentsInChildren<friendListPrefabHandler>().Select(row => row.transform.localPosition.y));

            Do("click PopupFactory/FriendsListPopup/backButton");
            Do("click ScreenFactory/MainMenuScreen/logOutButton");
            Do("click PopupFactory/ExitConfirmationPopup/_okayButton");
            Until(() => Shows("screen LoginScreen"));
            // Logging out removes Alice from the server friend list, which is seen here from Bob's
            // side until it comes back empty.
            Until(() => Rest("user.getFriendList", Bob()) == "{\"friend_list\":[]}");
        }

        [Fact]
        public void LeaderboardsShowFriendsOrEveryoneForTodayOrAllTime()
        {
            bob = Returning("Bob", "gb" + run, bobFb);
            LoginWithGoogle();
            LinkFacebook();

            Do("click ScreenFactory/MainMenuScreen/leaderBoardBtn");
            // The leaderboard opens on the friends and daily tabs. Nobody has played today, so the
            // no-data text is active and no item rows exist.
            Until(() => Shows("popup FriendsDailyPopup") && Engine.Find("PopupFactory/LeaderBoardPopup/NoDataText").activeSelf);
            Assert.True(Shows("friends [toggle on]") && Shows("daily [toggle on]") && Shows("global [toggle off]"));
            Assert.False(Shows("leaderBoardItemPrefab(Clone)"));

            Do("click PopupFactory/LeaderBoardPopup/overall");
            // The all-time view lists both Alice and Bob, each with 0 wins.
            Until(() => Shows("popup FriendsOverallPopup") && Shows("_playerName: \"Bob\"") && Shows("_playerName: \"Alice\""));
            Assert.True(Shows("daily [toggle off]") && Shows("_wins: \"Wins 0\""));
            Assert.False(Engine.Find("PopupFactory/LeaderBoardPopup/NoDataText").activeSelf);

            Do("click PopupFactory/LeaderBoardPopup/global");
            Until(() => Shows("popup GlobalOverallPopup") && Shows("friends [toggle off]"));
            Do("click PopupFactory/LeaderBoardPopup/daily");
            Until(() => Shows("popup GlobalDailyPopup") && !Shows("popup GlobalOverallPopup"));

            Do("click PopupFactory/LeaderBoardPopup/btnBack");
            // The back button closes the leaderboard together with its tab popup, leaving no popup
            // at all.
            Assert.False(Shows("popup"));
            // One back key closes the leaderboard with its tab; the next one asks to quit.
            Do("click ScreenFactory/MainMenuScreen/leaderBoardBtn");
            Until(() => Shows("popup FriendsDailyPopup"));
            Do("key Escape");
            // Two frames let the first Escape close the popups before the check. The second Escape
            // then reaches the main menu and opens the exit confirmation.
            Engine.RunFrames(2);
            Assert.False(Shows("popup"));
            Do("key Escape");
            Until(() => Shows("popup ExitConfirmationPopup"));
        }

        [Fact]
        public void InboxAnswersRoomInvitesClanInvitesAndClanBattleRequests()
        {
            bob = Returning("Bob", "gb" + run, bobFb);
            LoginWithGoogle();

            // A room that has already started (vs AI).
            string vsAi = Json(Rest("room.join", Bob(("mode", "1"), ("type", "1"), ("diamond", "0"))))["room_id"].ToString();
            Rest("room.invite", Bob(("room_id", vsAi), ("invite_user_id", alice.ToString())));
            OpenInbox();
            Until(() => Shows("message: \"Bob invited you to play\""));
            // The time stamp must read "Today" then eight digits or colons and AM or PM, for
            // example "Today 03:07:45 PM".
            Assert.Matches("time: \"Today [0-9:]{8} [AP]M\"", Host.Show());
            Do("click " + FirstRow);
            Until(() => Shows("popup RoomStartedPopup"));
            // Dismissing the popup closes it at once, with no wait.
            Do("click PopupFactory/RoomStartedPopup/okayButton");
            Assert.False(Shows("popup RoomStartedPopup"));

            // A clan invite: Alice joins Bob's clan.
            var clan = Json(Rest("clan.create", Bob(("title", "Clan " + run))))["clan_id"].ToString();
            Rest("clan.invite", Bob(("invite_user_id", alice.ToString())));
            OpenInbox();
            Until(() => Shows("message: \"Bob invited you to join the clan Clan " + run + "\""));
            Do("click " + FirstRow);
            Until(() => Shows("popup ClanChatManagePopup") && Shows("popup ChatClanPopup") && Shows("clanName: \"Clan " + run + "\""));
            // Accepting the invite made Alice a member on the server, not only on screen.
            Assert.Equal(clan, Mine("user.getDetail")["clan_id"].ToString());
            Do("key Escape");
            Until(() => !Shows("popup ClanChatManagePopup"));

            // A clan battle request: Alice accepts and waits in the clan chat.
            string clanRoom = Json(Rest("clan.start", Bob(("type", "2"), ("battle_type", "2"), ("diamond", "10"))))["clan_room_id"].ToString();
            OpenInbox();
            Until(() => Shows("message: \"Bob requested a clan battle\""));
            Do("click " + FirstRow);
            // "2 joined" counts Bob and Alice, after Alice accepted from the inbox.
            Until(() => Shows("popup ClanChatManagePopup") && Shows("MemberJoinedCount: \"2 joined\""));
            // The room's request list on the server holds an entry with Alice's user id.
            Assert.Contains("{\"user_id\":" + alice + "}", Rest("clan.requestGetDetail", Bob(("clan_room_id", clanRoom))));
            Do("key Escape");

            // A waiting room: Alice takes a seat and waits with Bob.
            string online = Json(Rest("room.join", Bob(("mode", "1"), ("type", "2"), ("diamond", "10"))))["room_id"].ToString();
            Rest("room.invite", Bob(("room_id", online), ("invite_user_id", alice.ToString())));
            OpenInbox();
            Until(() => Shows("message: \"Bob invited you to play\""));
            Do("click " + FirstRow);
            // Accepting from the inbox also closes the notification screen.
            Until(() => Shows("popup PvpWaitingPopup") && !Shows("screen NotificationScreen"));
            Assert.Contains("\"user_name\":\"Alice\"", Rest("room.getDetail", Bob(("room_id", online))));
        }

        [Fact]
        public void StoreRefusesAnUnpaidPurchaseAndCreditsNothing()
        {
            // Has to run before the login so the new scene's InAppManager sets up the store
            // itself, instead of reusing a controller from an earlier test.
            NewStore();
            LoginWithGoogle();
            // Both store tests read 500 diamonds before any purchase.
            Until(() => Shows("diamondCount: \"500\""));
            Product failed = null;
            // A static hook, so it is cleared at the end of the test to keep the failure handler
            // out of later tests.
            InAppEventManager.PurchaseFailed = p => failed = p;

            Do("click ScreenFactory/MainMenuScreen/storeBtn");
            Assert.True(Shows("popup StorePopup"));
            Do("click PopupFactory/StorePopup/_jumboPackBtn");
            Until(() => failed != null);

            // The jumbo pack button buys the product with id "diamond_1500_pack".
            Assert.Equal("diamond_1500_pack", failed.definition.id);
            // Waits a second longer so a late credit would show up before the balance is checked
            // on screen, on the server and in achievements.
            Engine.RunSeconds(1f);
            Assert.True(Shows("diamondCount: \"500\""));
            Assert.Equal(500, (int)Mine("user.getDetail")["diamond"]);
            Assert.DoesNotContain("Big Spender", Rest("user.getAchievement", Me()));
            Do("click PopupFactory/StorePopup/backBtn");
            Assert.False(Shows("popup StorePopup"));
            InAppEventManager.PurchaseFailed = null;
        }

        [Fact]
        public void PaidPurchaseCreditsTheDiamondsAndTheAchievement()
        {
            NewStore();
            // Makes the purchasing module report purchases as paid for this test. Dispose turns it
            // off again.
            StandardPurchasingModule.SetPaidForTests(true);
            LoginWithGoogle();
            // The push token's registration sends back the diamonds it read before: let it pass first.
            PushReady();
            Until(() => Shows("diamondCount: \"500\""));

            Do("click ScreenFactory/MainMenuScreen/storeBtn");
            Do("click PopupFactory/StorePopup/__colossalPackBtn");
            // 500 + 5000 = 5500, so the colossal pack adds 5000 diamonds. The server must agree,
            // and the Big Spender achievement must be granted.
            Until(() => Shows("diamondCount: \"5500\""));

            Assert.Equal(5500, (int)Mine("user.getDetail")["diamond"]);
            Assert.Contains("\"title\":\"Big Spender\"", Rest("user.getAchievement", Me()));
        }

        [Fact]
        public void PushRegistersTheTokenAndEachMessageTypeReachesItsScreen()
        {
            bob = Returning("Bob", "gb" + run, bobFb);
            LoginWithGoogle();
            // Messages are sent only after the token is registered, because the comment on
            // PushReady ties registration to the message handler.
            PushReady();

            // Type 7 opens the leaderboard on its friends daily tab.
            Do("push notification_type=7");
            Until(() => Shows("popup LeaderBoardPopup") && Shows("popup FriendsDailyPopup"));
            Do("click PopupFactory/LeaderBoardPopup/btnBack");

            string clan = Json(Rest("clan.create", Bob(("title", "Clan " + run))))["clan_id"].ToString();
            // Type 2 with a clan id joins that clan, as the server check below shows.
            Do("push notification_type=2 clan_id=" + clan);
            Until(() => Shows("popup ClanChatManagePopup") && Shows("clanName: \"Clan " + run + "\""));
            Assert.Equal(clan, Mine("user.getDetail")["clan_id"].ToString());

            string clanRoom = Json(Rest("clan.start", Bob(("type", "2"), ("battle_type", "2"), ("diamond", "10"))))["clan_room_id"].ToString();
            Do("push notification_type=3 clan_room_id=" + clanRoom + " diamond=10 room_type=1 clan_match_type=2 friendly_battle_type=2");
            // While Alice waits in a clan battle, the leave clan button cannot be pressed.
            Until(() => Shows("MemberJoinedCount: \"2 joined\"") && Shows("leaveClanButton [button, not interactable]"));
            Assert.Contains("{\"user_id\":" + alice + "}", Rest("clan.requestGetDetail", Bob(("clan_room_id", clanRoom))));

            // Type 6 closes both clan popups.
            Do("push notification_type=6");
            Until(() => !Shows("popup ClanChatManagePopup") && !Shows("popup ChatClanPopup"));

            string online = Json(Rest("room.join", Bob(("mode", "2"), ("type", "2"), ("diamond", "50"))))["room_id"].ToString();
            // Type 1 with room and team fields seats Alice in Bob's room as the second player. It
            // also sets the game mode to Battle4Way.
            Do("push notification_type=1 room_id=" + online + " room_type=2 game_type=2 diamond=50 team_id=2");
            Until(() => Shows("popup TagTeamWaitingPopup") && Shows("_playerName[1]: \"Alice\""));
            Assert.Equal(GameMode.Battle4Way, GameManager.Main.gameMode);
        }

        [Fact]
        public void GatesEmptyListsAndRefusals()
        {
            // A guest is sent to the Google sign-in for the inbox and the leaderboards; the Google prompt leads back to
            // the login screen.
            LoginAsGuest();
            // A guest who presses the inbox button gets a Google sign-in prompt, not the
            // notification screen.
            Do("click ScreenFactory/MainMenuScreen/notificationBtn");
            Until(() => Shows("To view your notifications") && Shows("sign-in through Google"));
            Assert.False(Shows("screen NotificationScreen"));
            Do("click PopupFactory/FacebookConfirmationPopup/cancelButton");
            Do("click ScreenFactory/MainMenuScreen/leaderBoardBtn");
            Until(() => Shows("To view your game status"));
            // Accepting the prompt leaves the main menu for the login screen.
            Do("click PopupFactory/FacebookConfirmationPopup/okButton");
            Until(() => Shows("screen LoginScreen") && !Shows("screen MainMenuScreen"));

            // A Google player with no friends and an empty inbox.
            Engine.Reset();
            // Clears the saved login, so LoginWithGoogle goes through the login screen again.
            PlayerPrefs.DeleteAll();
            bob = Returning("Bob", "gb" + run, bobFb);
            // Removing FB_FRIENDS leaves the link with no friends to send, so the empty list
            // message shows.
            Environment.SetEnvironmentVariable("FB_FRIENDS", null);
            LoginWithGoogle();
            LinkFacebook();
            Do("click ScreenFactory/MainMenuScreen/friendListBtn");
            Until(() => Shows("You do not have any Friends right now!!"));
            Do("click PopupFactory/FriendsListPopup/backButton");
            OpenInbox();
            Until(() => Shows("You do not have any new notifications!!"));
            Do("click ScreenFactory/NotificationScreen/closeBtn");

            // An invite to a room dearer than Alice's diamonds, and a battle request of a clan that's not hers.
            Rest("user.update", Bob(("diamond", "5000")));
            string dear = Json(Rest("room.join", Bob(("mode", "1"), ("type", "2"), ("diamond", "1000"))))["room_id"].ToString();
            Rest("room.invite", Bob(("room_id", dear), ("invite_user_id", alice.ToString())));
            OpenInbox();
            Until(() => Shows("message: \"Bob invited you to play\""));
            Do("click " + FirstRow);
            Until(() => Shows("You don't have enough diamonds"));
            // Refused for lack of diamonds, Alice is not seated in Bob's room on the server.
            Assert.DoesNotContain("\"user_name\":\"Alice\"", Rest("room.getDetail", Bob(("room_id", dear))));
            PushReady();
            Do("push notification_type=3 clan_room_id=999999 diamond=10 room_type=1 clan_match_type=2 friendly_battle_type=1");
            Until(() => Shows("Oops!! the room has already begun"));

            // A Facebook account already linked to Bob is refused and signed out.
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            // A new Google id makes LoginWithGoogle create a new player, because the id no longer
            // equals "ga" + run. The Facebook id is set to Bob's, which is already linked.
            Environment.SetEnvironmentVariable("GPG_USER_ID", "gc" + run);
            Environment.SetEnvironmentVariable("FB_USER_ID", bobFb);
            LoginWithGoogle();
            Do("click ScreenFactory/MainMenuScreen/friendListBtn");
            Do("click PopupFactory/FacebookConfirmationPopup/okButton");
            Until(() => Shows("Oops!! sorry, You have already logged in with this facebook account"));
            // Two frames pass after the message, then the check is that Facebook was signed out,
            // nothing was linked and the loading popup is gone.
            Engine.RunFrames(2);
            Assert.False(Facebook.Unity.FB.IsLoggedIn);
            Assert.NotEqual(1, PlayerPrefs.GetInt("isFacebookUser"));
            Assert.False(Shows("popup LoadingPanelPopup"));
        }

        // ---------------------------------------------------------------- steps

        const string FirstRow = "ScreenFactory/NotificationScreen/ParentPanel/NotificationScreen.prefabButton(Clone)";

        /// <summary>A player who has played before (tutorial done), signed in with Google elsewhere; with a Facebook id, linked.</summary>
        (int id, string token) Returning(string name, string googleId, string facebookId = null)
        {
            // Login type 2 with a Google id; the reply gives the user id and token used for all of
            // that player's later calls.
            JObject login = Json(Rest("user.login", ("type", "2"), ("google_id", googleId), ("name", name)));
            var player = ((int)login["user_id"], (string)login["access_token"]);
            // Marks the tutorial as played. It stores a Facebook token only when an id is given,
            // and writes "" otherwise.
            Rest("user.update", ("user_id", player.Item1.ToString()), ("access_token", player.Item2), ("tutorial_played", "1"),
                ("facebook_access_token", facebookId == null ? "" : "fb-token-" + facebookId));
            return player;
        }

        /// <summary>Alice, a returning player, signs in with Google from the login screen.</summary>
        void LoginWithGoogle()
        {
            // Alice is recreated when she does not exist yet, or when a test has switched
            // GPG_USER_ID. Then the id the UI logs in with always matches the alice field.
            if (alice == 0 || Environment.GetEnvironmentVariable("GPG_USER_ID") != "ga" + run)
                alice = Returning("Alice", Environment.GetEnvironmentVariable("GPG_USER_ID")).id;
            StartSplash();
            Until(() => Shows("screen LoginScreen"));
            Do("click ScreenFactory/LoginScreen/googleLoginButton");
            // Waits until the saved userId is Alice's, so the menu that shows belongs to this
            // login and not to an earlier one.
            Until(() => Shows("screen MainMenuScreen") && PlayerPrefs.GetInt("userId") == alice);
        }

        /// <summary>
        /// Assumes the main menu is showing and not yet linked, so the friend button opens the
        /// Facebook confirmation. It waits for the flag and the loading popup to close.
        /// </summary>
        void LinkFacebook()
        {
            Do("click ScreenFactory/MainMenuScreen/friendListBtn");
            Do("click PopupFactory/FacebookConfirmationPopup/okButton");
            Until(() => PlayerPrefs.GetInt("isFacebookUser") == 1 && !Shows("popup LoadingPanelPopup"));
        }

        /// <summary>Until the push token is registered with the server (user.update), which comes with the message handler.</summary>
        void PushReady() =>
            Until(() => PlayerPrefs.GetString("FCMToken") != "" && (string)Mine("user.getDetail")["android_token"] == PlayerPrefs.GetString("FCMToken"));

        /// <summary>
        /// Closes an open inbox first, so the list is rebuilt and shows notifications sent since it
        /// was last opened.
        /// </summary>
        void OpenInbox()
        {
            if (Shows("screen NotificationScreen")) Do("click ScreenFactory/NotificationScreen/closeBtn");
            Do("click ScreenFactory/MainMenuScreen/notificationBtn");
            Until(() => Shows("screen NotificationScreen"));
        }

        /// <summary>
        /// A new start of the app: the store controller that an earlier test's InAppManager kept in its static field
        /// (a process holds one) is dropped, so that this scene's InAppManager initialises the store itself.
        /// </summary>
        static void NewStore()
        {
            // If either private static field cannot be found, GetField returns null and the
            // SetValue call throws.
            foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
                typeof(InAppManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Throws on text that is not a JSON object, which makes a test fail on an unexpected
        /// server reply.
        /// </summary>
        static JObject Json(string text) => JObject.Parse(text);

        (string, string)[] Bob(params (string, string)[] fields) =>
            new[] { ("user_id", bob.id.ToString()), ("access_token", bob.token) }.Concat(fields).ToArray();

        /// <summary>The server's answer to the local player's own call (read back, not shown).</summary>
        JObject Mine(string method) => Json(Rest(method, Me()));

        /// <summary>
        /// Fetches Bob's notifications with "0" as the last id seen.
        /// </summary>
        string BobsNotifications() => Rest("notification.get", Bob(("last_notification_id", "0")));
    }
}
