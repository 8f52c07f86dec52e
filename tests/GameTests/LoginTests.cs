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
            Until(() => Shows("screen MainMenuScreen") && Shows("diamondCount: \"500\""));

            Engine.Reset();
            StartSplash();
            Until(() => Shows("screen MainMenuScreen"));
            Assert.False(Shows("LoginScreen"));
        }
    }
}
