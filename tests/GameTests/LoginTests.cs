using UnityEngine;
using Xunit;

namespace GameTests
{
    public class LoginTests : GameTest
    {
        public LoginTests(GameFixture fixture) : base(fixture) { }

        [Fact]
        public void GuestLoginReachesTheMainMenuAndTheSavedLoginSkipsTheLoginScreen()
        {
            StartSplash();
            Until(() => Shows("screen LoginScreen"));
            Do("click ScreenFactory/LoginScreen/guestLoginButton");
            // The menu only counts as reached once it also shows 500 diamonds.
            Until(() => Shows("screen MainMenuScreen") && Shows("diamondCount: \"500\""));

            // PlayerPrefs are cleared only in the base constructor, so the login saved by the
            // first run survives this reset.
            Engine.Reset();
            StartSplash();
            Until(() => Shows("screen MainMenuScreen"));
            Assert.False(Shows("LoginScreen"));
        }

        [Fact]
        public void AGuestLoginWithNoAnswerClosesTheLoadingPopupAndSaysSo()
        {
            StartSplash();
            Until(() => Shows("screen LoginScreen"));
            // Port 1 is set only after the login screen is up, so the splash itself still reached
            // the server.
            System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
            try
            {
                Do("click ScreenFactory/LoginScreen/guestLoginButton");
                Until(() => Shows("You have already logged in on other device"));
                Assert.False(Shows("LoadingPanelPopup"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", Fixture.ServerUrl);
            }
        }
    }
}
