/*
 * Drives public entry points of the game directly from tests and checks what they leave behind:
 * REST posts and their rejections, JSON files under the persistent data path, prefab loading
 * through a resource table, module and event registries, the debug log viewer, achievements and
 * the Facebook friend list, and the key, stick and trigger input adapters. Objects built with
 * SceneObject are wired while inactive and only activated afterwards, so Awake sees the wired
 * fields. Prefab and Config together register a prefab under a path and a name-to-path table for
 * loaders to resolve. Asynchronous results are awaited with Until, and input tests advance time
 * with Engine.Frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>The public code that nothing in the game calls (jobs 36-41): the tests are its callers.</summary>
    public class PublicCallTests : GameTest
    {
        public PublicCallTests(GameFixture fixture) : base(fixture) { }

        /// <summary>An inactive object: its components get their scene fields before Awake, as a scene asset gives them.</summary>
        static GameObject SceneObject(string name)
        {
            // Callers wire fields and then call SetActive(true) themselves; that activation is
            // what runs Awake.
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>The JSON answer; a rejection is thrown.</summary>
        static JSONNode Post(Hashtable data)
        {
            JSONNode answer = null;
            Exception failure = null;
            bool settled = false;
            // The flag is set in both branches, so Until ends on success and on failure alike;
            // nothing else ends the wait.
            new BaseRESTAPIClass().PostRequest(data).Then(node => { answer = node; settled = true; }).Catch(e => { failure = e; settled = true; });
            Until(() => settled);
            // Rethrowing here turns a rejected promise into an exception, so tests can use
            // Assert.Throws and read its Message.
            if (failure != null) throw failure;
            return answer;
        }

        // Job 36
        [Fact]
        public void PostRequestSendsTheSavedLoginAndResolvesWithTheJsonAnswer()
        {
            LoginAsGuest();

            // LoginAsGuest has already stored the login in PlayerPrefs; this request carries only
            // the method name, and PostRequest adds the saved credentials itself.
            JSONNode detail = Post(new Hashtable { { "methodName", "user.getDetail" } });

            // The server's user_id must equal the userId saved at login, which shows the request
            // went out as that user.
            Assert.Equal(PlayerPrefs.GetInt("userId"), detail["user_id"].AsInt);
            // Value compares the raw text of the node, so the balance is checked as the string
            // "500".
            Assert.Equal("500", detail["diamond"].Value);
        }

        [Fact]
        public void PostRequestFailuresAreLoggedByItsCatchAndReachTheCallerAsRejections()
        {
            var logs = new List<string>();
            // Every log message is collected, locked while it is added, so both failure cases can
            // be checked against the same list.
            Application.LogCallback listen = (text, stack, type) => { lock (logs) logs.Add(text); };
            Application.logMessageReceived += listen;
            try
            {
                // An HTTP error: no saved login, so the server refuses the credentials.
                Assert.Contains("Status Code: 401", Assert.Throws<Exception>(() => Post(new Hashtable { { "methodName", "user.getDetail" } })).Message);
                Assert.Contains(logs, l => l.StartsWith("RESTAPI ERROR") && l.Contains("Status Code: 401"));

                // No server at all: the request ends in the error state.
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
                // This call is made after the URL change and asserts only the start of the
                // message, which PostRequest begins with the request state.
                Assert.StartsWith("HTTPRequestStates.Error --", Assert.Throws<Exception>(() => Post(new Hashtable { { "methodName", "config.get" } })).Message);
                Assert.Contains(logs, l => l.StartsWith("RESTAPI ERROR") && l.Contains("HTTPRequestStates.Error --"));
            }
            finally
            {
                // The finally block restores the fixture's server URL and removes the listener, so
                // a failed assertion cannot leave later tests posting to a dead address.
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
                Application.logMessageReceived -= listen;
            }
        }

        // Job 37
        [Fact]
        public void IOManagerSavesLoadsChecksAndDeletesAJsonFile()
        {
            var saved = new ResourceInfo { name = "Player1", path = "Prefabs/Player1" };

            // The name is appended to Application.persistentDataPath and given a .txt suffix; the
            // leading slash is part of the name, so the file is persistentDataPath +
            // "/io-save.txt".
            IOManager.SaveFile(saved, "/io-save");
            Assert.True(IOManager.Exists("/io-save"));
            // Reading the file directly shows the value is stored as a quoted JSON string, not
            // just kept in memory.
            Assert.Contains("\"Prefabs/Player1\"", File.ReadAllText(Application.persistentDataPath + "/io-save.txt"));
            ResourceInfo loaded = IOManager.LoadFile<ResourceInfo>("/io-save");
            Assert.Equal("Player1", loaded.name);
            Assert.Equal("Prefabs/Player1", loaded.path);

            // Deleting the file is what Exists then reports, so the file is checked again after
            // DeleteAsset.
            IOManager.DeleteAsset("/io-save");
            Assert.False(IOManager.Exists("/io-save"));
        }

        [Fact]
        public void IOManagerOnAMissingFileThrowsOnLoadAndIgnoresTheDelete()
        {
            Assert.False(IOManager.Exists("/io-missing"));
            // Deleting a file that does not exist must not throw; only loading it does.
            IOManager.DeleteAsset("/io-missing");
            Assert.Throws<FileNotFoundException>(() => IOManager.LoadFile<ResourceInfo>("/io-missing"));
        }

        /// <summary>
        /// The holder is inactive, so the registered prefab never acts as a live scene object. Its
        /// name is the last path segment, "Prefabs/Player1" giving "Player1", which is why clones
        /// are named "Player1(Clone)".
        /// </summary>
        static GameObject Prefab(string path)
        {
            var holder = new GameObject("prefabs");
            holder.SetActive(false);
            var prefab = new GameObject(Path.GetFileName(path));
            prefab.transform.SetParent(holder.transform, false);
            Engine.RegisterResource(path, prefab);
            return prefab;
        }

        /// <summary>
        /// Each (name, path) pair becomes one ResourceInfo and is wired into the private
        /// _allResourcesList, the table that GetAssetPath looks names up in.
        /// </summary>
        static ResourceConfig Config(GameObject go, params (string name, string path)[] table)
        {
            var config = go.AddComponent<ResourceConfig>();
            var list = new List<ResourceInfo>();
            foreach (var (name, path) in table) list.Add(new ResourceInfo { name = name, path = path });
            Scenes.Wire(config, "_allResourcesList", list);
            return config;
        }

        // Job 38
        [Fact]
        public void DemoLoaderLoadsItsNamedPrefabsThroughTheConfigAndInstantiatesThem()
        {
            // The config and the loader share one inactive object, so both have their lists wired
            // before activation starts loading.
            GameObject prefab = Prefab("Prefabs/Player1");
            var go = SceneObject("Demo");
            Config(go, ("Player1", "Prefabs/Player1"));
            var demo = go.AddComponent<DemoLoader>();
            Scenes.Wire(demo, "assetList", new List<string> { "Player1" });
            // An empty list is wired so the loader has a list to fill with the loaded prefabs.
            Scenes.Wire(demo, "gObjList", new List<GameObject>());
            go.SetActive(true);

            // Loading finishes in later frames, so the test waits for the first instantiated child
            // instead of checking right after activation.
            Until(() => go.transform.childCount > 0);

            // The list holds the registered prefab itself, while the child under the demo object
            // is a new clone of it.
            Assert.Same(prefab, Assert.Single((List<GameObject>)Scenes.Get(demo, "gObjList")));
            Assert.Equal(1, go.transform.childCount);
            Assert.Equal("Player1(Clone)", go.transform.GetChild(0).name);
        }

        [Fact]
        public void TheLoaderKeepsTheOrderOfItsNamesAndAnswersMissingOnesWithNothing()
        {
            GameObject prefab = Prefab("Prefabs/Player2");
            var go = SceneObject("Config");
            ResourceConfig config = Config(go, ("Player2", "Prefabs/Player2"));
            go.SetActive(true);

            // An unknown name gives an empty string, not null or an exception.
            Assert.Equal(string.Empty, config.GetAssetPath("Nobody"));
            // Results keep the order of the requested names, with "" in the slot of each missing
            // name.
            Assert.Equal(new[] { "", "Prefabs/Player2" }, config.GetAssetPathAtRange(new[] { "Nobody", "Player2" }));

            Dictionary<string, GameObject> loaded = null;
            var loader = Tellazo.ResourceManagement.ResourceLoader.Main;
            // With no names the callback runs before GetPrefabAtRange returns, so it is checked
            // without waiting.
            loader.GetPrefabAtRange(new Dictionary<string, string>(), d => loaded = d);
            Assert.Empty(loaded);

            loaded = null;
            // An empty path is passed for "Nobody" to show that a missing entry still gets a key.
            loader.GetPrefabAtRange(new Dictionary<string, string> { { "Nobody", "" }, { "Player2", "Prefabs/Player2" } }, d => loaded = d);
            Until(() => loaded != null);
            // Keys come back in the order they were requested, and a name with no path maps to
            // null rather than being dropped.
            Assert.Equal(new[] { "Nobody", "Player2" }, loaded.Keys);
            Assert.Null(loaded["Nobody"]);
            Assert.Same(prefab, loaded["Player2"]);
        }

        /// <summary>
        /// Records the config it was given and counts Initialize calls, so tests can see which
        /// config started it and how often.
        /// </summary>
        class ScoreModule : BaseModule<ScoreConfig>
        {
            public ScoreConfig Config;
            public int Initialized;
            public override void Initialize(ScoreConfig config) { Config = config; Initialized++; }
        }

        /// <summary>
        /// Binds ScoreModule to its config type; InitModule on a ScoreConfig creates or reuses a
        /// ScoreModule.
        /// </summary>
        class ScoreConfig : ModuleConfig<ScoreModule> { }

        /// <summary>
        /// No config ever starts this type, so the registry has no entry for it.
        /// </summary>
        class UnusedModule : BaseModule<ScoreConfig> { }

        // Job 39
        [Fact]
        public void ModuleManagerStartsTheModulesOfItsGameConfigAndTheGamePlayControllerRegistersItsEvents()
        {
            var config = ScriptableObject.CreateInstance<ScoreConfig>();
            var game = ScriptableObject.CreateInstance<GameConfig>();
            // A null entry sits in front of the real config; activation must still start the
            // ScoreConfig module.
            game.allConfigs = new ModuleConfig[] { null, config };
            var go = SceneObject("ModuleManager");
            go.AddComponent<ModuleManager>().config = game;
            go.SetActive(true);

            // The module is looked up by type from the static registry that activation filled.
            ScoreModule module = ModuleManager.GetModule<ScoreModule>();
            Assert.Same(config, module.Config);
            // Config and module point at each other: the module keeps the config, and the config
            // hands back the same instance.
            Assert.Same(module, config.GetModuleInstance());

            var controller = new GameObject("GamePlayController").AddComponent<GamePlayController>();
            // Initialise adds the controller to EventController.allEvents under its type name,
            // which is the key GetClass searches.
            controller.Initialise();
            Assert.Contains(controller, EventController.allEvents);
            Assert.Same(controller, EventController.GetClass("GamePlayController"));
            // RegisterEvents runs over the registered classes; this test only checks that it
            // completes.
            EventController.RegisterEvents();
        }

        [Fact]
        public void TheRegistriesRefuseUnknownNamesAndAConfigRestartsItsOwnModule()
        {
            // Both registries throw KeyNotFoundException for a name or type that was never
            // registered.
            Assert.Throws<KeyNotFoundException>(() => ModuleManager.GetModule<UnusedModule>());
            Assert.Throws<KeyNotFoundException>(() => EventController.GetClass("Nobody"));

            var config = ScriptableObject.CreateInstance<ScoreConfig>();
            var first = (ScoreModule)config.InitModule();
            // A second InitModule returns the same instance but runs Initialize again, which is
            // why the count reaches 2.
            Assert.Same(first, config.InitModule());
            Assert.Equal(2, first.Initialized);

            // Entries are keyed by the type argument, so the same object can also be stored under
            // IModule, and RemoveModule deletes only that entry.
            ModuleManager.AddModule<IModule>(first);
            Assert.Same(first, ModuleManager.GetModule<IModule>());
            ModuleManager.RemoveModule<IModule>();
            Assert.Throws<KeyNotFoundException>(() => ModuleManager.GetModule<IModule>());
        }

        // Job 40
        [Fact]
        public void DebugGuiDrawsTheLogAndAchievementsAndFacebookFriendRowsComeThroughTheSignInStandIns()
        {
            string friends = Environment.GetEnvironmentVariable("FB_FRIENDS");
            // Friends are given as "id:name" pairs joined by commas; the old value is saved first
            // and put back in finally.
            Environment.SetEnvironmentVariable("FB_FRIENDS", "2001:Ann,2002:Bob");
            try
            {
                StartSplash();

                var debug = new GameObject("DebugGUI").AddComponent<DebugGUI>();
                Debug.Log("seen on screen");
                Engine.Frame();
                // Only messages logged while the viewer is active appear, each after a line break
                // in the drawn label.
                Assert.Contains(GUILayout.Labels, l => l.Contains("\nseen on screen"));
                debug.gameObject.SetActive(false);
                Debug.Log("after the viewer closed");
                debug.gameObject.SetActive(true);
                Engine.Frame();
                // A message logged while the viewer was inactive is not captured and does not
                // appear once it is active again.
                Assert.DoesNotContain(GUILayout.Labels, l => l.Contains("after the viewer closed"));

                // The player is signed out first, so authentication has to come from the
                // achievement manager starting.
                PlayGamesPlatform.Instance.SignOut();
                Assert.False(Social.localUser.authenticated);
                new GameObject("GameCentre").AddComponent<GameCentreAchievementManager>();
                Until(() => Social.localUser.authenticated);
                GameCentreAchievementManager.instance.ReportAchievement(GPGSIds.achievement_goon, 50.0);
                // The reported progress, 50.0, is stored under the achievement id exactly as
                // given.
                Assert.Equal(50.0, PlayGamesPlatform.Instance.Achievements[GPGSIds.achievement_goon]);

                bool loaded = false;
                // The friend list is requested only inside the login callback; loaded becomes true
                // when the list call reports success.
                FbScript.fbController.FbLogin(_ => FbScript.fbController.FbFriendList(ok => loaded = ok));
                Until(() => loaded);
                var list = Engine.AddFilled<FbFriendList>(new GameObject("FbFriendList"));
                // The row template gets a Text reading "Name"; every row is cloned from it and
                // then given a friend's name.
                Engine.AddFilled<UnityEngine.UI.Text>(list.friendlistPrefab).text = "Name";
                list.FriendListDisplay();
                list.FriendListDisplay(); // a new call replaces the rows
                // A frame passes before the rows are counted; the assertion then shows exactly two
                // rows with no "Name" text left over.
                Engine.Frame();
                Assert.Equal(new[] { "Ann", "Bob" }, Array.ConvertAll(list.ParentPanel.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text));
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
            }
        }

        /// <summary>
        /// A settable direction value, so tests can set stick positions directly instead of reading
        /// a device.
        /// </summary>
        class Stick : IAnalogDirectionControl
        {
            public Vector2 Value { get; set; }
        }

        /// <summary>
        /// A settable analog value for checking the press thresholds of AnalogToDigitalAdapter.
        /// </summary>
        class Trigger : IAnalogControl
        {
            public float Value { get; set; }
        }

        /// <summary>
        /// One key as a one-shot control: it reads pressed only in the frame the key goes down.
        /// </summary>
        static DigitalOneShotControl Key(KeyCode key) => new DigitalOneShotControl { keyCode = key };

        // Job 41
        [Fact]
        public void FourKeysMakeADirectionPadThatCanBeInverted()
        {
            var pad = new DigitalDirectionControl(new DigitalToDirectionAdapter(
                Key(KeyCode.UpArrow), Key(KeyCode.DownArrow), Key(KeyCode.LeftArrow), Key(KeyCode.RightArrow)));
            // The first flag inverts the horizontal axis only: right becomes left and the vertical
            // part is kept.
            var inverted = new InvertableDirectionControl(pad, true, false);

            Input.SimulateKeyDown(KeyCode.RightArrow);
            Input.SimulateKeyDown(KeyCode.DownArrow);
            Engine.Frame();
            Assert.True(pad.Right && pad.Down && !pad.Left && !pad.Up);
            // Right and Down give (1, 1), so on this pad Down is +y; Left and Up below give (-1,
            // -1).
            Assert.Equal(new Vector2(1, 1), pad.Value);
            Assert.True(inverted.Left && !inverted.Right && inverted.Down);
            Assert.Equal(new Vector2(-1, 1), inverted.Value);

            // A frame with no new key presses: the one-shot keys read released again, so every
            // direction and the value return to rest.
            Engine.Frame();
            Assert.False(pad.Right || pad.Down);
            Assert.Equal(new Vector2(0, 0), pad.Value);
            Assert.False(inverted.Up || inverted.Down || inverted.Left || inverted.Right); // at rest, inverted too
            Assert.Equal(new Vector2(0, 0), inverted.Value);

            Input.SimulateKeyDown(KeyCode.LeftArrow);
            Input.SimulateKeyDown(KeyCode.UpArrow);
            Engine.Frame();
            Assert.Equal(new Vector2(-1, -1), pad.Value);
        }

        [Fact]
        public void TheAdaptersConvertBetweenKeysSticksAndTriggersAtTheirThresholds()
        {
            var space = Key(KeyCode.Space);
            var roundTrip = new AnalogToDigitalAdapter(new DigitalToAnalogAdapter(space));
            Input.SimulateKeyDown(KeyCode.Space);
            Engine.Frame();
            // A new adapter reads the key's state as it is now: 1f in the frame the key goes down
            // and 0f in the next.
            Assert.Equal(1f, new DigitalToAnalogAdapter(space).Value);
            Assert.True(roundTrip.Pressed);
            Engine.Frame();
            Assert.Equal(0f, new DigitalToAnalogAdapter(space).Value);
            Assert.False(roundTrip.Pressed);

            var trigger = new Trigger();
            var pressed = new AnalogToDigitalAdapter(trigger);
            // Pressed holds only strictly between 0.5 and 1.5: 0.5 and 1.5 read false, while 0.51
            // and 1.49 read true.
            foreach (var (value, expected) in new[] { (0.5f, false), (0.51f, true), (1.49f, true), (1.5f, false) })
            {
                trigger.Value = value;
                Assert.Equal(expected, pressed.Pressed);
            }

            var stick = new Stick { Value = new Vector2(-0.1f, -0.2f) };
            var direction = new AnalogDirectionControl(stick);
            // Negative y reads as Up and negative x as Left, the same y sense as the key pad; even
            // small values like -0.1 count.
            Assert.True(direction.Up && direction.Left && !direction.Down && !direction.Right);
            stick.Value = new Vector2(0.3f, 0.4f);
            Assert.True(direction.Down && direction.Right && !direction.Up && !direction.Left);
            stick.Value = new Vector2(0, 0);
            Assert.False(direction.Up || direction.Down || direction.Left || direction.Right);

            // The second flag inverts the vertical axis only: y 0.25 becomes -0.25 and reads as
            // Up, while x stays 0.3 and reads as Right.
            var inverted = new InvertableDirectionControl(direction, false, true);
            stick.Value = new Vector2(0.3f, 0.25f);
            Assert.True(inverted.Up && !inverted.Down && inverted.Right);
            Assert.Equal(new Vector2(0.3f, -0.25f), inverted.Value);
        }
    }
}
