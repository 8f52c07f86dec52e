/*
 * Drives the running game through its UI against a live server to check the clan features, reading
 * results both from the screen and from REST calls. Each test makes users with Player and builds a
 * clan for them with NewClan. SignIn then hands one user's Google identity to the game through
 * environment variables, and OpenClanChat opens the clan chat. Each User object carries the id and
 * token that Auth puts in front of every REST call. SignIn replaces that token with the one the
 * game's sign-in saved, so REST calls made afterwards must use the same User object. To play a
 * second user, a test calls Engine.Reset and PlayerPrefs.DeleteAll before the next SignIn, and
 * Dispose clears the identity variables after each test.
 */
using System;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Clans (jobs 21-24): the player in the game signs in with Google (clans need LoginType 2); the other members
    /// are played through REST calls. Every test makes its own users and clan names, as the server lives on.
    /// </summary>
    public class ClanTests : GameTest, IDisposable
    {
        /// <summary>
        /// Path prefix of the clan chat popup; the chat's controls are addressed by appending their
        /// names to it.
        /// </summary>
        const string Chat = "PopupFactory/ClanChatManagePopup/";
        /// <summary>
        /// Prefix of the rows listed inside the chat's ParentPanel, such as messages and match
        /// requests; a row's prefab name follows the dot directly.
        /// </summary>
        const string Rows = Chat + "ParentPanel/ClanChatManagePopup.";
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, and the first eight are kept. xUnit
        /// builds a new instance for each test, so every test gets a fresh tag for its Google ids,
        /// Facebook ids and clan names.
        /// </summary>
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public ClanTests(GameFixture fixture) : base(fixture) { }

        /// <summary>
        /// xUnit calls this after each test. Setting a variable to null removes it from the process
        /// environment, so a later test's sign-in cannot pick up this test's Google or Facebook
        /// identity.
        /// </summary>
        public void Dispose()
        {
            foreach (string name in new[] { "GPG_USER", "GPG_USER_ID", "FB_USER_ID", "FB_FRIENDS" })
                Environment.SetEnvironmentVariable(name, null);
        }

        [Fact]
        public void CreatingAClanShowsTheNoticeThenTheClanChat()
        {
            // Level 5 is the lowest level at which creation goes through; with level 4 the refusal
            // test gets the level warning instead.
            var me = Player("Alice", level: 5);
            SignIn(me);
            Do("click ScreenFactory/MainMenuScreen/ClanButton");
            Until(() => Shows("popup Top5ClanPopup"));
            Do("click PopupFactory/ClanPagePopup/CreateClanBtn");
            Do("type PopupFactory/CreateClanPopup/_clanName Wolves " + tag);
            Do("type PopupFactory/CreateClanPopup/_clanDescrptn The pack");
            Do("click PopupFactory/CreateClanPopup/createButton");

            // The notice comes first, with no chat yet. Once the chat shows the new clan's name,
            // the notice and both hub popups must be gone.
            Until(() => Shows("popup ClanCreatedPopup"));
            Assert.False(Shows("popup ClanChatManagePopup"));
            Until(() => Shows("clanName: \"Wolves " + tag + "\""));
            Assert.False(Shows("popup ClanCreatedPopup"));
            Assert.False(Shows("popup ClanPagePopup"));
            Assert.False(Shows("popup Top5ClanPopup"));
            // The owner's chat has the manage button and no leave button; a member who joins gets
            // a leave button instead, as the search test checks.
            Assert.True(Shows(Chat + "manageButton [button]"));
            Assert.False(Shows(Chat + "leaveClanButton"));
            // ClanOf reads the clan id from Alice's user detail, and the clan detail for that id
            // must name her as owner.
            JsonElement detail = Json(Rest("clan.getDetail", Auth(me, ("clan_id", ClanOf(me).ToString()))));
            Assert.Equal(me.Id, detail.GetProperty("clan_detail").GetProperty("owner_user_id").GetInt32());
        }

        [Fact]
        public void ChatMessagesGoOverTheSocketAndReachTheOtherMember()
        {
            var alice = Player("Alice");
            var bob = Player("Bob");
            // The first user owns the clan and the rest join it, so Alice owns it and Bob is a
            // member.
            int clan = NewClan(alice, bob);

            SignIn(alice);
            OpenClanChat();
            Do("type " + Chat + "ChatInputField Hello Bob");
            Do("click " + Chat + "SendButton");
            Until(() => Shows("LocalUserChatPrefab(Clone)/MessageText: \"Hello Bob\""));
            Assert.True(Shows("LocalUserChatPrefab(Clone)/UserNameText: \"You\""));
            Assert.True(Shows(Chat + "ChatInputField [input \"\"]"));

            // Bob opens the chat in the game: Alice's message is in the history under her name.
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            SignIn(bob);
            OpenClanChat();
            // Alice's message has to come from the history, because Bob's game was not running
            // when she sent it.
            Until(() => Shows("ClanMemberChatPrefab(Clone)/MessageText: \"Hello Bob\""));
            Assert.True(Shows("ClanMemberChatPrefab(Clone)/UserNameText: \"Alice\""));
            Do("type " + Chat + "ChatInputField Hi Alice");
            Do("click " + Chat + "SendButton");
            Until(() => Shows("LocalUserChatPrefab(Clone)/MessageText: \"Hi Alice\""));
            // The server's history, read with Alice's token, holds both messages, so each one
            // reached the server and not only the sender's screen.
            string history = Rest("clan.getChatHistory", Auth(alice, ("clan_id", clan.ToString())));
            Assert.Contains("Hello Bob", history);
            Assert.Contains("Hi Alice", history);
        }

        [Fact]
        public void AcceptingAMembersBattleRequestStartsTheMatch()
        {
            var alice = Player("Alice");
            var bob = Player("Bob");
            // Here Bob owns the clan and Alice is the member, so the request comes from another
            // member.
            NewClan(bob, alice);
            SignIn(alice);
            OpenClanChat();
            // The chat socket must be in the clan's room before Bob's REST request, or its notice
            // would not reach Alice's game.
            InChatRoom();

            // Bob asks for a one-to-one friendly battle for 10 diamonds (type 2 = Friendly_battle, battle_type 1 = OneVsOne).
            JsonElement request = Json(Rest("clan.start", Auth(bob, ("type", "2"), ("battle_type", "1"), ("diamond", "10"))));
            // The room id is kept to read the room back from the server after the match starts.
            int clanRoom = request.GetProperty("clan_room_id").GetInt32();
            // The request row counts only Bob until Alice accepts.
            Until(() => Shows("ClanMemberMatchRequestPrefab(Clone)/MemberJoinedCount: \"1 joined\""));
            Assert.True(Shows("ClanMemberMatchRequestPrefab(Clone)/UserNameText: \"Bob\""));

            Do("click " + Rows + "ClanMemberMatchRequestPrefab(Clone)/AcceptCancelButton");
            // Accepting must move the game into the GamePlay scene.
            Until(() => SceneManagerName() == "GamePlay");
            JsonElement room = Json(Rest("clan.requestGetDetail", Auth(bob, ("clan_room_id", clanRoom.ToString()))));
            Assert.Equal(7, room.GetProperty("status").GetInt32());
            // The room must list two players: Bob, who asked, and Alice, who accepted.
            Assert.Equal(2, room.GetProperty("room_player_list").GetArrayLength());
        }

        [Fact]
        public void TheOwnerSeesTheMembersAndKicksOne()
        {
            var alice = Player("Alice");
            var bob = Player("Bob");
            NewClan(alice, bob);
            SignIn(alice);
            OpenClanChat();
            Do("click " + Chat + "manageButton");
            // Each member is one ClanMemberPrefab row in the manage popup.
            const string Members = "PopupFactory/ManageClanPopup/ParentPanel/ManageClanPopup.ClanMemberPrefab(Clone)";
            Until(() => Shows(Members + "/_userName: \"Bob\""));
            Assert.True(Shows(Members + "/_userName: \"Alice\""));
            Assert.False(Engine.Find(Members + "/_kickButton").activeSelf); // the first row, the owner's own

            // The "#2" suffix picks the second row with this path. The owner's row comes first, so
            // this is Bob's row.
            Do("click " + Members + "#2/_kickButton");
            Until(() => Shows("inviteMsg: \"Kicked Out Succesfully\""));
            Until(() => !Shows("_userName: \"Bob\""));
            // A clan id of 0 in the user detail is how these tests read "in no clan".
            Assert.Equal(0, ClanOf(bob));
        }

        [Fact]
        public void ClanEntryAndCreationRefusals()
        {
            // A guest is asked to sign in with Google.
            LoginAsGuest();
            Do("click ScreenFactory/MainMenuScreen/ClanButton");
            // The guest gets the Google sign-in prompt instead of the clan hub.
            Until(() => Shows("displayText: \"To view clan and play clan battles\""));
            Assert.False(Shows("popup ClanPagePopup"));

            // Below level 5, with no name, with a name already taken: nothing is created.
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            // Carol's clan takes the name "Clan TAG", so Alice's later attempt with that name must
            // clash with it.
            var other = Player("Carol");
            NewClan(other);
            var me = Player("Alice", level: 4);
            SignIn(me);
            Do("click ScreenFactory/MainMenuScreen/ClanButton");
            Until(() => Shows("popup Top5ClanPopup"));
            Do("click PopupFactory/ClanPagePopup/CreateClanBtn");
            // Both fields are still empty on this click.
            Do("click PopupFactory/CreateClanPopup/createButton");
            Until(() => Shows("_warningMsg: \"Fields cannot be empty!!\""));
            Do("click PopupFactory/WarningPopup/btn");
            // With a name but still no description, the refusal is about the level, so the
            // empty-fields check passes on the name alone.
            Do("type PopupFactory/CreateClanPopup/_clanName Mine " + tag);
            Do("click PopupFactory/CreateClanPopup/createButton");
            Until(() => Shows("_warningMsg: \"Clan creation failed!! As you are below level 5\""));
            Do("click PopupFactory/WarningPopup/btn");

            // The level is raised only on the server, so the game must reload the user before it
            // can know.
            Rest("user.update", Auth(me, ("level", "5")));
            Do("click PopupFactory/ClanPagePopup/backButton");
            Engine.Reset();
            // The preferences are kept here, so the restart signs Alice in again from her saved
            // sign-in and loads level 5.
            SignInAgain();
            Do("click ScreenFactory/MainMenuScreen/ClanButton");
            Until(() => Shows("popup Top5ClanPopup"));
            Do("click PopupFactory/ClanPagePopup/CreateClanBtn");
            // This is the same name as Carol's clan.
            Do("type PopupFactory/CreateClanPopup/_clanName Clan " + tag);
            Do("click PopupFactory/CreateClanPopup/createButton");
            Until(() => Shows("_warningMsg: \"Clan Creation failed!! Clan name already exists\""));
            Do("click PopupFactory/WarningPopup/btn");

            // The server refuses the taken name typed with a leading space; after a sign-in on another device the
            // top list fails. Each time the loading ends and the button works again.
            Do("type PopupFactory/CreateClanPopup/_clanName  Clan " + tag);
            Do("click PopupFactory/CreateClanPopup/createButton");
            // Neither try expects a particular message. The wait ends once the loading panel is
            // gone and createButton can be pressed again.
            Until(() => Shows("createButton [button]") && !Shows("LoadingPanelPopup"));
            // Logging in again through REST gives the same Google user a new token. Keeping that
            // token in the User lets the last ClanOf call authenticate.
            me.Token = Json(Rest("user.login", ("type", "2"), ("google_id", me.GoogleId))).GetProperty("access_token").GetString();
            Do("click PopupFactory/CreateClanPopup/createButton");
            Until(() => Shows("createButton [button]") && !Shows("LoadingPanelPopup"));
            // None of the refused tries left Alice in a clan.
            Assert.Equal(0, ClanOf(me));
        }

        [Fact]
        public void SearchFindsAClanByPartOfItsNameAndJoinsIt()
        {
            var owner = Player("Carol");
            int clan = NewClan(owner);
            var me = Player("Alice");
            SignIn(me);
            Do("click ScreenFactory/MainMenuScreen/ClanButton");
            Until(() => Shows("popup Top5ClanPopup"));
            // The top-five tab is the one switched on when the hub opens.
            Assert.True(Shows("top5Button [toggle on]"));
            // The hub's tabs switch as tabs: create, search, then create again leaves create open alone.
            foreach (string tab in new[] { "CreateClanBtn", "SearchClanBtn", "CreateClanBtn" }) Do("click PopupFactory/ClanPagePopup/" + tab);
            Assert.True(Shows("popup CreateClanPopup") && !Shows("popup SearchClanPopup") && Shows("top5Button [toggle off]"));
            Do("click PopupFactory/ClanPagePopup/SearchClanBtn");
            // No clan has this name, so the search must report that nothing was found.
            Do("type PopupFactory/SearchClanPopup/_clanName nothing-" + tag);
            Until(() => Shows("_messageText: \"No result found!!\""));
            // Typed fast, three texts before any answer: the clan is listed once.
            foreach (int n in new[] { 6, 7, 8 }) Do("type PopupFactory/SearchClanPopup/_clanName n " + tag.Substring(0, n).ToUpperInvariant());
            const string Row = "PopupFactory/SearchClanPopup/ParentPanel/SearchClanPopup.ClanSearchListPrefab(Clone)";
            Until(() => Shows(Row + "/_clanName: \"Clan " + tag + "\""));
            // Splitting the whole screen text on the clan's name gives more than two pieces only
            // if the name shows twice or more. RunUntil must come back false, so the clan never
            // shows twice while it runs.
            Assert.False(Engine.RunUntil(() => Host.Show().Split("_clanName: \"Clan " + tag).Length > 2, 1f));
            // Only Carol is in the clan before Alice joins.
            Assert.True(Shows(Row + "/_PlayerCount: \"1\""));

            Do("click " + Row + "/_joinButton");
            Until(() => Shows(Chat + "memberCount: \"2\""));
            // A joined member's chat offers the leave button.
            Assert.True(Shows(Chat + "leaveClanButton [button]"));
            Assert.False(Shows("popup ClanPagePopup"));
            Assert.False(Shows("popup SearchClanPopup"));
            Assert.False(Shows("popup Top5ClanPopup"));
            Assert.Equal(clan, ClanOf(me));
        }

        [Fact]
        public void ChatButtonsFollowTheMembersAndABlankMessageCannotBeSent()
        {
            var alice = Player("Alice");
            int clan = NewClan(alice);
            SignIn(alice);
            OpenClanChat();
            Until(() => Shows(Chat + "memberCount: \"1\""));
            // With one member, no one-to-one battle can be asked for.
            Assert.True(Shows("oneVsOneBtn [button, not interactable]"));
            InChatRoom();
            // The send button stays off while the input is empty.
            Assert.True(Shows(Chat + "SendButton [button, not interactable]"));
            // Three spaces are typed straight into the InputField component; the send button must
            // still refuse them, so blank means whitespace only too.
            Engine.Find(Chat + "ChatInputField").GetComponent<UnityEngine.UI.InputField>().Type("   ");
            Assert.Contains("not interactable", Do("click " + Chat + "SendButton"));

            // A member joining refreshes the clan (chat type 6): two members may play one to one.
            var bob = Player("Bob");
            // Bob joins through REST while Alice's chat is open, so her count has to change
            // without any action in the game.
            Rest("clan.join", Auth(bob, ("clan_id", clan.ToString())));
            Until(() => Shows(Chat + "memberCount: \"2\""));
            Assert.True(Shows("oneVsOneBtn [button]"));
            // Two members still cannot fill a two-a-side battle.
            Assert.True(Shows("twoVsTwoBtn [button, not interactable]"));
        }

        [Fact]
        public void RequestsAreWithdrawnOrCancelledAndAStakeEqualToTheDiamondsIsRefused()
        {
            var alice = Player("Alice");
            var bob = Player("Bob");
            var carol = Player("Carol");
            // Four members let the two-a-side button work while four-a-side stays off.
            NewClan(alice, bob, carol, Player("Dave"));
            SignIn(alice);
            OpenClanChat();

            // Alice's own request: the chat locks until she withdraws it.
            Until(() => Shows("oneVsOneBtn [button]"));
            Do("click PopupFactory/ChatClanPopup/oneVsOneBtn");
            Until(() => Shows("screen RoomScreen"));
            // Picking the room brings the chat back on a new socket, so the click goes through
            // Connecting.
            Connecting(() => Do("click ScreenFactory/RoomScreen/noviceRoomBtn"));
            Until(() => Shows("LocalUserMatchRequestPrefab(Clone)/MemberJoinedCount: \"1 joined\""));
            InChatRoom();
            Assert.True(Shows(Chat + "backButton [button, not interactable]"));
            // New users start with 500 diamonds here, as the refunds show. Joining the novice room
            // takes 10 of them as the stake: 500 - 10 = 490.
            Assert.Equal(490, Diamonds(alice));
            Do("click " + Rows + "LocalUserMatchRequestPrefab(Clone)/AcceptCancelButton");
            // Withdrawing removes the request row and unlocks the back button.
            Until(() => !Shows("LocalUserMatchRequestPrefab") && Shows(Chat + "backButton [button]"));
            // The withdraw refunds the full stake.
            Assert.Equal(500, Diamonds(alice));
            FourMembersGetNoFourASide();

            // Bob's two-a-side request: Alice accepts, the app pausing gives her place back; she accepts and cancels again.
            const string Bobs = Rows + "ClanMemberMatchRequestPrefab(Clone)";
            // Type 2 and battle_type 2 ask for a friendly two-a-side battle for 10 diamonds, as in
            // the earlier request test.
            int clanRoom = Json(Rest("clan.start", Auth(bob, ("type", "2"), ("battle_type", "2"), ("diamond", "10"))))
                .GetProperty("clan_room_id").GetInt32();
            Until(() => Shows(Bobs + "/UserNameText: \"Bob\""));
            Do("click " + Bobs + "/AcceptCancelButton");
            // Accepting adds Alice to Bob's count and turns her button into Cancel.
            Until(() => Shows(Bobs + "/MemberJoinedCount: \"2 joined\"") && Shows(Bobs + "/ButtonText: \"Cancel\""));
            Assert.Equal(490, Diamonds(alice));
            // Pausing the app must release Alice's place and refund her stake without any click.
            Engine.ApplicationPause(true);
            Until(() => Shows(Bobs + "/ButtonText: \"Accept\"") && Shows(Bobs + "/MemberJoinedCount: \"1 joined\""));
            Assert.Equal(500, Diamonds(alice));
            // A second accept, then a cancel, brings the row back to one player.
            Do("click " + Bobs + "/AcceptCancelButton");
            Until(() => Shows(Bobs + "/ButtonText: \"Cancel\"") && Shows(Bobs + "/MemberJoinedCount: \"2 joined\""));
            Do("click " + Bobs + "/AcceptCancelButton");
            Until(() => Shows(Bobs + "/ButtonText: \"Accept\"") && Shows(Bobs + "/MemberJoinedCount: \"1 joined\""));
            FourMembersGetNoFourASide();
            JsonElement room = Json(Rest("clan.requestGetDetail", Auth(bob, ("clan_room_id", clanRoom.ToString()))));
            Assert.Equal(6, room.GetProperty("status").GetInt32());
            // After Alice's cancel only Bob is left among the room's players.
            Assert.Equal(1, room.GetProperty("clan_room_player").GetArrayLength());

            // Carol asks for 500 diamonds, all that Alice has: the accept needs more than the stake.
            Rest("clan.start", Auth(carol, ("type", "2"), ("battle_type", "1"), ("diamond", "500")));
            // Bob's request is still listed, so Carol's is the second member request row.
            const string Carols = Rows + "ClanMemberMatchRequestPrefab(Clone)#2";
            Until(() => Shows("UserNameText: \"Carol\""));
            Do("click " + Carols + "/AcceptCancelButton");
            // Alice has exactly 500, and the accept is refused, so the stake must be below what
            // she holds.
            Until(() => Shows("_warningMsg: \"You don't have enough diamonds\""));
            // The refused accept took no diamonds.
            Assert.Equal(500, Diamonds(alice));
        }

        /// <summary>The battle sizes come back after a withdraw or a cancel as a clan of four may play: no four-a-side.</summary>
        static void FourMembersGetNoFourASide()
        {
            Until(() => Shows("twoVsTwoBtn [button]"));
            Assert.True(Shows("fourVsFourBtn [button, not interactable]"));
        }

        [Fact]
        public void InviteGoesThroughTheFacebookLinkAndMembersAndOwnersLeave()
        {
            var alice = Player("Alice");
            var bob = Player("Bob");
            int clan = NewClan(alice);
            // The token text contains "fb-bob-" plus the tag, the same id listed for Bob in
            // FB_FRIENDS below. The wait after the Facebook confirmation then expects Bob in
            // Alice's friend list on the server.
            Rest("user.update", Auth(bob, ("facebook_access_token", "fb-token-fb-bob-" + tag)));
            Environment.SetEnvironmentVariable("FB_USER_ID", "fb-alice-" + tag);
            // Each friend is written as an id and a name joined by a colon. Dispose clears both
            // variables.
            Environment.SetEnvironmentVariable("FB_FRIENDS", "fb-bob-" + tag + ":Bob");
            SignIn(alice);
            OpenClanChat();
            Do("click " + Chat + "manageButton");
            Do("wait 0.1");
            Do("click PopupFactory/ManageClanPopup/inviteButton");
            // Alice has no Facebook link yet, so inviting asks for one first.
            Until(() => Shows("displayText: \"To invite your friends\""));
            Do("click PopupFactory/FacebookConfirmationPopup/okButton");
            // The wait ends only when the confirmation has closed and the server lists Bob as
            // Alice's friend.
            Until(() => !Shows("popup FacebookConfirmationPopup") && Rest("user.getFriendList", Auth(alice)).Contains("Bob"));
            // With the link in place, the invite button now leads to the friends list.
            Do("click PopupFactory/ManageClanPopup/inviteButton");
            const string Friend = "PopupFactory/FriendsListPopup/ParentPanel/FriendsListPopup.friendlistPrefab(Clone)";
            Until(() => Shows(Friend + "/inviteBtn [button]"));
            Do("click " + Friend + "/inviteBtn");
            Until(() => Shows("inviteMsg: \"Invite to clan succesfully!!\""));
            // The invite must reach Bob as a server notification.
            Assert.Contains("invited you to join the clan", Rest("notification.get", Auth(bob)));

            // Bob joins and leaves again through the game.
            Rest("clan.join", Auth(bob, ("clan_id", clan.ToString())));
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            SignIn(bob);
            OpenClanChat();
            Until(() => Shows(Chat + "leaveClanButton [button]"));
            Do("click " + Chat + "leaveClanButton");
            // Leaving takes Bob back to the clan hub with the top-five tab.
            Until(() => Shows("popup ClanPagePopup") && Shows("popup Top5ClanPopup"));
            Assert.False(Shows("popup ClanChatManagePopup"));
            Assert.Equal(0, ClanOf(bob));

            // The owner leaves through the manage popup.
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            SignIn(alice);
            OpenClanChat();
            Do("click " + Chat + "manageButton");
            Do("wait 0.1");
            Do("click PopupFactory/ManageClanPopup/leaveClanButton");
            Until(() => Shows("popup ClanPagePopup"));
            Assert.False(Shows("popup ManageClanPopup"));
            // Even the owner ends up in no clan after leaving.
            Assert.Equal(0, ClanOf(alice));
        }

        // ---- the players

        class User
        {
            public int Id;
            public string Token, GoogleId, Name;
        }

        /// <summary>A Google user made on the server, as its own sign-in would (without a device, so the game may sign in as it).</summary>
        User Player(string name, int level = 1)
        {
            // The tag keeps the Google id unique to this test, and repeated names within a test
            // still get the same id.
            var u = new User { GoogleId = "g-" + name + "-" + tag, Name = name };
            JsonElement login = Json(Rest("user.login", ("type", "2"), ("google_id", u.GoogleId), ("name", name)));
            u.Id = login.GetProperty("user_id").GetInt32();
            u.Token = login.GetProperty("access_token").GetString();
            // Level 1 is taken as the level a new user already has, so no update is sent for it.
            if (level != 1) Rest("user.update", Auth(u, ("level", level.ToString())));
            return u;
        }

        /// <summary>The owner makes the clan "Clan TAG" through REST; the others join it.</summary>
        int NewClan(User owner, params User[] members)
        {
            // Every clan made here is named "Clan " plus the tag; OpenClanChat waits for that
            // exact name.
            int clan = Json(Rest("clan.create", Auth(owner, ("title", "Clan " + tag)))).GetProperty("clan_id").GetInt32();
            // The members join one by one in the order given.
            foreach (User m in members) Rest("clan.join", Auth(m, ("clan_id", clan.ToString())));
            return clan;
        }

        /// <summary>Signs the game in with Google as this user (the game's sign-in takes a new token).</summary>
        void SignIn(User u)
        {
            // The Google name and id go to the game through these variables before its Google
            // button is clicked.
            Environment.SetEnvironmentVariable("GPG_USER", u.Name);
            Environment.SetEnvironmentVariable("GPG_USER_ID", u.GoogleId);
            StartSplash();
            Until(() => Shows("screen LoginScreen"));
            Do("click ScreenFactory/LoginScreen/googleLoginButton");
            // Matching the saved userId ensures the sign-in finished for this user, not only that
            // some main menu showed.
            Until(() => Shows("screen MainMenuScreen") && PlayerPrefs.GetInt("userId") == u.Id);
            PushTokenRegistered();
            // The game's sign-in replaced the token, so later REST calls for this user need the
            // saved one.
            u.Token = PlayerPrefs.GetString("accessToken");
        }

        /// <summary>The saved sign-in of the last user, after a restart.</summary>
        void SignInAgain()
        {
            // Nothing is cleared and no login screen is waited for: the restart depends on the
            // preferences saved by the last sign-in.
            StartSplash();
            Until(() => Shows("screen MainMenuScreen"));
        }

        /// <summary>Opens the clan chat and waits until its socket is connected (it then joins the clan's room at once).</summary>
        void OpenClanChat()
        {
            Connecting(() => Do("click ScreenFactory/MainMenuScreen/ClanButton"));
            // The chat is open once it shows the name NewClan gives every clan.
            Until(() => Shows(Chat + "clanName: \"Clan " + tag + "\""));
        }

        /// <summary>Does what opens the clan chat, and waits until its new socket is connected.</summary>
        static void Connecting(Action open)
        {
            bool connected = false;
            // The handler is attached before open runs, so a connection made during the click
            // itself is still seen.
            SocketServerManager.GetInstance.OnConnectedToSocketServer += () => connected = true;
            open();
            Until(() => connected);
        }

        /// <summary>The chat socket has joined the clan's room (what another member sends from now on arrives): a message sent now comes back.</summary>
        void InChatRoom()
        {
            Do("type " + Chat + "ChatInputField ready");
            Do("click " + Chat + "SendButton");
            // Seeing its own "ready" come back shows the socket has joined the room.
            Until(() => Shows("LocalUserChatPrefab(Clone)/MessageText: \"ready\""));
        }

        /// <summary>
        /// The token is read when Auth is called, so a token replaced by SignIn is used from then
        /// on. Example: Auth(bob, ("clan_id", "12")) gives user_id, access_token, then clan_id,
        /// three pairs in all.
        /// </summary>
        static (string, string)[] Auth(User u, params (string, string)[] fields)
        {
            var all = new (string, string)[fields.Length + 2];
            all[0] = ("user_id", u.Id.ToString());
            all[1] = ("access_token", u.Token);
            fields.CopyTo(all, 2);
            return all;
        }

        /// <summary>
        /// Each call makes a new REST request, so ClanOf and Diamonds always report the server's
        /// current values.
        /// </summary>
        JsonElement Detail(User u) => Json(Rest("user.getDetail", Auth(u)));
        int ClanOf(User u) => Detail(u).GetProperty("clan_id").GetInt32();
        int Diamonds(User u) => Detail(u).GetProperty("diamond").GetInt32();

        /// <summary>
        /// Clone gives a root element that does not depend on the parsed document staying alive.
        /// </summary>
        static JsonElement Json(string text) => JsonDocument.Parse(text).RootElement.Clone();
        static string SceneManagerName() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }
}
