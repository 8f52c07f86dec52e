using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketIOClient.Common;
using Tellazo.Session;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The match (jobs 27-35): entering it, throwing, the other players' turns, chat, the tutorial, the end, sharing,
    /// replacement and connection, leaving; and the move rules they rest on. Vs AI matches are played in Gang Wars;
    /// the turns that need exact moves in a Battle 4 Way table of four, where the test plays the three other seats.
    /// </summary>
    public class MatchTests : GameTest, IDisposable
    {
        const string Screens = "ScreenFactory/", Popups = "PopupFactory/", Menu = "ScreenFactory/MainMenuScreen/";
        const string Picker = "PopupFactory/GangsterSelectionPopup/gangsterButton";
        readonly string device = SystemInfo.deviceUniqueIdentifier;
        readonly List<Rival> rivals = new List<Rival>();

        public MatchTests(GameFixture fixture) : base(fixture)
        {
            // Each test plays a new player of its own.
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            SystemInfo.deviceUniqueIdentifier = "match-" + id;
            Environment.SetEnvironmentVariable("GPG_USER", "Gina");
            Environment.SetEnvironmentVariable("GPG_USER_ID", "g-" + id);
        }

        public void Dispose()
        {
            foreach (Rival rival in rivals) rival.Dispose();
            SystemInfo.deviceUniqueIdentifier = device;
            Environment.SetEnvironmentVariable("GPG_USER", null);
            Environment.SetEnvironmentVariable("GPG_USER_ID", null);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
        }

        static SessionInitData Session => RoomManager.Main.SessionInitData;

        static GangsterBase Piece(string id) => Engine.Find("Ganster" + id).GetComponent<GangsterBase>();

        /// <summary>The local player's shells are offered (its turn, nothing left to show of the turns before).</summary>
        static bool Offered => Engine.Find(Screens + "ShellMechanismScreen").activeSelf;

        static bool Visible(string path) => Engine.Find(path) != null && Engine.Find(path).activeInHierarchy;

        static string Text(string path) => Engine.Find(path).GetComponent<UnityEngine.UI.Text>().text;

        /// <summary>A Gang Wars match against the AI, up to its first turn on the screen.</summary>
        void EnterGangWarsVsAi()
        {
            LoginPastTheTutorial();
            Do("click " + Menu + "gw_PlayerVsAiBtn");
            Until(() => Shows("screen GamePlayScreen") && !Shows("screen LoadingScreen"));
        }

        /// <summary>
        /// A Battle 4 Way table of four: the local player opens an online room from the room screen (pieces A, it plays
        /// first) and three rivals played by the test fill it (Ann B, Ben C, Cid D, in that order after it).
        /// </summary>
        void EnterTableOfFour(bool google = false, string server = null)
        {
            LoginPastTheTutorial(google);
            Do("click " + Menu + "bw_PlayerVsPlayerBtn");
            Until(() => Shows("screen RoomScreen"));
            Do("click ScreenFactory/RoomScreen/professionalRoomBtn");
            Until(() => Session.RoomId != 0);
            foreach (string name in new[] { "Ann", "Ben", "Cid" }) rivals.Add(new Rival(server ?? Fixture.ServerUrl, name));
            Until(() => Shows("screen GamePlayScreen") && !Shows("screen LoadingScreen"));
            Assert.All(rivals, r => Assert.Equal(Session.RoomId, r.RoomId));
            foreach (Rival rival in rivals) rival.Sit();
        }

        Rival Ann => rivals[0];

        /// <summary>
        /// The local player's next throw, with the value the shells show: the throw's animations end in
        /// ShellMechanics.OnShellAnimationDone with it (1-4, or 10 for five shells up). A tap draws it at random.
        /// </summary>
        static void Throw(int value)
        {
            Until(() => Offered);
            ShellMechanics.Main.OnShellAnimationDone(value);
        }

        static string[] Selectable() =>
            Resources.FindObjectsOfTypeAll<GangsterBase>().Where(g => g.IsSelectable && g.gameObject.activeInHierarchy).Select(g => g.GangsterID).OrderBy(x => x).ToArray();

        static int[] PickerButtons() =>
            Enumerable.Range(1, 5).Where(i => Engine.Find(Picker + i).GetComponent<UnityEngine.UI.Button>().interactable).ToArray();

        static string Warning() => Shows("popup WarningSmallPopup") ? Host.Show().Split('\n').First(l => l.Contains("WarningSmallPopup/")) : null;

        // ------------------------------------------------------------ one test a job

        [Fact]
        public void EnteringAMatchSeatsBothTeamsJoinsTheSocketAndTheFirstTurnSetsUpTheScreen()
        {
            EnterGangWarsVsAi();
            Assert.Equal(GameType.PlayerVsAI, Session.GameType);
            // Both teams at home: the local pieces before tile 1, the other team's past tile 36.
            foreach (string id in new[] { "A1", "A2", "A3", "A4", "AK" }) Assert.Equal(0, Piece(id).CurrentTileID);
            foreach (string id in new[] { "B1", "B2", "B3", "B4", "BK" }) Assert.Equal(37, Piece(id).CurrentTileID);
            // The first turn (sent on the socket's join) put the players on the screen, its sound on, its timer running.
            Assert.True(Shows("_myTeamParentPanel/Player Guest User/_playerName: \"Guest User\""));
            Assert.True(Shows("_opponentTeamParentPlayer/Player Bot 1/_playerName: \"Bot 1\""));
            Assert.True(Shows("RoomId: \"" + Session.RoomId + "\""));
            Assert.True(Shows("sound Gameplay [playing]"));
            Assert.False(Visible(Screens + "GamePlayScreen/_chat"));
            // The local player sat first: the marker is on it and its shells are offered.
            Assert.True(Shows("Player Guest User/_indicator [shown]"));
            Assert.True(Offered);
            string Timer() => System.Text.RegularExpressions.Regex.Match(Host.Show(), "_timmerText: \"(\\d+)\"").Groups[1].Value;
            Until(() => Timer() != "");
            int shown = int.Parse(Timer());
            Engine.RunSeconds(2f);
            Assert.Equal((shown - 2).ToString(), Timer());
        }

        [Fact]
        public void SessionsRestartedInOneFrameJoinAgainAndPlayTheTurns()
        {
            EnterGangWarsVsAi();
            SessionsManager.Main.RestartSessions();
            // The new sessions play on: a 2 moves no piece, the AI plays, and the shells come back.
            Throw(2);
            Until(() => !Offered);
            Until(() => Offered);
        }

        [Fact]
        public void ATapThrowsTheShellsShowsTheValueAndAOneLetsThePlayerPickThePieceThatLeavesHome()
        {
            EnterGangWarsVsAi();
            Time.timeScale = 3f; // the animations run faster
            // Tap until a 1 comes up: anything else leaves every piece at home and passes the turn.
            for (int throws = 0; ; throws++)
            {
                Assert.True(throws < 40, "no 1 in 40 throws");
                Until(() => Offered);
                Do("click ScreenFactory/ShellMechanismScreen/ShellPanelButton");
                Until(() => !Offered);
                string value = Text(Screens + "GamePlayScreen/_shellValueText");
                Assert.Contains(value, new[] { "1", "2", "3", "4", "10" });
                if (value == "1") break;
                Until(() => Text(Screens + "GamePlayScreen/_shellValueText") == "");
                Assert.All(new[] { "A1", "A2", "A3", "A4", "AK" }, id => Assert.Equal(0, Piece(id).CurrentTileID));
            }
            // All five may leave home: pieces and picker buttons are offered; the boss is on the last button.
            Assert.Equal(new[] { "A1", "A2", "A3", "A4", "AK" }, Selectable());
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, PickerButtons());
            Do("click " + Picker + "3");
            Until(() => Piece("A3").CurrentTileID == 1);
            Until(() => Selectable().Length == 0 && PickerButtons().Length == 0);
            Assert.Equal(Engine.Find("GangwarsBoard/Tile1").transform.position, Piece("A3").transform.position);
        }

        [Fact]
        public void OtherPlayersTurnsShowTheirThrowMoveAndKillAndTheMarkerTimerPointsAndStandingsFollow()
        {
            EnterTableOfFour();
            Time.timeScale = 4f; // the animations run faster
            Do("click ScreenFactory/GamePlayScreen/standingsButton");
            Ann.Plays(("B1", 1), ("B1", 10), ("B1", 3));
            Throw(1);
            Do("click GansterA1");
            // Ann's piece enters at her own start, board tile 5 (her step 1).
            Until(() => Piece("B1").CurrentTileID == 1);
            Until(() => Piece("B1").transform.position == Engine.Find("Battle4WayBoard/Tile5").transform.position);
            Throw(1);
            Do("click GansterA1");
            Until(() => Piece("A1").CurrentTileID == 2);
            // Ann's five shells up are shown as the bonus; her piece walks 10.
            Until(() => Shows("_shellText: \"5 + 5 Bonus\""));
            Until(() => Piece("B1").CurrentTileID == 11);
            Throw(1);
            Do("click GansterA2");
            // Ann walks 3 more, onto the local piece (her step 14 is the local step 2): it is shot and sent home.
            Until(() => Piece("B1").CurrentTileID == 14);
            Until(() => Piece("A1").CurrentTileID == 0);
            Assert.Equal(Piece("A1").InitialPosition, Piece("A1").transform.position);
            // The marker comes back to the local player, the standings put Ann first with her kill.
            Until(() => Offered);
            Assert.True(Shows("Player Guest User/_indicator [shown]"));
            Assert.False(Shows("Player Ann/_indicator"));
            Until(() => Shows("_ranklist(Clone)/_playerName: \"Ann\""));
            string[] lines = Host.Show().Split('\n');
            int row = Array.FindIndex(lines, l => l.EndsWith("_ranklist(Clone)/_playerName: \"Ann\""));
            Assert.EndsWith("_rank: \"1\"", lines[row - 1]);
            Assert.EndsWith("_playerPoints: \"10\"", lines[row + 1]);
            Assert.True(Shows("GamePlayScreen/_points: \"0\""));
            // The timer runs down; without a throw the server passes the turn when its time is up, and the player is told.
            // Its time runs from when the game could have shown it (the turns before played back at normal speed, not 4x).
            Engine.RunSeconds(8f);
            Assert.Matches("_timmerText: \"[0-2]\"", Host.Show());
            Assert.False(Engine.RunUntil(() => Shows("popup TurnMissWarningPopup"), 8f));
            Until(() => Shows("popup TurnMissWarningPopup"), 40f);
            Assert.False(Offered);
            Do("click PopupFactory/TurnMissWarningPopup/okayButton");
            Assert.False(Shows("TurnMissWarningPopup"));
            // With the standings open, the back key asks to leave the match.
            Do("key Escape");
            Until(() => Shows("popup ExitConfirmationPopup"));
        }

        [Fact]
        public void QuickChatGoesToEveryoneAndShowsAsABubbleOverAPieceOfTheSender()
        {
            EnterTableOfFour();
            Assert.True(Visible(Screens + "GamePlayScreen/_chat"));
            Do("click ScreenFactory/GamePlayScreen/_chat/chatButton");
            Until(() => Shows("popup PrefinedChatMsgListPopup"));
            Do("click PopupFactory/PrefinedChatMsgListPopup/msgButton1");
            Assert.False(Shows("PrefinedChatMsgListPopup"));
            Until(() => Shows("/Text: \"Well Played !!\""));
            Assert.Matches("text GansterA[1-4K]/MsgContainer/Message 0/Text: \"Well Played !!\"", Host.Show());
            Until(() => Ann.Heard.Contains(0));
            Assert.Contains(0, rivals[2].Heard);
            rivals[1].Says(1);
            Until(() => Shows("/Text: \"Help Me !!\""));
            Assert.Matches("text GansterC[1-4K]/MsgContainer/Message 0/Text: \"Help Me !!\"", Host.Show());
            // The bubble goes away by itself.
            Engine.RunSeconds(3f);
            Assert.DoesNotContain("Help Me !!", Host.Show());
        }

        [Fact]
        public void TheTutorialExplainsTheRulesScriptsTheThrowsAndLeadsFromGangWarsToBattle4Way()
        {
            LoginAsGuest();
            Until(() => Visible(Menu + "tutorialFb"));
            Do("click " + Menu + "tutorialFb/tutorialFbBtn");
            Do("click " + Menu + "_gangWarBtnSelected");
            Do("click " + Menu + "gw_PlayerVsAiBtn");
            Until(() => Shows("popup TutorialPopup") && Shows("Heading: \"How to Play - Gang Wars\""));
            Assert.True(Shows("The Objective"));
            Do("click PopupFactory/TutorialPopup/nextButton");
            Assert.True(Shows("buttonText: \"Finish\""));
            // The match waits for the rules: no turn yet, so no shells.
            Engine.RunSeconds(1f);
            Assert.False(Offered);
            Do("click PopupFactory/TutorialPopup/nextButton");
            Assert.False(Shows("TutorialPopup"));

            // The shells glow with their hint; the throws are 3, 1, 10, 2, 2, and a tap on a piece not offered says so.
            Until(() => Offered);
            Assert.True(Visible("ShellMechanismPrefab/tutorialRoolTheDicePanel"));
            var values = new List<string>();
            for (int i = 0; i < 5; i++)
            {
                Until(() => Offered || Shows("popup TutorialOneCompletePopup"));
                if (!Offered) break;
                Do("click ScreenFactory/ShellMechanismScreen/ShellPanelButton");
                Until(() => !Offered);
                values.Add(Text(Screens + "GamePlayScreen/_shellValueText"));
                if (Selectable().Length > 1)
                {
                    Until(() => Visible(Popups + "GangsterSelectionPopup/tutorialChosePanel"));
                    Do("click " + Picker + "1");
                }
            }
            Assert.Equal(new[] { "3", "1", "10", "2", "2" }, values);
            // After the last scripted throw the first part is over; it goes back to the menu for Battle 4 Way.
            Until(() => Shows("popup TutorialOneCompletePopup"));
            Assert.Equal(15, Piece("A1").CurrentTileID);
            Assert.True(GameManager.Main.IsGangwarsTutorialDone);
            Do("click PopupFactory/TutorialOneCompletePopup/_nextButton");
            Until(() => Shows("screen MainMenuScreen") && Visible(Menu + "tutorialTwo"));

            Do("click " + Menu + "_battle4WayBtnselectd");
            Do("click " + Menu + "bw_PlayerVsAiBtn");
            Until(() => Shows("popup TutorialPopup") && Shows("How to Play - Battle 4 Way"));
            Do("click PopupFactory/TutorialPopup/nextButton");
            Do("click PopupFactory/TutorialPopup/nextButton");
            Until(() => Offered);
            Do("click GansterA2");
            Until(() => Shows("popup TutorialCannotSelectGangsterPopup"));
            Do("click ScreenFactory/ShellMechanismScreen/ShellPanelButton");
            Until(() => Selectable().Length == 5);
            Assert.Equal("1", Text(Screens + "GamePlayScreen/_shellValueText"));
            Until(() => Visible(Popups + "GangsterSelectionPopup/tutorialBossSelectionWarning"));
            // Picking on the selection panel ends the tutorial: the server records it and the match goes on.
            Do("click " + Picker + "2");
            Until(() => Shows("Well Done !!"));
            Until(() => Piece("A2").CurrentTileID == 1);
            Assert.False(GameManager.Main.IsTutorialMode);
            Assert.Equal(1, (int)JObject.Parse(Rest("user.getDetail", Me()))["tutorial_played"]);
        }

        [Fact]
        public void ALostMatchShowsTheResultWithXpAndANewRoomLeadsBackToTheRoomScreen()
        {
            EnterTableOfFour();
            Time.timeScale = 10f; // the animations run faster
            // Ann brings her five pieces home (1 out, then 10, 10, 4 to step 25); the local player only passes.
            foreach (string piece in new[] { "B1", "B2", "B3", "B4", "BK" }) Ann.Plays((piece, 1), (piece, 10), (piece, 10), (piece, 4));
            while (!Shows("popup WinningPopup"))
            {
                Until(() => Offered || Shows("popup WinningPopup"), 30f);
                if (Offered) Throw(2);
            }
            Assert.False(Shows("screen GamePlayScreen"));
            Assert.True(Shows("WinningPopup/_xpScore: \"10\""));
            Assert.True(Shows("_diamondHolder/_diamondScore: \"0\""));
            Assert.False(Visible(Popups + "WinningPopup/_pointsHolder"));
            Assert.False(Visible(Popups + "WinningPopup/_fbShareButton"));
            var detail = JObject.Parse(Rest("user.getDetail", Me()));
            Assert.Equal(10, (int)detail["xp"]);
            Assert.Equal(400, (int)detail["diamond"]);
            // Ann's pieces are all home: a message from her shows on none of them, and breaks nothing.
            var errors = new ConcurrentBag<string>();
            Application.LogCallback listen = (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
            Application.logMessageReceived += listen;
            Ann.Says(1);
            Until(() => rivals[1].Heard.Contains(1));
            Engine.RunSeconds(1f);
            Application.logMessageReceived -= listen;
            Assert.Empty(errors);

            Do("click PopupFactory/WinningPopup/_newRoomButtonHolder/_newRoomButton");
            Until(() => Shows("screen RoomScreen"));
            Assert.True(Shows("screen MainMenuScreen"));
        }

        [Fact]
        public void AWinnerSharesTheResultOnFacebookAndTwitterAndGoesBackToTheMenu()
        {
            EnterTableOfFour(google: true);
            Time.timeScale = 10f; // the animations run faster
            // Each piece in turn: a 1 brings it out (picked on the panel; the last one comes out by itself), then 10, 10
            // and 4 take it home by themselves.
            string[] pieces = { "A1", "A2", "A3", "A4", "AK" };
            for (int i = 0; i < pieces.Length; i++)
            {
                Throw(1);
                if (i < 4)
                {
                    Until(() => Selectable().Contains(pieces[i]));
                    Do("click " + Picker + (i + 1));
                }
                foreach (int value in new[] { 10, 10, 4 }) Throw(value);
                string id = pieces[i];
                Until(() => !Piece(id).gameObject.activeSelf);
            }
            Until(() => Shows("popup WinningPopup"));
            Assert.True(Shows("_BadgeHolder/_rank: \"1\""));
            Assert.True(Shows("WinningPopup/_xpScore: \"50\""));
            Assert.True(Shows("_diamondHolder/_diamondScore: \"400\""));
            Assert.True(Shows("_totalPoints: \"Total Points : 70\""));
            var detail = JObject.Parse(Rest("user.getDetail", Me()));
            Assert.Equal(50, (int)detail["xp"]);
            Assert.Equal(500 - 100 + 400, (int)detail["diamond"]);

            var console = new StringWriter();
            TextWriter old = Console.Out;
            Console.SetOut(console);
            try
            {
                Do("click PopupFactory/WinningPopup/_fbShareButton");
                Until(() => console.ToString().Contains("TOAST: Shared in facebook successfully"));
                Until(() => Rest("user.getAchievement", Me(("type", "1"))).Contains("Show Off"));
                Do("click PopupFactory/WinningPopup/_twitterShareButton");
                Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=", console.ToString());
            }
            finally
            {
                Console.SetOut(old);
            }
            Time.timeScale = 1f;
            Do("click PopupFactory/WinningPopup/_mainMenuButton");
            Until(() => Shows("screen MainMenuScreen"));
            Assert.Null(GameObject.Find("~RoomManager"));
            // The level bar moves up to the 50 XP the server holds, of 300 at level 0.
            Until(() => Shows("levelBar [slider 0.16666667]"));
        }

        [Fact]
        public void APlayerWhoLeftIsReplacedByAiAndAfterALostConnectionTheLocalPlayerFindsItsSeatGone()
        {
            using (var server = new OwnServer())
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
                EnterTableOfFour(server: server.Url);
                Time.timeScale = 4f; // the animations run faster
                // After a round, Ben leaves: the server plays his seat, and the others are told on the next turns.
                Throw(2);
                Until(() => Offered);
                rivals[1].Leaves();
                Throw(2);
                Until(() => Shows("popup AIReplacedPlayerPopup"));
                Assert.Matches("_msg: \"Player Ben +has been disconnected from the game\"", Host.Show());
                // The server goes away: the connection popup; it comes back without this match: the seat is gone.
                server.Stop();
                Until(() => Shows("popup InternetDisconnectedPopupGameplay"), 20f);
                server.Start();
                Until(() => !Shows("InternetDisconnectedPopupGameplay"), 20f);
                Until(() => Shows("popup PlayerReplacedPopup"), 20f);
                Do("click PopupFactory/PlayerReplacedPopup/okayButton");
                Until(() => Shows("screen LoginScreen") || Shows("screen MainMenuScreen"));
                Assert.Null(GameObject.Find("~RoomManager"));
            }
        }

        [Fact]
        public void TheBackKeyAsksBeforeLeavingAMatchAgainstTheAi()
        {
            EnterGangWarsVsAi();
            Do("key Escape");
            Until(() => Shows("popup ExitConfirmationPopup"));
            Assert.True(Shows("messageText: \"Are you sure you want to quit the game?\""));
            Do("click PopupFactory/ExitConfirmationPopup/_cancelButton");
            Assert.False(Shows("ExitConfirmationPopup"));
            Assert.True(Shows("screen GamePlayScreen"));

            Do("key Escape");
            Until(() => Shows("popup ExitConfirmationPopup"));
            Do("click PopupFactory/ExitConfirmationPopup/_okayButton");
            Until(() => Shows("screen MainMenuScreen"));
            Assert.Null(GameObject.Find("~RoomManager"));
            Assert.DoesNotContain("sound Gameplay", Host.Show());
        }

        // ------------------------------------------------------------ the move rules

        [Fact]
        public void PiecesLeaveHomeOnlyOnAOneMoveByThemselvesWhenAloneShareTilesAndStopAtTheCastle()
        {
            EnterTableOfFour();
            Time.timeScale = 5f; // the animations run faster
            string[] home = { "A1", "A2", "A3", "A4", "AK" };
            // A 2 with every piece at home: nothing can move, the turn passes.
            Throw(2);
            Until(() => Offered);
            Assert.All(home, id => Assert.Equal(0, Piece(id).CurrentTileID));
            Assert.Empty(Selectable());
            // A 1: every piece may leave home; a tap on a piece picks it.
            Throw(1);
            Until(() => Selectable().Length == 5);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, PickerButtons());
            Do("click GansterA1");
            Until(() => Piece("A1").CurrentTileID == 1);
            // Another 1, picked on the panel: two pieces share tile 1.
            Throw(1);
            Until(() => Selectable().Length == 5);
            Do("click " + Picker + "2");
            Until(() => Piece("A2").CurrentTileID == 1);
            Until(() => Offered);
            Assert.NotEqual(Piece("A1").transform.position, Piece("A2").transform.position);
            // A 3: only the two on the board can move; their shared tile shows both numbers.
            Throw(3);
            Until(() => Selectable().Length == 2);
            Assert.Equal(new[] { "A1", "A2" }, Selectable());
            Assert.Equal(new[] { 1, 2 }, PickerButtons());
            Assert.True(Shows("text Battle4WayBoard/Tile1/HeadCountPopup/headCountText: \"1,2\""));
            Do("click " + Picker + "1");
            Until(() => Piece("A1").CurrentTileID == 4);
            Until(() => Offered);
            Assert.False(Visible("Battle4WayBoard/Tile1/HeadCountPopup"));
            foreach (int value in new[] { 10, 10 })
            {
                Throw(value);
                Until(() => Selectable().Length == 2);
                Do("click GansterA1");
            }
            Until(() => Piece("A1").CurrentTileID == 24);
            // A 2 would take A1 past the castle (25): A2 is the only piece that can move, and moves by itself.
            Throw(2);
            Until(() => Piece("A2").CurrentTileID == 3);
            Assert.Equal(24, Piece("A1").CurrentTileID);
            Throw(10);
            Until(() => Piece("A2").CurrentTileID == 13);
            Throw(10);
            Until(() => Piece("A2").CurrentTileID == 23);
            // A 4 would take both past the castle: the player is told, the turn passes.
            Throw(4);
            Until(() => Warning() != null);
            Assert.Contains("Cannot make a move -  Number exceeded", Warning());
            Until(() => Offered);
            // A 1 takes A1 exactly to the castle: it leaves the board, and the first home is worth 30.
            Throw(1);
            Until(() => Selectable().Length == 5);
            Do("click GansterA1");
            Until(() => !Piece("A1").gameObject.activeSelf);
            Until(() => Shows("GamePlayScreen/_points: \"30\""));
            // Alone on the board, A2 may not move past the castle either.
            Throw(4);
            Until(() => Warning() != null);
            Assert.Contains("Cannot make a move - Number exceeded", Warning());
            Until(() => Offered);
            Assert.Equal(23, Piece("A2").CurrentTileID);
        }

        [Fact]
        public void AnOpponentOnASafeTileBlocksItAndLandingOnOneElsewhereKillsItAndABossTakesItsTeamHome()
        {
            EnterTableOfFour();
            Time.timeScale = 5f; // the animations run faster
            Ann.Plays(("B1", 1), ("B1", 2), ("", 2), ("B2", 1), ("BK", 1), ("BK", 10));
            Throw(1);
            Until(() => Selectable().Length == 5);
            Do("click " + Picker + "1");
            Until(() => Piece("A1").CurrentTileID == 1);
            // Ann's B1 stands on her start, a safe tile that is the local step 5: a 4 can't take A1 there.
            Until(() => Piece("B1").CurrentTileID == 1);
            Throw(4);
            Until(() => Warning() != null);
            Assert.Contains("Oops!! The opponent already occupied the safe zone", Warning());
            Until(() => Offered);
            Assert.Equal(1, Piece("A1").CurrentTileID);
            // B1 moves on to her step 3, the local step 7, not a safe tile: A1 lands there and shoots it home.
            Until(() => Piece("B1").CurrentTileID == 3);
            Throw(2);
            Until(() => Piece("A1").CurrentTileID == 3);
            Throw(4);
            Until(() => Piece("A1").CurrentTileID == 7);
            // It lies shot for its death animation (0.8 s) before it goes home.
            Animator b1 = Piece("B1").transform.GetChild(0).GetComponent<Animator>();
            Until(() => b1.GetBool("Die"));
            float shot = Time.time;
            Until(() => Piece("B1").CurrentTileID == 0);
            Assert.True(Time.time - shot >= 0.79f, "sent home after " + (Time.time - shot) + " s");
            Until(() => Shows("GamePlayScreen/_points: \"10\""));
            // Ann brings out B2 and her boss; the boss walks to the local step 15, A1 kills it, and B2 goes home with it.
            Throw(2);
            Until(() => Piece("A1").CurrentTileID == 9);
            Throw(2);
            Until(() => Piece("A1").CurrentTileID == 11);
            Until(() => Piece("BK").CurrentTileID == 11 && Piece("B2").CurrentTileID == 1);
            Throw(4);
            Until(() => Piece("A1").CurrentTileID == 15);
            Until(() => Piece("BK").CurrentTileID == 0 && Piece("B2").CurrentTileID == 0);
            Until(() => Shows("GamePlayScreen/_points: \"20\""));
        }

        // ------------------------------------------------------------ the other players

        /// <summary>
        /// Another player, played by the test: a guest logged in over REST, seated in the online Battle 4 Way room of
        /// the professional tier, and on the game socket, where it plays the moves it is given, one a turn (a piece
        /// and the throw; the server takes the throw as sent), and passes when it has none.
        /// </summary>
        sealed class Rival : IDisposable
        {
            public readonly string Name;
            public readonly int RoomId;
            public readonly ConcurrentBag<int> Heard = new ConcurrentBag<int>();
            readonly string server, userId, token, playerId;
            readonly ConcurrentQueue<(string coin, int dice)> moves = new ConcurrentQueue<(string, int)>();
            SocketIOClient.SocketIO socket;
            bool waiting; // a decision was sent and its turn has not come back yet

            public Rival(string server, string name)
            {
                this.server = server;
                Name = name;
                var login = JObject.Parse(Post(server, "user.login", ("type", "3"), ("device_token", "rival-" + Guid.NewGuid().ToString("N")), ("name", name)));
                userId = (string)login["user_id"];
                token = (string)login["access_token"];
                var join = JObject.Parse(Post(server, "room.join", ("user_id", userId), ("access_token", token), ("mode", "2"), ("type", "2"), ("diamond", "100"), ("room_id", "0")));
                RoomId = (int)join["room_id"];
                playerId = (string)join["room_team_player_id"];
            }

            public void Plays(params (string coin, int dice)[] list)
            {
                foreach (var move in list) moves.Enqueue(move);
            }

            /// <summary>Joins the match on the game socket.</summary>
            public void Sit()
            {
                socket = new SocketIOClient.SocketIO(new Uri(server), new SocketIOClient.SocketIOOptions
                { EIO = EngineIO.V4, Transport = TransportProtocol.WebSocket }, services => { });
                socket.OnAny((name, ctx) =>
                {
                    JToken data = JArray.Parse(ctx.RawText)[1];
                    if (name == "turn") OnTurn((JObject)data);
                    if (name == "messageBroadcast") Heard.Add((int)data["messageIndex"]);
                    return Task.CompletedTask;
                });
                socket.ConnectAsync().Wait();
                Emit("joinroom", new { userId, accessToken = token, roomId = RoomId });
            }

            void OnTurn(JObject turn)
            {
                lock (moves)
                {
                    if ((string)turn["lastTurn"] == playerId) waiting = false;
                    if (waiting || (string)turn["turn"] != playerId || turn["winner"].Any()) return;
                    var (coin, dice) = moves.TryDequeue(out var move) ? move : ("", 2);
                    waiting = true;
                    Emit("player_decision", new { userId, accessToken = token, roomId = RoomId, playerId, coinId = coin, diceValue = dice });
                }
            }

            public void Says(int index) => Emit("message", new { userId, accessToken = token, roomId = RoomId, playerId, messageIndex = index });

            public void Leaves() => Post(server, "room.leave", ("user_id", userId), ("access_token", token), ("room_id", RoomId.ToString()));

            void Emit(string name, object payload) => socket.EmitAsync(name, new object[] { JsonConvert.SerializeObject(payload) }).Wait();

            public void Dispose()
            {
                try { socket?.DisconnectAsync().Wait(2000); } catch (Exception) { }
            }
        }

        /// <summary>A server stand-in of the test's own, on a port that stays the same when it is stopped and started again.</summary>
        sealed class OwnServer : IDisposable
        {
            public readonly string Url;
            readonly int port;
            Process process;

            public OwnServer()
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                Url = "http://127.0.0.1:" + port;
                Start();
            }

            public void Start()
            {
                var start = new ProcessStartInfo("node", "stubs/GameServer/server.js --port " + port + " --room-wait 2 --ai-delay 0.1 --join-wait 10 --turn-time 8")
                { WorkingDirectory = GameFixture.RepoRoot, RedirectStandardOutput = true };
                process = Process.Start(start);
                process.StandardOutput.ReadLine();
            }

            public void Stop()
            {
                process.Kill(true);
                process.WaitForExit();
            }

            public void Dispose()
            {
                try { Stop(); } catch (InvalidOperationException) { }
            }
        }
    }
}
