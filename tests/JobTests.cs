/*
 * Each test plays the game on a fresh data folder through the GameTest helpers and checks one job
 * by what shows: texts, active screens, object counts, values kept over StartProgram, and exact
 * lines in the captured log. Timings follow DropOn's schedule: a 0.6 s drop is checked just after
 * the 0.4 s landing, and the default 1.8 s drop after the bounce. Store and MoPubAndroid flags are
 * static and outlive a test, so tests that set them reset them in finally blocks.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One test for each of the game's jobs, played as a player would.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void TheFirstStartSavesAndALaterStartLoadsTheSavedLevelCoinsAndScore()
    {
        // The save file exists right after the first start, holding level 1 and no coins.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "playerInfo.dat")));
        Assert.Equal(1, game.currentLevel);
        Assert.Equal(0, game.GetCurrencyCount());

        // Level 1's single box, hit at its centre, wins 20 points; 3 coins are then given outside
        // a win.
        WinLevel();
        game.UpdateCurrency(3, false);
        // StartProgram restarts on the same data folder, so these values have to survive a
        // restart.
        StartProgram();

        Assert.Equal(2, game.currentLevel);
        Assert.Equal(3, game.GetCurrencyCount());
        Assert.Equal("20", game.scoreText.text);
    }

    [Fact]
    public void ALevelHasItsBoxCountTheSameLayoutEachTimeAndObstaclesFromTheirFirstLevel()
    {
        // Pairs of level and box count; levels 13 and 20 repeat the counts of 3 and 10.
        foreach (var (number, boxes) in new[] { (3, 3), (10, 10), (13, 3), (20, 10) })
        {
            BuildLevel(number);
            Assert.Equal(boxes, level.activePlatforms.Count);
        }

        BuildLevel(3);
        // Obstacles first appear at level 4, and level 4 must be laid out the same after level 5
        // was built in between.
        Assert.Empty(level.obstacles);
        BuildLevel(4);
        Assert.Single(level.obstacles);
        string layout = Layout();
        BuildLevel(5);
        BuildLevel(4);
        Assert.Equal(layout, Layout());

        // Spawning directly, outside StartInitStage, brings no obstacles even though level 4 is
        // still set.
        level.ClearPlatforms();
        level.ClearObstacles();
        level.SpawnObjects();
        Assert.Empty(level.obstacles);
    }

    private static string Layout()
    {
        // Joins each box's Platform subtype and position, then the first obstacle's position, so
        // it needs a level with an obstacle.
        string layout = "";
        foreach (GameObject box in level.activePlatforms)
        {
            layout += box.GetComponent<Platform>().GetType().Name + box.transform.position;
        }
        return layout + level.obstacles[0].transform.position;
    }

    [Fact]
    public void DraggingShowsTheTrajectoryAndReleasingLaunchesTheBallAwayFromTheDrag()
    {
        PhysicsStats physics = ball.GetComponent<PhysicsStats>();
        // Before Play, a drag draws no trajectory.
        Engine.Press(540, 900);
        Engine.Move(340, 700);
        Assert.Equal(0, physics.trajectLine.positionCount);
        Engine.Release();

        Click("Play");
        // The finger moves from (540, 900) to (340, 700), -200 on both axes; release gives a
        // direction positive on both, opposite the drag.
        Engine.Press(540, 900);
        Wait(0.1f);
        Engine.Move(340, 700);
        Wait(0.1f);
        Assert.True(physics.trajectLine.positionCount > 0);
        Assert.True(ball.dragLine.enabled);

        Engine.Release();
        Assert.False(ball.dragLine.enabled);
        Assert.True(physics.moveDirection.x > 0 && physics.moveDirection.y > 0);
    }

    [Fact]
    public void ABoxHitScoresTenOrTwentyNearItsCentreTurnsGreyAndCountsOnce()
    {
        BuildLevel(3);
        GameObject first = level.activePlatforms[1];
        // At 0.6 s the ball has just landed, so the score and the x20 text are seen before that
        // text leaves the used list.
        DropOn(first, 0f, 0.6f);
        Assert.Equal("20", game.scoreText.text);
        Assert.Contains(PoolManager.poolManagerInstance.usedPointsText, text => text is PointsTextX20);
        Assert.Equal(Color.grey, first.GetComponent<MeshRenderer>().material.GetColor("_Color"));
        Assert.False(level.currentSolidObject.GetComponent<Rigidbody>().isKinematic);

        // A second landing on the grey box leaves the score at 20.
        DropOn(first);
        Assert.Equal("20", game.scoreText.text);
        Assert.Contains("Audio: play 5", log.ToString());
        Assert.DoesNotContain(PoolManager.poolManagerInstance.usedPointsText, text => text is PointsTextX20);

        // 0.7 off centre scores 10, making 30; GetType() compares the exact type, so a subclass of
        // PointsText would not match.
        DropOn(level.activePlatforms[2], 0.7f, 0.6f);
        Assert.Equal("30", game.scoreText.text);
        Assert.Contains(PoolManager.poolManagerInstance.usedPointsText, text => text.GetType() == typeof(PointsText));
    }

    [Fact]
    public void FlyingThroughACoinCountsItAndWinningAddsItToTheCoins()
    {
        BuildLevel(3);
        Collectible coin = level.coins[0].GetComponent<Collectible>();
        // Placing the ball on the coin collects it within 0.1 s, but coins rise only at the win,
        // from 0 to 1.
        ball.transform.position = coin.transform.position;
        Wait(0.1f);
        Assert.DoesNotContain(coin, PoolManager.poolManagerInstance.usedCollectibles);
        Assert.Contains("Audio: play 6", log.ToString());
        Assert.Equal(0, game.GetCurrencyCount());

        WinLevel();
        Assert.Equal(1, game.GetCurrencyCount());
    }

    [Fact]
    public void TheLastBoxBringsTheWinScreenAndRaisesTheLevel()
    {
        Click("Play");
        // One off-centre drop, worth 10, wins level 1, so that level holds a single box.
        DropOn(level.activePlatforms[0], 0.7f);
        Assert.True(game.winUI.activeSelf);
        Assert.False(game.gameUI.activeSelf);
        Assert.Equal("Level 1 Completed!", game.winLevelText.text);
        Assert.Equal("10", game.winScoreText.text);
        Assert.Equal(2, game.currentLevel);
    }

    [Fact]
    public void AnObstacleOrAFallBringsTheDeathScreenWithTheScoresAndTheAdButton()
    {
        BuildLevel(4);
        Click("Play");
        // The centre drop scores 20; touching the obstacle then ends the run with that score as
        // the best.
        DropOn(level.activePlatforms[0]);
        ball.transform.position = level.obstacles[0].transform.position;
        Wait(1.5f);
        Assert.True(game.deathUI.activeSelf);
        Assert.Equal("Level 4 Failed!", game.deathLevelText.text);
        Assert.Equal("20", game.deathScoreText.text);
        Assert.Equal("Best: 20", game.deathScoreBestText.text);
        // With no coins the coin continue is missing while the ad continue is there.
        Assert.NotNull(FindButton("ContinueAd"));
        Assert.Null(FindButton("ContinueCoin"));

        Click("Restart");
        Wait(1f);
        Click("Play");
        // A later run scoring 0 keeps the best at 20.
        Die();
        Assert.Equal("0", game.deathScoreText.text);
        Assert.Equal("Best: 20", game.deathScoreBestText.text);
    }

    [Fact]
    public void ACoinContinuesAboveTheLastBoxOnASolidPlatformWhenThatBoxFell()
    {
        BuildLevel(3);
        Click("Play");
        // Two coins are given so that one can pay for the continue, leaving 1.
        game.UpdateCurrency(2, false);
        DropOn(level.activePlatforms[0], 0.7f);
        Wait(4f);
        Assert.True(game.deathUI.activeSelf);

        Click("ContinueCoin");
        Click("CoinYes");
        Wait(1f);
        Assert.Equal(1, game.GetCurrencyCount());
        Assert.True(game.gameUI.activeSelf);
        // The solid platform sits exactly at the last box position, and the ball starts above it
        // with x equal to one decimal place.
        Vector3 lastBox = ball.GetLastPlatformPos();
        Assert.Equal(lastBox, level.currentSolidObject.transform.position);
        Assert.Equal(lastBox.x, ball.transform.position.x, 1);
        Assert.True(ball.transform.position.y > lastBox.y);
    }

    [Fact]
    public void TheAdButtonWorksOnlyWithAnAdLoadedAndOnlyARewardPaysFiveCoins()
    {
        // These static flags outlive the test, so finally resets them; while requests fail, the ad
        // button is disabled.
        MoPubAndroid.requestsFail = true;
        MoPubAndroid.closeEarly = true;
        try
        {
            Click("Play");
            Die();
            Wait(0.5f);
            Assert.False(FindButton("ContinueAd").enabled);

            MoPubAndroid.requestsFail = false;
            // Requests are allowed again and 7 s pass before the ad is used; an ad closed early
            // pays nothing.
            Wait(7f);
            Click("ContinueAd");
            Click("AdYes");
            Wait(3f);
            Assert.Equal(0, game.GetCurrencyCount());

            // A watched ad pays 5 coins, which brings the coin continue, and another rewarded ad
            // is loaded afterwards.
            MoPubAndroid.closeEarly = false;
            Wait(0.5f);
            Click("ContinueAd");
            Click("AdYes");
            Wait(3f);
            Assert.Equal(5, game.GetCurrencyCount());
            Assert.NotNull(FindButton("ContinueCoin"));
            Assert.True(AdManagerMoPub.adManagerMoPubInstance.CheckIfRewardAdLoaded());
        }
        finally
        {
            MoPubAndroid.requestsFail = false;
            MoPubAndroid.closeEarly = false;
        }
    }

    [Fact]
    public void RestartGoesBackToTheMenuWithNoScoreOnTheSameLevel()
    {
        BuildLevel(2);
        Click("Play");
        DropOn(level.activePlatforms[0]);
        Die();
        Click("Restart");
        Wait(1f);
        // Restart rebuilds level 2 with both boxes, though one was hit, and shows the menu with
        // score 0.
        Assert.Equal("0", game.scoreText.text);
        Assert.True(game.mainMenuUI.activeSelf);
        Assert.False(game.deathUI.activeSelf);
        Assert.False(game.GetPlayerActive());
        Assert.Equal(2, game.currentLevel);
        Assert.Equal(2, level.activePlatforms.Count);
    }

    [Fact]
    public void NextLevelPlaysAnInterstitialOnlyOnceTheAdTimerIsReadyAndNeverInNoAdsMode()
    {
        WinLevel();
        // The first Next only fades, for under 1 s, and shows no interstitial since the ad timer
        // is not ready.
        Click("Next");
        Assert.True(FadeScreen.instance.fadeImage.gameObject.activeSelf);
        Wait(1f);
        Assert.False(FadeScreen.instance.fadeImage.gameObject.activeSelf);
        Assert.Equal(2, level.activePlatforms.Count);
        Assert.Equal(0, Interstitials());

        // After 75 s the next Next shows an interstitial: time and sound stop while it plays and
        // return within 2 more seconds.
        Wait(75f);
        WinLevel();
        Click("Next");
        Wait(0.5f);
        Assert.Equal(0, Time.timeScale);
        Assert.False(AudioManager.audioManagerInstance.canSound);
        Wait(2f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(AudioManager.audioManagerInstance.canSound);
        Assert.Equal(1, Interstitials());
        Assert.Equal(3, level.activePlatforms.Count);

        // Right after that the timer is spent, so the count stays 1.
        WinLevel();
        Click("Next");
        Wait(1f);
        Assert.Equal(1, Interstitials());

        // In no-ads mode even 80 s of waiting shows none; this fourth win reaches level 5 with 5
        // boxes.
        game.noAdsMode = true;
        Wait(80f);
        WinLevel();
        Click("Next");
        Wait(3f);
        Assert.Equal(1, Interstitials());
        Assert.Equal(5, level.activePlatforms.Count);
    }

    private int Interstitials()
    {
        // Splitting on the message gives one piece more than there are matches: two shows split
        // the log into three pieces, giving 2.
        return log.ToString().Split("MoPub: showing interstitial").Length - 1;
    }

    [Fact]
    public void RemovingAdsNeedsAPaidStoreAndItsReceiptIsSeenAtTheNextStart()
    {
        // Without a paid store the purchase fails and no-ads stays off.
        Wait(0.2f);
        Click("NoAds");
        Click("NoAdsYes");
        Wait(0.2f);
        Assert.False(game.noAdsMode);
        Assert.Contains("OnPurchaseFailed", log.ToString());

        Store.paid = true;
        try
        {
            Click("NoAds");
            Click("NoAdsYes");
            Wait(0.2f);
            Assert.True(game.noAdsMode);
            Assert.True(game.noAdsButton.GetComponent<RectTransform>().anchoredPosition.y < -1000);

            // After a restart, no-ads comes back within 0.5 s from the owned purchase.
            StartProgram();
            Wait(0.5f);
            Assert.True(game.noAdsMode);
        }
        finally
        {
            // Clearing owned keeps this purchase from reaching later tests.
            Store.paid = false;
            Store.owned.Clear();
        }
    }

    [Fact]
    public void TheTenCoinsButtonNeedsAPaidStoreAndItsCoinsAreSaved()
    {
        Wait(0.2f);
        Click("Coins10");
        Wait(0.2f);
        Assert.Equal(0, game.GetCurrencyCount());
        Assert.Contains("IAPButton: purchase of coins_10 failed", log.ToString());

        Store.paid = true;
        try
        {
            Click("Coins10");
            Wait(0.2f);
            Assert.Equal("10", game.currencyText.text);
            StartProgram();
            Assert.Equal(10, game.GetCurrencyCount());
        }
        finally
        {
            Store.paid = false;
            Store.owned.Clear();
        }
    }

    [Fact]
    public void TheSettingsSwitchMutesTheSoundsAndIsRememberedAtTheNextStart()
    {
        Click("Settings");
        Assert.Equal("Sound Off", game.settingsButton.soundText.text);
        // heard marks the log length, so Substring reads only what was written after it; while
        // muted, a drop plays nothing.
        int heard = log.ToString().Length;
        DropOn(level.activePlatforms[0]);
        Assert.DoesNotContain("Audio: play", log.ToString().Substring(heard));

        StartProgram();
        // The muted setting is restored at start, and pressing Settings again turns sound back on.
        Assert.True(AudioManager.audioManagerInstance.soundDisabled);
        Assert.Equal("Sound Off", game.settingsButton.soundText.text);
        Click("Settings");
        heard = log.ToString().Length;
        DropOn(level.activePlatforms[0]);
        Assert.Contains("Audio: play", log.ToString().Substring(heard));
    }

    [Fact]
    public void CompletingTheUnlockLevelUnlocksALookThatTheBallWearsNowAndAfterARestart()
    {
        CustomizationManager looks = CustomizationManager.instance;
        WinLevel();
        // Winning level 1 unlocks nothing; winning level 2 unlocks only the first look and shows
        // its banner until Next.
        Assert.False(looks.customizationData[0].unlocked);
        Click("Next");
        Wait(1f);
        WinLevel();
        Assert.True(looks.customizationData[0].unlocked);
        Assert.False(looks.customizationData[1].unlocked);
        Assert.True(looks.customisationBanner.gameObject.activeSelf);
        Click("Next");
        Wait(1f);
        Assert.False(looks.customisationBanner.gameObject.activeSelf);
        AssertWearsTheFirstLook();

        StartProgram();
        AssertWearsTheFirstLook();
    }

    private static void AssertWearsTheFirstLook()
    {
        // Wearing a look means its object and trail are shown while the ball's own mesh and trail
        // are hidden.
        Assert.Equal(0, CustomizationManager.instance.GetEquippedCustomization());
        Assert.True(ball.alternatePlayerObjects[0].gameObject.activeSelf);
        Assert.False(ball.alternatePlayerObjects[1].gameObject.activeSelf);
        Assert.False(ball.GetComponent<MeshRenderer>().enabled);
        Assert.True(ball.alternatePlayerObjects[0].trail.gameObject.activeSelf);
        Assert.False(ball.moveTrail.gameObject.activeSelf);
    }

    [Fact]
    public void WinningLevelElevenShowsTheRateMenuOnceAndRateOpensTheStorePage()
    {
        BuildLevel(11);
        WinLevel();
        // Winning level 11 shows the rate menu; Rate logs a store page being opened and closes the
        // menu.
        Assert.True(game.rateMenu.activeSelf);
        Click("Rate");
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details", log.ToString());
        Assert.False(game.rateMenu.activeSelf);

        // A second win of level 11 does not show it again.
        BuildLevel(11);
        WinLevel();
        Assert.False(game.rateMenu.activeSelf);
    }
}
