/*
 * Each test drives the game as a player would: it sets values on fm, restarts or clicks through
 * the UI with the GameTest helpers, then checks labels, sprite and clip names, fm and co fields,
 * the save file text and lines written to Log. Values set just before SaveAndRestart are expected
 * to come back after the restart. A plain Restart instead checks that the game itself saved a
 * change made by a click. Store and ad outcomes are steered through
 * StandInStore.approveNextPurchase, RewardBasedVideoAd.available and Application.platform.
 */
using System;
using System.Linq;
using CompleteProject;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// One test for each job in the list of jobs the game offers, driven as a player drives it.
public class JobTests : GameTest
{
    [Fact]
    public void MainMenuShowsTheSavedPlayer()
    {
        fm.coins = 100;
        fm.highscore = 12;
        fm.lastScore = 7;
        fm.soundOn = false;
        fm.usedCircle = 1;
        fm.unlockedCircleIndexes.Add(1);
        fm.usedLockDot = 1;
        fm.unlockedLockDotIndexes.Add(1);
        fm.usedMusic = 2;
        SaveAndRestart();

        // After the restart the menu must show the last score 7, the best 12 and the 100 coins
        // that were saved before it.
        Assert.Equal(new[] { "7", "12", "100" }, new[] { Label("Score"), Label("Highscore"), Label("Coins") });
        Assert.Equal("SoundOff", Find("Sound").GetComponent<Image>().sprite.name);
        Assert.Equal("ShopNotification", Find("Shop").GetComponent<Image>().sprite.name);
        Assert.Equal("CircleSkin1", fm.circleMat.mainTexture.name);
        Assert.Equal("DotSkin1", fm.dotMat.mainTexture.name);
        Assert.Equal("LockDotSkin1", fm.lockDotMat.mainTexture.name);
        Assert.Equal("AnotherSong", fm.music.clip.name);
        // Sound is off, so the music keeps playing but muted instead of stopping.
        Assert.True(fm.music.isPlaying && fm.music.mute);
        Assert.Contains("banner shown", Log);
        Assert.Contains("interstitial YOUR_AD_UNIT_ID_INTERSTITIAL loaded", Log);
    }

    [Fact]
    public void TenthGameOffersAVideoAndTheRateAndFacebookPrompts()
    {
        fm.timesPlayed = 10;
        SaveAndRestart();

        Assert.True(Shown("OfferScreen") && Shown("RateMenu") && Shown("FacebookMenu"));
        Assert.True(Find("OfferVideo").GetComponent<Button>().interactable);
        // Just over five seconds passes with no click, and the offer screen closes on its own.
        Wait(5.1f);
        Assert.False(Shown("OfferScreen"));
    }

    [Fact]
    public void SoundButtonMutesAndIsSaved()
    {
        Click("Sound");
        Assert.Equal("SoundOff", Find("Sound").GetComponent<Image>().sprite.name);
        Assert.True(fm.music.mute);
        Assert.False(fm.tap.isPlaying);

        // No save is forced here, so soundOn being false afterwards shows that the click saved it.
        Restart();
        Assert.False(fm.soundOn);
        Click("Sound");
        Assert.False(fm.music.mute);
        Assert.True(fm.tap.isPlaying);
    }

    [Fact]
    public void DailyRewardPaysThirtyAndRestartsTheCountdown()
    {
        Assert.True(Shown("RewardScreen"));
        Assert.Equal("Next reward : 00:00:00", Label("RewardTimer"));

        Click("Claim");
        Wait(0.5f);
        Assert.Equal(30, fm.coins);
        Assert.Equal("30", Label("Coins"));
        Assert.False(Shown("RewardScreen"));
        // The regex accepts 08:59:50 to 09:00:09, which is a nine-hour countdown read within a few
        // seconds of the claim.
        Assert.Matches("Next reward : 0(8:59:5|9:00:0)", Label("RewardTimer"));
        Restart();
        Assert.False(Shown("RewardScreen"));
    }

