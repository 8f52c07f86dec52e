/*
 * Checks two engine behaviours through the game's own classes. The first is that the splash
 * screen's loading slider grows by scaled frame time, and that its coroutine ends for good once
 * the screen is switched off. The second is that a copied row's fields point at the copy's own
 * children. Dispose puts back the server URL and time scale that the splash test changes.
 */
using System;
using Tellazo.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>The engine's rules that the jobs rest on, seen through the game's own classes.</summary>
    public class EngineRulesTests : GameTest, IDisposable
    {
        public EngineRulesTests(GameFixture fixture) : base(fixture) { }

        public void Dispose()
        {
            // Restores the URL the splash test points at a dead port, and the time scale it
            // halves, before the next test.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
            Time.timeScale = 1f;
        }

        [Fact]
        public void TheSplashBarRunsOnScaledFrameTimeAndStopsWithItsScreen()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9"); // nothing answers: the bar never completes
            StartSplash();
            var splash = Engine.Find("ScreenFactory/SplashScreen");
            var bar = (Slider)Scenes.Get(splash.GetComponent<SplashScreen>(), "loading");
            // Waits until the coroutine has begun filling the bar, so start is read mid-run.
            Until(() => bar.value > 0f);

            float start = bar.value;
            Engine.RunFrames(3);
            Assert.Equal(start + 3 * Engine.FrameTime, bar.value, 4);
            Time.timeScale = 0.5f;
            Engine.RunFrames(2);
            // Half scale for two frames adds 2 × 0.5 = 1 frame time, so the bar reaches start plus
            // 4 frame times rather than 5.
            Assert.Equal(start + 4 * Engine.FrameTime, bar.value, 4);

            // Its coroutine stops with the screen and is not restarted by switching it on again.
            splash.SetActive(false);
            splash.SetActive(true);
            float held = bar.value;
            Engine.RunFrames(3);
            Assert.Equal(held, bar.value);
        }

        [Fact]
        public void ACopiedRowWritesIntoItsOwnChildrenNotThePrefabs()
        {
            var prefab = new GameObject("friendlistPrefab");
            var handler = Engine.AddFilled<friendListPrefabHandler>(prefab);
            var first = UnityEngine.Object.Instantiate(prefab).GetComponent<friendListPrefabHandler>();
            var second = UnityEngine.Object.Instantiate(prefab).GetComponent<friendListPrefabHandler>();
            first.FriendList(1, "Ann", 2, 3, "", false);
            second.FriendList(2, "Bob", 0, 1, "", false);

            Text Name(friendListPrefabHandler row) => (Text)Scenes.Get(row, "_name");
            Assert.Equal("Ann", Name(first).text);
            Assert.Equal("Bob", Name(second).text);
            // The label found on the copy is a child of that copy, not of the prefab.
            Assert.Same(first.transform, Name(first).transform.parent);
            // Nothing wrote into the prefab itself, so its own label is still empty.
            Assert.True(string.IsNullOrEmpty(Name(handler).text));
        }
    }
}
