using UnityEngine;
using bravatix;

public class SocialAPI : MonoBehaviour
{
    public static SocialAPI Singleton;

    void Awake()
    {
        Singleton = this;
    }

    void Start()
    {
        Social.localUser.Authenticate((bool success) => { });
    }

    /// <summary>
    /// Reports the final score and unlocks every achievement whose tier the score reaches.
    /// </summary>
    public void CheckAchievements(int score)
    {
        // Nothing is reported while signed out, and the score is not kept for later.
        if (!Social.localUser.authenticated) return;

        Social.ReportScore(score, GPGSIDs.leaderboard_best_scores, (bool success) => { });

        // Tiers are checked independently: a score of 120 unlocks rookie through master, and again
        // every game.
        if (score >= 10) Unlock(GPGSIDs.achievement_rookie);
        if (score >= 25) Unlock(GPGSIDs.achievement_novice);
        if (score >= 50) Unlock(GPGSIDs.achievement_expert);
        if (score >= 100) Unlock(GPGSIDs.achievement_master);
        if (score >= 150) Unlock(GPGSIDs.achievement_wizard);
        if (score >= 200) Unlock(GPGSIDs.achievement_hacker);
        if (score >= 300) Unlock(GPGSIDs.achievement_aimbot);
        if (score >= 500) Unlock(GPGSIDs.achievement_god);
        if (score >= 1000) Unlock(GPGSIDs.achievement_singularity);
    }

    void Unlock(string achievement)
    {
        // 100.0 percent marks the achievement complete.
        Social.ReportProgress(achievement, 100.0, (bool success) => { });
    }
}