    [Fact]
    public void LanguageIsPickedAndSaved()
    {
        Click("Languages");
        Click("Spanish");
        Wait(0.5f);
        Assert.False(Shown("LanguagesMenu"));
        Assert.StartsWith("Próxima recompensa : ", Label("RewardTimer"));

        Restart();
        Assert.Equal("Spanish", fm.language);
        Click("Languages");
        // Escape closes the languages menu only; Engine.quit must stay false.
        Program.Press("escape");
        Assert.False(Shown("LanguagesMenu"));
        Assert.False(Engine.quit);
    }

    [Fact]
    public void ShopBuysAndSelectsSkins()
    {
        fm.coins = 120;
        Click("Shop");
        Assert.Equal("120", Label("ShopCoins"));

        // Dot1 costs 120 - 70 = 50 coins, and buying it also applies the matching lock-dot skin.
        Click("Dot1");
        Assert.Equal(70, fm.coins);
        Assert.Equal("DotSkin1", fm.dotMat.mainTexture.name);
        Assert.Equal("LockDotSkin1", fm.lockDotMat.mainTexture.name);
        // With 70 coins left this click neither charges nor unlocks Circle2.
        Click("Circle2");
        Assert.Equal(70, fm.coins);
        Assert.False(Find("Circle2").GetComponent<Shop>().unlocked);
        // An owned skin is selected again at no cost.
        Click("Dot0");
        Assert.Equal(70, fm.coins);
        Assert.Equal("DotSkin0", fm.dotMat.mainTexture.name);
        Click("CloseShop");
        Assert.Equal("70", Label("Coins"));

        Restart();
        // The restart shows that unlocking Dot1 stored lock-dot index 1, and that selecting Dot0
        // put usedLockDot back to 0.
        Assert.Equal(new[] { 0, 1 }, fm.unlockedLockDotIndexes);
        Assert.Equal(0, fm.usedLockDot);
    }

    [Fact]
    public void PurchasesAreUnpaidUnlessTheTestApprovesThem()
    {
        Click("Shop");
        // approveNextPurchase is not set yet, so this purchase fails and no coins are added.
        Click("Buy1000Coins");
        Assert.Equal(0, fm.coins);
        Assert.Contains("OnPurchaseFailed", Log);

        StandInStore.approveNextPurchase = true;
        Click("Buy1000Coins");
        Assert.Equal(1000, fm.coins);
        Assert.Equal("1000", Label("ShopCoins"));

        // The flag is set again before this purchase instead of relying on the earlier setting.
        StandInStore.approveNextPurchase = true;
        Click("BuyNoAds");
        Assert.True(fm.hasPurchasedNoAds);
        Assert.Null(fm.bannerView);
        // Split gives one more piece than there are matches, so equal lengths before and after
        // show that the second BuyNoAds click logged no new purchase.
        int purchases = Log.Split("Store: purchase").Length;
        Click("BuyNoAds");
        Assert.Equal(purchases, Log.Split("Store: purchase").Length);

        // On the default platform Restore only logs that it is not supported; after switching to
        // IPhonePlayer it reaches the store.
        Click("Restore");
        Assert.Contains("Not supported on this platform", Log);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Click("Restore");
        Assert.Contains("Store: restore finds no purchases", Log);
    }

    [Fact]
    public void RewardedVideoPaysCoinsAndIsDisabledWhenNoneIsLoaded()
    {
        fm.timesPlayed = 10;
        SaveAndRestart();
        Click("OfferVideo");
        // The offer video pays 20, and the shop video pays another 20, making 40, which must also
        // be in the save file.
        Assert.Equal(20, fm.coins);
        Assert.False(Shown("OfferScreen"));
        Click("Shop");
        Click("ShopVideo");
        Assert.Equal("40", Label("ShopCoins"));
        Assert.Contains("<coins>40</coins>", SaveFile);

        RewardBasedVideoAd.available = false;
        Click("ShopVideo");
        // The shop is closed and reopened before the button state is checked.
        Click("CloseShop");
        Click("Shop");
        Assert.False(Find("ShopVideo").GetComponent<Button>().interactable);
    }

