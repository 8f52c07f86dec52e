// Stands in for Google Play Games for Unity (GooglePlayGames): Activate plugs the platform in as Social.Active; sign-in
// always succeeds with the player from env GPG_USER (default "Google Player"; GPG_USER_ID sets the id, default "g-1");
// achievements are kept in memory and ShowAchievementsUI prints them; callbacks run on the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        readonly PlayGamesLocalUser user;

        PlayGamesPlatform() { user = new PlayGamesLocalUser(this); }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        /// <summary>Achievement id to progress (100 = unlocked), as reported so far.</summary>
        public IReadOnlyDictionary<string, double> Achievements { get { return achievements; } }

        internal void Authenticate(Action<bool> callback)
        {
            user.Set(Environment.GetEnvironmentVariable("GPG_USER") ?? "Google Player", Environment.GetEnvironmentVariable("GPG_USER_ID") ?? "g-1");
            Engine.Post(() => { if (callback != null) callback(true); });
        }

        public void Authenticate(ILocalUser unused, Action<bool> callback)
        {
            Authenticate(callback);
        }

        public bool IsAuthenticated() { return user.authenticated; }

        public void SignOut() { user.Set("localUser", string.Empty); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            Engine.Post(() => { if (callback != null) callback(true); });
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("ACHIEVEMENTS: " + (achievements.Count == 0 ? "(none)" : string.Join(", ", achievements.Select(a => a.Key + "=" + a.Value))));
        }

        /// <summary>
        /// The score is dropped here and the callback always gets true, whereas Play Games posts it
        /// to the leaderboard.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Engine.Post(() => { if (callback != null) callback(true); });
        }

        /// <summary>
        /// Always an empty list here, even after ReportProgress, whereas Play Games returns the
        /// player's achievements.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            Engine.Post(() => { if (callback != null) callback(new IAchievement[0]); });
        }

        /// <summary>
        /// Does nothing here, whereas Play Games opens the leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI() { }
    }

    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform) : base("localUser", string.Empty, string.Empty)
        {
            this.platform = platform;
        }

        public void Authenticate(Action<bool> callback) { platform.Authenticate(callback); }

        public void Authenticate(Action<bool, string> callback) { platform.Authenticate(ok => callback(ok, null)); }

        public void LoadFriends(Action<bool> callback) { Engine.Post(() => callback(true)); }

        public IUserProfile[] friends { get { return new IUserProfile[0]; } }

        public bool authenticated { get { return id != string.Empty; } }

        public bool underage { get { return false; } }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        LicenseCheckFailed = -1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5
    }

    public class PlayGamesUserProfile : IUserProfile
    {
        internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
            Set(displayName, playerId);
        }

        internal void Set(string displayName, string playerId)
        {
            userName = displayName;
            id = playerId;
        }

        public string userName { get; private set; }
        public string id { get; private set; }
        public bool isFriend { get { return false; } }
        public UserState state { get { return UserState.Online; } }
        public Texture2D image { get { return null; } }
    }
}
