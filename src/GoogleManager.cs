using System;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Signs the player in to Google Play Games (Social.localUser) and unlocks and shows its achievements.
/// </summary>
public class GoogleManager : MonoBehaviour
{
    public static GoogleManager _instance;
    public static GoogleManager Main { get { return _instance; } }

    void Awake()
    {
        _instance = this;
        PlayGamesPlatform.Activate();
    }

    public void GoogleSigin(Action<bool> callback)
    {
        Social.localUser.Authenticate(callback);
    }

    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public void UnLockAchievement(string playAchievementId)
    {
        Social.ReportProgress(playAchievementId, 100.0, (bool success) =>
        {
        });
    }

    public void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }
}