    [Fact]
    public void BannerShowsInMenuAndGameAndHidesAtGameOver()
    {
        Assert.Contains("banner shown", Log);
        StartGame();
        // Split length minus one counts the matches, so starting a game must log a second "banner
        // shown".
        Assert.Equal(2, Log.Split("banner shown").Length - 1);
        TapAt(0.8f, 100);
        // The text before the first "lost" must end with the banner being hidden, so the banner is
        // hidden before the loss is logged.
        Assert.EndsWith("Ads: banner hidden", Log.Split("lost")[0].Trim());
    }

    [Fact]
    public void MusicMenuSwitchesSongsAndSoundSets()
    {
        Click("Music");
        Click("AnotherSong");
        // AnotherSong brings the Tap sound, half volume and a musicSpeed of 4, while OriginalSong
        // brings OriginalTap and 8.
        Assert.Equal(2, fm.usedMusic);
        Assert.Equal("AnotherSong", fm.music.clip.name);
        Assert.Equal("Tap", fm.tap.clip.name);
        Assert.Equal(0.5f, fm.music.volume);
        Assert.Equal(4f, co.musicSpeed);

        Click("RandomSong");
        Assert.Contains(fm.music.clip.name, new[] { "OriginalSong", "AnotherSong" });
        Click("OriginalSong");
        Assert.Equal("OriginalTap", fm.tap.clip.name);
        Assert.Equal(8f, co.musicSpeed);
        Restart();
        // The restart shows that the last pick, OriginalSong, was saved.
        Assert.Equal("OriginalSong", fm.music.clip.name);
    }

    [Fact]
    public void TutorialShowsItsImagesInTurn()
    {
        Click("Tutorial");
        // There are three images, Tutorial0 to Tutorial2. A click past the last one closes the
        // menu and logs finishedTutorial = 1.
        Assert.Equal("Tutorial0", Find("TutorialImage").GetComponent<Image>().sprite.name);
        Click("TutorialImage");
        Click("TutorialImage");
        Assert.Equal("Tutorial2", Find("TutorialImage").GetComponent<Image>().sprite.name);
        Click("TutorialImage");
        Assert.False(Shown("TutorialMenu"));
        Assert.Contains("finishedTutorial = 1", Log);
    }

    [Fact]
    public void FacebookVisitShareAndInvite()
    {
        Assert.Contains("No deeplinks", Log);
        Click("Facebook");
        Click("VisitPage");
        Assert.True(fm.hasTempNoAds && fm.checkedFacebook);
        Assert.Contains("Open URL: fb://profile/", Log);
        Wait(1);
        Assert.Contains("Open URL: https://www.facebook.com/", Log);

        fm.highscore = 42;
        Click("Share");
        // The share text carries the current highscore, 42.
        Assert.Contains("Facebook: share \"My best is 42!\"", Log);
        Click("Facebook");
        Click("SharePage");
        // Sharing the page pays 60 coins, starting from zero.
        Assert.Equal(60, fm.coins);
        Assert.Equal("60", Label("Coins"));
        Click("Invite");
        Assert.Contains("GOOD {\"invite\"", Log);
        Restart();
        Assert.DoesNotContain("banner", Log);
    }

    [Fact]
    public void RateOpensTheStoreAndPaysTen()
    {
        fm.timesPlayed = 5;
        SaveAndRestart();
        Application.platform = RuntimePlatform.Android;
        Click("RateUs");
        Assert.Contains("Open URL: market://details", Log);
        Assert.Equal(10, fm.coins);
        Restart();
        // After the restart rated is saved and the rate prompt stays hidden, even though
        // timesPlayed is 5.
        Assert.True(fm.rated);
        Assert.False(Shown("RateMenu"));
    }

