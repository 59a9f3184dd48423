/// <summary>
/// Collectible is the only kind drawn up to level 5. From level 6, CollectibleTrajectory joins it
/// at a weight of 70 to 30.
/// </summary>
public static class CollectibleChanceData
{
    private static readonly ChanceData[] collectibles =
    {
        new ChanceData(typeof(Collectible), 1, 70),
        new ChanceData(typeof(CollectibleTrajectory), 6, 30)
    };

    public static System.Type ChooseRandomCollectible(int level)
    {
        return ChanceData.ChooseRandom(collectibles, level);
    }
}
