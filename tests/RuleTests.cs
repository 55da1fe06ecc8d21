/*
 * These tests call co.ScorePoints, TapAt and SocialAPI.Singleton.CheckAchievements directly to pin
 * down the game's thresholds. They cover combo fill and coin pay-out, speed and target tiers per
 * level, play-count prompts, the one-day no-ads window, interstitial spacing and achievement
 * tiers. Spin turns the ring's rotation into a direction, and Unlocked turns new log lines into a
 * count.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void OnePointResetsTheComboAndTheFourthPerfectPaysACoin()
    {
        StartGame();
        co.ScorePoints(2);
        Wait(0.5f);
        co.ScorePoints(2);
        // Two perfect scores fill half of coinsCounter, so four perfect scores in a row pay one
        // coin, and a 1-point score empties it.
        Assert.Equal(0.5f, co.coinsCounter.fillAmount);
        Wait(0.5f);
        co.ScorePoints(1);
        Assert.Equal(0f, co.coinsCounter.fillAmount);
        for (int i = 0; i < 4; i++)
        {
            Wait(0.5f);
            co.ScorePoints(2);
        }
        Assert.Equal(1, fm.coins);
        Assert.Contains("<coins>1</coins>", SaveFile);
    }

    [Fact]
    public void LevelsRaiseTheSpeedByTiersAndAlternateTheSpin()
    {
        StartGame();
        // These are the speeds for levels 1 to 9. They rise by 0.5 up to level 5, then by 0.25.
        float[] speeds = { 5, 5.5f, 6, 6.5f, 7, 7.25f, 7.5f, 7.75f, 8 };
        int lastSpin = Spin();
        for (int level = 1; level <= speeds.Length; level++)
        {
            co.ScorePoints(2);
            Wait(0.6f);
            Assert.Equal(speeds[level - 1], co.speed);
            // Arguments are evaluated left to right, so -lastSpin uses the previous level's
            // direction before the assignment stores the new one.
            Assert.Equal(-lastSpin, lastSpin = Spin());
            // Levels 1 to 3 show three targets, 4 to 8 show two, and 9 shows one.
            Assert.Equal(level >= 4 && level < 9, co.twoTargets.activeInHierarchy);
            Assert.Equal(level >= 9, co.oneTarget.activeInHierarchy);
            Assert.Equal(level < 4, co.threeTargets.activeInHierarchy);
            // The red check is skipped on multiples of colorSteps. Otherwise red must be the
            // gradient start over 255 plus rStep times level % colorSteps, to three decimals.
            if (level % co.colorSteps != 0)
                Assert.Equal(co.colorGradient[co.lastColorIndex][0] / 255f + co.rStep * (level % co.colorSteps),
                    co.currentCircle.GetComponent<Renderer>().material.color.r, 3);
        }
        // Twenty frames of dot alpha must contain more than one value, so the alpha changes over
        // time.
        float[] alphas = Enumerable.Range(0, 20).Select(i => { Engine.Frame(); return fm.dotMat.color.a; }).ToArray();
        Assert.True(alphas.Distinct().Count() > 1);
    }

    /// <summary>
    /// Returns the sign of the ring's z rotation change over one frame: 1, -1, or 0 when it did not
    /// turn.
    /// </summary>
    int Spin()
    {
        float before = co.currentCircle.transform.rotation.z;
        Engine.Frame();
        return Math.Sign(co.currentCircle.transform.rotation.z - before);
    }

    [Fact]
    public void ANearTapScoresOneAndATapElsewhereOpensTheSaveMeScreen()
    {
        StartGame();
        // A tap near the target, not on it, scores 1 instead of 2.
        TapAt(0.38f, 0.47f);
        Assert.Equal(1, co.score);
        Wait(0.5f);
        TapAt(0.8f, 100);
        Assert.Equal(1, co.score);
        Assert.True(co.saveMe.activeSelf);
    }

    [Fact]
    public void GameOverPaysOnlyWithCoinsRevivesOnceAndKeepsAHigherBest()
    {
        fm.highscore = 50;
        fm.coins = 5;
        StartGame();
        TapAt(0.8f, 100);
        // With only 5 coins the paid revive does nothing, and the screen stays open.
        Click("PayAndSave");
        Assert.True(co.saveMe.activeSelf);
        Assert.Equal(5, fm.coins);
        Click("WatchVideo");
        Assert.False(co.saveMe.activeSelf);
        TapAt(0.8f, 100);
        Assert.False(co.saveMe.activeSelf);
        Assert.Contains("score = 0", Log);
        // The run ends at 0, below the saved best of 50, so the best stays and newHighscore stays
        // false.
        Assert.Equal(50, fm.highscore);
        Assert.False(fm.newHighscore);

        RewardBasedVideoAd.available = false;
        Restart();
        StartGame();
        TapAt(0.8f, 100);
        // With no video loaded the video revive button is disabled, and after about five seconds
        // the screen closes and the run ends.
        Assert.False(co.rewardVidRespawnButton.interactable);
        Wait(5.1f);
        Assert.False(co.saveMe.activeSelf);
        Assert.Contains("score = 0", Log);
    }

    [Fact]
    public void PromptsFollowThePlayCountUntilClosed()
    {
        fm.timesPlayed = 4;
        SaveAndRestart();
        Assert.False(Shown("OfferScreen") || Shown("RateMenu") || Shown("FacebookMenu"));

        fm.timesPlayed = 9;
        SaveAndRestart();
        // At 9 plays the rate and Facebook prompts show but the offer does not. Closing them keeps
        // them hidden at 20 plays.
        Assert.True(Shown("RateMenu") && Shown("FacebookMenu"));
        Assert.False(Shown("OfferScreen"));
        Click("NotNow");
        Click("CloseFacebook");

        fm.timesPlayed = 20;
        RewardBasedVideoAd.available = false;
        SaveAndRestart();
        Assert.False(Shown("RateMenu") || Shown("FacebookMenu"));
        Assert.False(Find("OfferVideo").GetComponent<Button>().interactable);
    }

    [Fact]
    public void TemporaryNoAdsLapsesAfterADay()
    {
        fm.hasTempNoAds = true;
        // 23 hours after the like the no-ads grant holds, and at 25 hours it has lapsed and the
        // banner returns.
        fm.dateClickedLike = DateTime.Now.AddHours(-23);
        SaveAndRestart();
        Assert.True(fm.hasTempNoAds);
        Assert.DoesNotContain("banner", Log);

        fm.dateClickedLike = DateTime.Now.AddHours(-25);
        SaveAndRestart();
        Assert.False(fm.hasTempNoAds);
        Assert.Contains("banner shown", Log);
    }

    [Fact]
    public void AnInterstitialShowsAfterEveryThirdGame()
    {
        for (int game = 1; game <= 6; game++)
        {
            StartGame();
            Program.Press("escape");
            Wait(0.3f);
            // The integer division expects 0 interstitials after games 1 and 2, 1 after game 3 and
            // 2 after game 6.
            Assert.Equal(game / 3, Log.Split("interstitial shown").Length - 1);
        }
    }

    [Fact]
    public void AchievementsUnlockByTier()
    {
        int[] tiers = { 10, 25, 50, 100, 150, 200, 300, 500, 1000 };
        for (int tier = 0; tier < tiers.Length; tier++)
        {
            // A score one below a tier must report one fewer full achievement than the tier score
            // itself; 24 gives 1 and 25 gives 2.
            Assert.Equal(tier, Unlocked(tiers[tier] - 1));
            Assert.Equal(tier + 1, Unlocked(tiers[tier]));
        }
    }

    /// <summary>
    /// Counts the "at 100%" lines that one CheckAchievements call adds to Log, from the difference
    /// in Split lengths.
    /// </summary>
    int Unlocked(int score)
    {
        int before = Log.Split("at 100%").Length;
        SocialAPI.Singleton.CheckAchievements(score);
        return Log.Split("at 100%").Length - before;
    }
}