    [Fact]
    public void ATapOnTheTargetScoresTwoAndNestsTheRing()
    {
        GameObject first = co.currentCircle;
        StartGame();
        // A tap at (0, 0.05) lands on the target and scores 2.
        TapAt(0, 0.05f);
        Assert.Equal(2, co.score);
        Assert.Equal("2", Label("Score"));
        Wait(0.5f);
        // Half a second later a new circle clone is current, the first ring becomes lastLevel
        // scaled to nextScale on z, and the speed is 5.
        Assert.Equal("Circle(Clone)", co.currentCircle.name);
        Assert.Equal(first, co.lastLevel);
        Assert.Equal(co.nextScale, first.transform.localScale.z);
        Assert.Equal(5f, co.speed);
    }

    [Fact]
    public void GameOverRevivesOnceThenSavesTheBestAndReturnsToTheMenu()
    {
        fm.coins = 10;
        StartGame();
        TapAt(0, 0.05f);
        Wait(0.5f);
        TapAt(0.8f, 100);
        // The revive screen shows the 10 coins, and paying with them leaves 0.
        Assert.Equal("10", Label("TotalCoins"));
        Click("PayAndSave");
        Assert.Equal(0, fm.coins);
        Assert.False(co.saveMe.activeSelf);

        // A second loss in the same run gets no revive screen, and the score of 2 becomes the
        // saved best.
        TapAt(0.8f, 100);
        Assert.False(co.saveMe.activeSelf);
        Assert.Equal(2, fm.highscore);
        Assert.Contains("<highscore>2</highscore>", SaveFile);
        Program.Press("mouse0");
        // Frames run until the main menu appears, with a cap of 3000. One more frame runs before
        // the labels are read.
        for (int i = 0; i < 3000 && !Shown("MainMenuCanvas"); i++) Engine.Frame();
        Engine.Frame();
        Assert.Equal("2", Label("Score"));
        Assert.Equal("2", Label("Highscore"));
    }

    [Fact]
    public void EscapeGoesBackAndQuitsFromTheMenu()
    {
        StartGame();
        Program.Press("escape");
        Assert.True(Shown("MainMenuCanvas"));
        StartGame();
        TapAt(0.8f, 100);
        Program.Press("escape");
        // Escape on the revive screen ends the run and logs the score. Escape a short time later
        // returns to the menu.
        Assert.Contains("score = 0", Log);
        Wait(0.1f);
        Program.Press("escape");
        Assert.True(Shown("MainMenuCanvas"));

        Click("Shop");
        Program.Press("escape");
        // The first escape only closes the shop. A second escape on the main menu sets
        // Engine.quit.
        Assert.False(Shown("ShopMenu"));
        Assert.False(Engine.quit);
        Program.Press("escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void FinalScoreIsReportedWithItsAchievements()
    {
        StartGame();
        // The score is set directly to 60 before losing. That reports it to the leaderboard and
        // fully unlocks the expert achievement but not the master one.
        co.score = 60;
        LoseRun();
        Assert.Contains("Play Games: score 60 reported to YOUR_LEADERBOARD_ID_BEST_SCORES", Log);
        Assert.Contains("YOUR_ACHIEVEMENT_ID_EXPERT at 100%", Log);
        Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_MASTER", Log);
    }

    [Fact]
    public void MenuDotsMoveInAPaletteColour()
    {
        Vector3 start = Find("RotatingDot").transform.localPosition;
        Wait(0.2f);
        // Within 0.2 s the rotating dot's x must change and the bouncing dot must be away from y =
        // 0.5.
        Assert.NotEqual(start.x, Find("RotatingDot").transform.localPosition.x);
        Assert.NotEqual(0, Find("BouncingDot").transform.localPosition.y - 0.5f);
        // The dot material colour must equal RGBColor of one entry in colorDotGradient.
        Assert.Contains(co.colorDotGradient, c => co.RGBColor(c).Equals(fm.dotMat.color));
    }
}
