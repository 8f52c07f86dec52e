using UnityEngine;

/// <summary>
/// Authenticates the local user with the platform social service on Start and reports achievement
/// progress.
/// </summary>
public class GameCentreAchievementManager : MonoBehaviour
{
    public static GameCentreAchievementManager instance;
    // Start is called before the first frame update
    void Start()
    {
        // authenticate user:
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void Awake()
    {
        instance = this;
    }

    // This function gets called when Authenticate completes
    // Note that if the operation is successful, Social.localUser will contain data from the server. 
    void ProcessAuthentication(bool success)
    {
        if (success)
        {
        }
    }

    public void ReportAchievement(string achievementId, double progress)
    {
        // The result of reporting is not checked, so a failed report stays silent.
        Social.ReportProgress(achievementId, progress, (bool result) =>
        {
        });
    }

}
