/*
 * Tests the game's rules against the shared ad manager and pool singletons, using the level, ball,
 * time and drop helpers of the GameTest base. Each test drives the game by counting ads,
 * requesting ads, loading from the pool, building levels, dropping onto boxes or winning levels.
 * It then waits simulated seconds and asserts the resulting state. The reward-failure test flips a
 * static failure flag that every later request sees, so it restores the flag in a finally block.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on: the ad manager's pacing, the pool, the boxes' solidity and the looks.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Read through the static instance on every access, so each test sees whichever manager
    /// currently exists.
    /// </summary>
    private static AdManagerMoPub ads => AdManagerMoPub.adManagerMoPubInstance;
    private static PoolManager pool => PoolManager.poolManagerInstance;

    [Fact]
    public void TheFifthAdCountRequestsAnInterstitialEarly()
    {
        // Four counts leave no interstitial loaded; only the fifth count starts a request, checked
        // after 0.1 seconds.
        for (int i = 0; i < 4; i++)
        {
            ads.IncrementAdCounter();
        }
        Wait(0.1f);
        Assert.False(ads.CheckIfAdLoaded());

        ads.IncrementAdCounter();
        Wait(0.1f);
        Assert.True(ads.CheckIfAdLoaded());
    }

    [Fact]
    public void AnAdBeforeTheTimerIsSkippedAndARewardSetsTheTimerBackToHalf()
    {
        // The -1 start value tells apart a callback that never ran from any real result code.
        int result = -1;
        game.StartCoroutine(ads.ShowAdWhenReady("normal", code => result = code));
        // Code 1 arrives synchronously, before the ad timer runs out, and the sound flag stays on.
        Assert.Equal(1, result);
        Assert.True(AudioManager.audioManagerInstance.canSound);

        Wait(76f);
        game.StartCoroutine(ads.ShowAdWhenReady("reward", code => result = code));
        Wait(2f);
        // After 76 seconds a reward ad is shown, reporting code 3.
        Assert.Equal(3, result);

        Wait(36f);
        game.StartCoroutine(ads.ShowAdWhenReady("normal", code => result = code));
        // At 36 seconds after the reward a normal ad is still skipped, while at 38.5 seconds it
        // gets code 0, so the threshold lies between them.
        Assert.Equal(1, result);
        Wait(2.5f);
        game.StartCoroutine(ads.ShowAdWhenReady("normal", code => result = code));
        Wait(2f);
        Assert.Equal(0, result);
    }

    [Fact]
    public void AFailedRewardLoadIsRetriedAboutSixSecondsLaterAndShowingNoRewardAdReportsAFailure()
    {
        MoPubAndroid.requestsFail = true;
        try
        {
            Wait(1f);
            int result = -1;
            game.StartCoroutine(ads.ShowAdWhenReady("reward", code => result = code));
            // With requests failing, no reward ad is ready, so the callback gets code 2 and sound
            // is left on.
            Assert.Equal(2, result);
            Assert.True(AudioManager.audioManagerInstance.canSound);
            MoPubAndroid.requestsFail = false;
            // The retry lands between 4.5 and 6 seconds after requests resume.
            Wait(4.5f);
            Assert.False(ads.CheckIfRewardAdLoaded());
            Wait(1.5f);
            Assert.True(ads.CheckIfRewardAdLoaded());
        }
        finally
        {
            MoPubAndroid.requestsFail = false;
        }
    }

    [Fact]
    public void ThePoolLoadsByExactKindAndUnloadAllReturnsEverything()
    {
        int loaded = 0;
        // Drains plain platforms until LoadPlatform returns null; the exact type check shows that
        // subclasses are never handed out for Platform.
        for (Platform box = pool.LoadPlatform<Platform>(Vector3.zero); box != null; box = pool.LoadPlatform<Platform>(Vector3.zero))
        {
            Assert.Equal(typeof(Platform), box.GetType());
            loaded++;
        }
        Assert.Equal(9, loaded);
        // Loading by the Type argument also finds nothing once the plain kind is used up.
        Assert.Null(pool.Load(Vector3.zero, typeof(Platform)));
        Obstacle obstacle = pool.LoadObstacle<ObstacleMoving>(new Vector3(5f, 5f, 0f));
        Assert.Equal(typeof(ObstacleMoving), obstacle.GetType());
        Assert.Equal(1, pool.GetObstacleCount<ObstacleMoving>());
        // Counts go by exact kind, so the moving obstacle is not counted under Obstacle.
        Assert.Equal(0, pool.GetObstacleCount<Obstacle>());
        Wait(0.5f);
        Assert.Equal(5f, obstacle.transform.position.y);
        // Within 0.5 seconds the moving obstacle shifts horizontally within 1.5 of its start and
        // keeps its height.
        Assert.InRange(obstacle.transform.position.x, 3.5f, 6.5f);
        Assert.NotEqual(5f, obstacle.transform.position.x);

        pool.UnloadAllPlatforms();
        pool.UnloadAllObstacles();
        Assert.Empty(pool.usedPlatforms);
        // Unloading everything returns 30 platforms and 10 obstacles to the ready lists.
        Assert.Equal(30, pool.readyPlatforms.Count);
        Assert.Equal(10, pool.readyObstacles.Count);
        Assert.Equal(pool.obstacleGroup, obstacle.transform.parent);
        Vector3 parkedObstacle = obstacle.transform.position;
        Wait(0.5f);
        // A parked obstacle is parented back under obstacleGroup and no longer moves.
        Assert.Equal(parkedObstacle, obstacle.transform.position);
    }

    [Fact]
    public void ARandomBoxTurnsIntoAnotherKindKeepsItsIdAndIsSolidUnlessItFalls()
    {
        // Each pair is a level number and the id of its random box.
        foreach (var (number, id) in new[] { (7, 3), (13, 0) })
        {
            BuildLevel(number);
            RandomBox randomBox = level.activePlatforms[id].GetComponent<RandomBox>();
            DropOn(randomBox.gameObject, 0.7f, 0.6f);
            // The replacement is taken as the newest entry in usedPlatforms.
            Platform replacement = (Platform)pool.usedPlatforms[pool.usedPlatforms.Count - 1];
            Assert.False(randomBox.gameObject.activeSelf);
            Assert.NotEqual(typeof(RandomBox), replacement.GetType());
            Assert.Equal(id, replacement.GetId());
            Assert.True(replacement.isHit);
            // The level still maps the id to the hidden random box, not to the replacement.
            Assert.Same(randomBox, level.GetActivePlatform(id));
            // The random box stays solid unless its replacement is a falling box.
            Assert.Equal(!(replacement is PlatformFalling), randomBox.isSolid);
        }
    }

    [Fact]
    public void AFallingBoxIsNoLongerSolidOnceHit()
    {
        BuildLevel(3);
        Platform falling = level.activePlatforms[0].GetComponent<PlatformFalling>();
        Assert.True(falling.isSolid);
        DropOn(falling.gameObject, 0f, 0.6f);
        Assert.False(falling.isSolid);
        // Landing on the falling box clears isSolid and disables its collider.
        Assert.False(falling.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void ALaterLookIsEquippedInsteadOfTheOneWornBefore()
    {
        BuildLevel(2);
        WinLevel();
        BuildLevel(5);
        WinLevel();
        // After wins on levels 2 and 5, look 0 is unequipped, look 1 is equipped, and the ball's
        // alternate objects switch to match.
        Assert.False(CustomizationManager.instance.customizationData[0].equipped);
        Assert.Equal(1, CustomizationManager.instance.GetEquippedCustomization());
        Assert.False(ball.alternatePlayerObjects[0].gameObject.activeSelf);
        Assert.True(ball.alternatePlayerObjects[1].gameObject.activeSelf);
    }
}
