/*
 * Plays the room flows end to end as a fresh player per test: matches against AI, online tiers
 * with their diamond fees, waiting popups, the tier carousel, tag teams, Facebook friend invites
 * and invites accepted from the notification screen. Other players are made straight through REST
 * with Other, and their credentials are extended with With to join, invite or inspect rooms from
 * the server's side while the game is driven through Do, Shows and Until. The constructor gives
 * each test a new device and Google id, and Dispose restores the device and clears the sign-in
 * settings so nothing carries over. Several tests restart the game with Engine.Reset and
 * StartSplash to run a second flow under the same player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tellazo.Session;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>Rooms: play vs AI, online rooms and their waiting popups, invites (jobs 8, 9, 10).</summary>
    public class RoomTests : GameTest, IDisposable
    {
        /// <summary>
        /// The real device id is saved before the constructor replaces it, so Dispose can put it
        /// back.
        /// </summary>
        readonly string device = SystemInfo.deviceUniqueIdentifier;
        /// <summary>
        /// Every sign-in setting a test here may set; Dispose clears all of them.
        /// </summary>
        static readonly string[] Settings = { "GPG_USER", "GPG_USER_ID", "FB_USER", "FB_USER_ID", "FB_FRIENDS" };

        public RoomTests(GameFixture fixture) : base(fixture)
        {
            // Each test plays a new player of its own: a device (guest) and sign-in ids never used before.
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            SystemInfo.deviceUniqueIdentifier = "rooms-" + id;
            Environment.SetEnvironmentVariable("GPG_USER", "Gina");
            Environment.SetEnvironmentVariable("GPG_USER_ID", "g-" + id);
        }

        public void Dispose()
        {
            // Dispose also resets GAME_SERVER_URL, because some tests point it at a dead address
            // mid-flow.
            SystemInfo.deviceUniqueIdentifier = device;
            foreach (string name in Settings) Environment.SetEnvironmentVariable(name, null);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
        }

        /// <summary>
        /// The session of the room the local player last joined, read fresh on each access.
        /// </summary>
        static SessionInitData Session => RoomManager.Main.SessionInitData;

        /// <summary>
        /// The local player's teammates, including the local player.
        /// </summary>
        static List<TeamPlayerInfo> MyTeam => ((TeamInitInfo)Session.myTeam).Teammates;

        /// <summary>
        /// One entry per opposing team, each listing its own teammates.
        /// </summary>
        static List<TeamInitInfo> Opponents => Session.opponentTeam.Cast<TeamInitInfo>().ToList();

        /// <summary>Another player, logged in as a guest on a device of their own: their REST credentials.</summary>
        (string, string)[] Other(string name, params (string, string)[] fields)
        {
            // A type "3" login with a device token made up on the spot creates a new guest under
            // the given name.
            var login = JObject.Parse(Rest("user.login", ("type", "3"), ("device_token", "other-" + Guid.NewGuid().ToString("N")), ("name", name)));
            // The result puts user_id and access_token first, then any extra fields, ready to pass
            // as REST parameters.
            return new[] { ("user_id", (string)login["user_id"]), ("access_token", (string)login["access_token"]) }.Concat(fields).ToArray();
        }

        /// <summary>
        /// Adds request fields to credentials that Other returned, keeping the credentials first.
        /// </summary>
        static (string, string)[] With((string, string)[] who, params (string, string)[] fields) => who.Concat(fields).ToArray();

        /// <summary>
        /// Waits for RoomScreen before clicking the tier, but not for what the tier click opens;
        /// callers wait for that themselves.
        /// </summary>
        void OpenTier(string modeButton, string tierButton)
        {
            Do("click ScreenFactory/MainMenuScreen/" + modeButton);
            Until(() => Shows("screen RoomScreen"));
            Do("click ScreenFactory/RoomScreen/" + tierButton);
        }

        [Fact]
        public void PlayVsAiReachesGamePlayInBothModes()
        {
            LoginAsGuest();
            Do("click ScreenFactory/MainMenuScreen/gw_PlayerVsAiBtn");
            Until(() => Shows("screen GamePlayScreen"));
            Assert.Equal(GameMode.GangWars, Session.GameMode);
            Assert.Equal(GameType.PlayerVsAI, Session.GameType);
            // Room status 1 on the server means the room has already started, which the other
            // tests also wait on.
            var room = JObject.Parse(Rest("room.getDetail", Me(("room_id", Session.RoomId.ToString()))));
            Assert.Equal(1, (int)room["room_detail"]["room_status"]);
            Assert.Equal(Session.PlayerId, Assert.Single(MyTeam).playerId);
            Assert.Equal(new[] { "A1", "A2", "A3", "A4", "AK" }, MyTeam[0].controllebleGangsterNames);
            Assert.Equal("Bot 1", Assert.Single(Assert.Single(Opponents).Teammates).playerName);

            // Engine.Reset and StartSplash restart the game, and the same player runs the second
            // mode.
            Engine.Reset();
            StartSplash();
            Until(() => Shows("screen MainMenuScreen"));
            Do("click ScreenFactory/MainMenuScreen/bw_PlayerVsAiBtn");
            Until(() => Shows("screen GamePlayScreen"));
            Assert.Equal(GameMode.Battle4Way, Session.GameMode);
            Assert.Equal(3, Opponents.Count);
            // Each opponent's seat on the board, seen from the local player's side.
            Assert.Equal(Opponents.Select(t => t.Teammates[0].playerId).OrderBy(x => x), Session.opponentTeamPositionIndex.Keys.OrderBy(x => x));
            // Three opponents take the three board positions 1, 2 and 3, one each.
            Assert.Equal(new[] { 1, 2, 3 }, Session.opponentTeamPositionIndex.Values.OrderBy(x => x));
        }

        [Fact]
        public void TwoPlayersJoinTheSameOnlineTierAndBothReachTheMatch()
        {
            LoginPastTheTutorial();
            var rival = Other("Rival");
            // The rival joins by REST before the player opens the tier, so the player's join lands
            // in the rival's room, as the room id check below shows.
            int roomId = (int)JObject.Parse(Rest("room.join", With(rival, ("mode", "1"), ("type", "2"), ("diamond", "10"), ("room_id", "0"))))["room_id"];

            OpenTier("gw_PlayerVsPlayerBtn", "noviceRoomBtn");
            // The wait ends only once both the popup and the rival's name are shown, so the rival
            // was listed while waiting.
            Until(() => Shows("popup PvpWaitingPopup") && Shows("]: \"Rival\""));
            Assert.True(Shows("]: \"Guest User\""));
            Assert.True(Shows("Waiting for players to join.."));
            // Host.Show() returns the whole UI dump, and the popup's timer text is matched against
            // 0:00 to 0:02.
            Assert.Matches(@"timerText: ""0:0[0-2]""", Host.Show());

            Until(() => Shows("screen GamePlayScreen"));
            Assert.Equal(roomId, Session.RoomId);
            Assert.Equal(GameType.PlayerVsPlayer, Session.GameType);
            Assert.Equal("Novice", Session.RoomType);
            Assert.Equal(100, Session.treasure);
            var everyone = MyTeam.Concat(Opponents.SelectMany(t => t.Teammates)).ToList();
            // Ten players in total across the local team and every opposing team.
            Assert.Equal(10, everyone.Count);
            Assert.Contains(everyone, p => p.playerName == "Rival");
            // The rival's side of the same room has started too, and the fee was paid.
            var room = JObject.Parse(Rest("room.getDetail", With(rival, ("room_id", roomId.ToString()))));
            Assert.Equal(1, (int)room["room_detail"]["room_status"]);
            // 490 is the 500 diamonds a new guest reports in PublicCallTests less a fee of 10, the
            // same fee the rival's join named.
            Assert.Equal(490, (int)JObject.Parse(Rest("user.getDetail", Me()))["diamond"]);
        }

        [Fact]
        public void TooFewDiamondsAreRefusedAndLeavingTheWaitingRoomGivesTheSeatAndFeeBack()
        {
            LoginPastTheTutorial();
            // Forty diamonds are set on the server so that the semi-pro tier is refused and the
            // novice tier still fits.
            Rest("user.update", Me(("diamond", "40")));
            OpenTier("bw_PlayerVsPlayerBtn", "semiProRoomBtn");
            Until(() => Shows("You don't have enough diamonds"));
            // A refused tier must not open any waiting popup.
            Assert.False(Shows("WaitingPopup"));
            Do("click PopupFactory/WarningPopup/btn");

            // The refusal unlocked the tiers: a cheaper one joins the rival's room.
            var rival = Other("Rival");
            int roomId = (int)JObject.Parse(Rest("room.join", With(rival, ("mode", "2"), ("type", "2"), ("diamond", "10"), ("room_id", "0"))))["room_id"];
            // RoomScreen is still open after the warning, so the novice tier can be clicked
            // without opening the mode again.
            Do("click ScreenFactory/RoomScreen/noviceRoomBtn");
            Until(() => Shows("popup TagTeamWaitingPopup") && Shows("Rival"));
            Assert.Equal(roomId, Session.RoomId);
            Do("click PopupFactory/TagTeamWaitingPopup/leaveGame");
            Until(() => !Shows("TagTeamWaitingPopup") && Shows("screen MainMenuScreen"));

            var room = JObject.Parse(Rest("room.getDetail", With(rival, ("room_id", roomId.ToString()))));
            Assert.DoesNotContain(room["room_players"], p => (string)p["user_name"] == "Guest User");
            // The balance is back to 40, so leaving refunded the novice fee.
            Assert.Equal(40, (int)JObject.Parse(Rest("user.getDetail", Me()))["diamond"]);
            // The room starts without the player who left.
            Until(() => (int)JObject.Parse(Rest("room.getDetail", With(rival, ("room_id", roomId.ToString()))))["room_detail"]["room_status"] == 1);
            // RunUntil returns false when GamePlayScreen does not appear within one second, so the
            // player who left is not pulled into the match.
            Assert.False(Engine.RunUntil(() => Shows("screen GamePlayScreen"), 1f));
        }

        [Fact]
        public void TheTierCarouselScrollsAndTheBackKeyAndTheLoginGateCloseTheWay()
        {
            LoginPastTheTutorial();
            Do("click ScreenFactory/MainMenuScreen/gw_PlayerVsPlayerBtn");
            Until(() => Shows("screen RoomScreen"));
            Do("click ScreenFactory/RoomScreen/_moveNextBtn");
            // After one step both arrows show; after a second step the next arrow is gone, so the
            // carousel holds three tiers.
            Assert.True(Shows("RoomScreen/_moveNextBtn") && Shows("RoomScreen/_movePreviousBtn"));
            Do("click ScreenFactory/RoomScreen/_moveNextBtn");
            Assert.False(Shows("RoomScreen/_moveNextBtn"));
            Do("click ScreenFactory/RoomScreen/_movePreviousBtn");
            Do("click ScreenFactory/RoomScreen/_movePreviousBtn");
            // Two steps back reach the first tier, where the previous arrow is hidden.
            Assert.False(Shows("RoomScreen/_movePreviousBtn"));
            // The Escape key closes RoomScreen just as a back button would.
            Do("key Escape");
            Until(() => !Shows("screen RoomScreen"));

            // A guest may play online, but not in a tag team.
            Do("click ScreenFactory/MainMenuScreen/_tagTeam");
            Until(() => Shows("To play tag team"));
            Assert.False(Shows("screen RoomScreen"));
        }

        [Fact]
        public void TagTeamPlaysTwoTeamsOfTwo()
        {
            // A Google login is used here because the tag-team button refuses guests, as the
            // previous test shows.
            LoginPastTheTutorial(google: true);
            OpenTier("_tagTeam", "noviceRoomBtn");
            Until(() => Shows("popup TagTeamWaitingPopup"));
            // The tag-team waiting popup hides the team 3 label, since a tag-team room has two
            // teams.
            Assert.False(Engine.Find("PopupFactory/TagTeamWaitingPopup/team3Text").activeSelf);
            Until(() => Shows("screen GamePlayScreen"));
            Assert.Equal(GameType.Clan_Tag, Session.GameType);
            Assert.Equal(2, MyTeam.Count);
            Assert.Equal(2, Assert.Single(Opponents).Teammates.Count);
            // Partners share the team's pieces; the other team sits at one board position.
            Assert.Equal(MyTeam[0].controllebleGangsterNames, MyTeam[1].controllebleGangsterNames);
            // Every opposing player maps to the same board position, since they form a single
            // team.
            Assert.Single(Session.opponentTeamPositionIndex.Values.Distinct());
        }

        /// <summary>Logs in past the tutorial and links Facebook, with a friend "Pal" who plays: Pal's REST credentials.</summary>
        (string, string)[] LinkFacebookWithAFriend(bool google = false)
        {
            // The device id is unique per test, so Pal's Facebook token and the player's Facebook
            // ids do not clash with other tests.
            string id = SystemInfo.deviceUniqueIdentifier;
            var pal = Other("Pal");
            // Pal's account gets a Facebook token through REST, so Pal can appear in the player's
            // friend list.
            Rest("user.update", With(pal, ("facebook_access_token", "fb-token-pal-" + id)));
            Environment.SetEnvironmentVariable("FB_USER_ID", "fb-" + id);
            // The friend list gives one friend, id "pal-" plus the device id, named Pal.
            Environment.SetEnvironmentVariable("FB_FRIENDS", "pal-" + id + ":Pal");
            LoginPastTheTutorial(google);
            Do("click ScreenFactory/MainMenuScreen/friendListBtn");
            Until(() => Shows("popup FacebookConfirmationPopup"));
            Do("click PopupFactory/FacebookConfirmationPopup/okButton");
            // The wait lasts until the saved Facebook flag is 1 and the confirmation popup has
            // closed, so the link has finished.
            Until(() => PlayerPrefs.GetInt("isFacebookUser") == 1 && !Shows("popup FacebookConfirmationPopup"));
            return pal;
        }

        [Fact]
        public void InviteAFriendIntoTheWaitingRoom()
        {
            var pal = LinkFacebookWithAFriend();
            OpenTier("gw_PlayerVsPlayerBtn", "noviceRoomBtn");
            // The path of a friend row cloned into the waiting popup's panel; a row is located by
            // the _name text beneath it.
            const string row = "PopupFactory/PvpWaitingPopup/ParentPanel/PvpWaitingPopup.friendlistPrefab(Clone)";
            Until(() => Shows(row + "/_name: \"Pal\""));
            Do("click " + row + "/inviteBtn");
            Until(() => Shows("Invited to game Successfully!!"));
            // A friend who has been invited no longer offers an invite button.
            Assert.False(Shows(row + "/inviteBtn"));

            // The friend finds the invite among their notifications and accepts it.
            var invite = JObject.Parse(Rest("notification.get", With(pal, ("last_notification_id", "0"), ("content_type", "0"))))["content"]
                .Single(n => (int)n["notification_type"] == 1);
            Assert.Equal(Session.RoomId, (int)invite["data"]["room_id"]);
            var answer = JObject.Parse(Rest("room.respond", With(pal, ("room_id", (string)invite["data"]["room_id"]),
                ("team_id", (string)invite["data"]["team_id"]), ("type", "1"))));
            Assert.Equal(1, (int)answer["status"]);

            Until(() => Shows("]: \"Pal\""));
            // Once Pal has joined, Pal's friend row is no longer offered.
            Assert.False(Shows(row + "/_name"));
            Until(() => Shows("screen GamePlayScreen"));
            Assert.Contains(MyTeam, p => p.playerName == "Pal");
        }

        /// <summary>Leaves a waiting room with friend rows, then waits in a new one that a rival joins.</summary>
        void LeaveThenWaitWithARival(string popup, string modeButton, string mode, string nextModeButton)
        {
            OpenTier(modeButton, "noviceRoomBtn");
            // The wait for Pal's row shows the popup lists friends before the player leaves.
            Until(() => Shows(popup + ".friendlistPrefab(Clone)/_name: \"Pal\""));
            Do("click PopupFactory/" + popup + "/leaveGame");
            Until(() => !Shows("WaitingPopup") && Shows("screen MainMenuScreen"));
            // The rival joins by REST after the player left, so the player's next join lands in
            // the rival's room.
            Rest("room.join", With(Other("Rival"), ("mode", mode), ("type", "2"), ("diamond", "10"), ("room_id", "0")));
            OpenTier(nextModeButton, "noviceRoomBtn");
            // Only "WaitingPopup" is matched, because the next mode may open a different waiting
            // popup than the one that was left.
            Until(() => Shows("WaitingPopup") && Shows("]: \"Rival\""));
        }

        [Fact]
        public void AFacebookPlayerWhoLeftAWaitingRoomReachesTheNextMatch()
        {
            LinkFacebookWithAFriend(google: true);
            LeaveThenWaitWithARival("PvpWaitingPopup", "gw_PlayerVsPlayerBtn", "1", "gw_PlayerVsPlayerBtn");
            Until(() => Shows("screen GamePlayScreen"));

            // After a tag-team wait, a Battle 4 Way wait shows its team 3 and 4 labels again.
            Engine.Reset();
            StartSplash();
            // The main menu alone is not enough: the wait lasts until the tutorial mode is off
            // before frames run and buttons are clicked.
            Until(() => Shows("screen MainMenuScreen") && !GameManager.Main.IsTutorialMode);
            Engine.RunFrames(2);
            // The tag-team wait is left and the next wait is in Battle 4 Way, which opens the same
            // TagTeamWaitingPopup.
            LeaveThenWaitWithARival("TagTeamWaitingPopup", "_tagTeam", "2", "bw_PlayerVsPlayerBtn");
            // Leaving a tag-team wait hid these labels; the Battle 4 Way wait must show them
            // again.
            Assert.True(Engine.Find("PopupFactory/TagTeamWaitingPopup/team3Text").activeSelf);
            Assert.True(Engine.Find("PopupFactory/TagTeamWaitingPopup/team4Text").activeSelf);
            Until(() => Shows("screen GamePlayScreen"));
        }

        /// <summary>Waits with the friend's row shown, loses the connection, retries the login and waits again: the row is back.</summary>
        void RetryTheLoginWhileWaiting(string popup, string modeButton)
        {
            string row = popup + ".friendlistPrefab(Clone)/_name: \"Pal\"";
            OpenTier(modeButton, "noviceRoomBtn");
            Until(() => Shows(row));
            // Pointing the game at an address with no server makes its next request fail and opens
            // the disconnection popup.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
            Until(() => Shows("popup InternetDisconnectionPopupMain"));
            // The URL is restored before "yes" is answered, so the retried login reaches the
            // server.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
            Do("dialog yes");
            Until(() => Shows("screen MainMenuScreen") && !GameManager.Main.IsTutorialMode);
            Engine.RunFrames(2);
            OpenTier(modeButton, "noviceRoomBtn");
            // After the retry the same friend row must appear again in a newly opened waiting
            // popup.
            Until(() => Shows(row));
        }

        [Fact]
        public void AfterARetriedLoginTheWaitingRoomsListTheFriendAgain()
        {
            LinkFacebookWithAFriend();
            RetryTheLoginWhileWaiting("PvpWaitingPopup", "gw_PlayerVsPlayerBtn");
            Engine.Reset();
            StartSplash();
            Until(() => Shows("screen MainMenuScreen") && !GameManager.Main.IsTutorialMode);
            Engine.RunFrames(2);
            // The second round opens Battle 4 Way, whose wait uses TagTeamWaitingPopup, after a
            // full restart of the game.
            RetryTheLoginWhileWaiting("TagTeamWaitingPopup", "bw_PlayerVsPlayerBtn");
        }

        [Fact]
        public void AnInvitedPlayerJoinsFromTheInboxUnlessTheRoomHasStarted()
        {
            LoginPastTheTutorial(google: true);
            var host = Other("Hoster");
            string me = PlayerPrefs.GetInt("userId").ToString();
            // The host's room must have started before the invite is opened, which the wait on
            // room status 1 below ensures.
            int started = (int)JObject.Parse(Rest("room.join", With(host, ("mode", "2"), ("type", "2"), ("diamond", "50"), ("room_id", "0"))))["room_id"];
            Rest("room.invite", With(host, ("room_id", started.ToString()), ("invite_user_id", me)));
            Until(() => (int)JObject.Parse(Rest("room.getDetail", With(host, ("room_id", started.ToString()))))["room_detail"]["room_status"] == 1);

            Do("click ScreenFactory/MainMenuScreen/notificationBtn");
            const string row = "ScreenFactory/NotificationScreen/ParentPanel/NotificationScreen.prefabButton(Clone)";
            Until(() => Shows(row + "/message: \"Hoster invited you to play\""));
            Do("click " + row);
            // An invite to a room that has started opens RoomStartedPopup and no waiting popup.
            Until(() => Shows("popup RoomStartedPopup"));
            Assert.False(Shows("WaitingPopup"));
            Do("click PopupFactory/RoomStartedPopup/okayButton");

            // The restart clears the first invite flow before a second room is made for a new
            // invite.
            Engine.Reset();
            StartSplash();
            Until(() => Shows("screen MainMenuScreen"));
            // The join answer gives the room and team that the invited player is expected to end
            // up in.
            var join = JObject.Parse(Rest("room.join", With(host, ("mode", "1"), ("type", "2"), ("diamond", "10"), ("room_id", "0"))));
            Rest("room.invite", With(host, ("room_id", (string)join["room_id"]), ("invite_user_id", me)));
            Do("click ScreenFactory/MainMenuScreen/notificationBtn");
            Until(() => Shows(row + "/message: \"Hoster invited you to play\""));
            Do("click " + row);
            Until(() => Shows("popup PvpWaitingPopup") && Shows("Hoster"));
            Until(() => Shows("screen GamePlayScreen"));
            Assert.Equal((int)join["room_id"], Session.RoomId);
            // Matching team ids show the invited player joined the host's team, which is why
            // Hoster is listed on the player's own team.
            Assert.Equal((string)join["team_id"], Session.TeamId);
            Assert.Equal("Novice", Session.RoomType);
            Assert.Contains(MyTeam, p => p.playerName == "Hoster");
        }
    }
}
