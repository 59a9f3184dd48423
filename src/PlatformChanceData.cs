/// <summary>
/// Box kinds by level: Platform from 1, PlatformFalling from 3 and RandomBox from 5, weighted 60,
/// 25 and 15.
/// </summary>
public static class PlatformChanceData
{
    private static readonly ChanceData[] platforms =
    {
        new ChanceData(typeof(Platform), 1, 60),
        new ChanceData(typeof(PlatformFalling), 3, 25),
        new ChanceData(typeof(RandomBox), 5, 15)
    };

    public static System.Type ChooseRandomPlatform(int level)
    {
        return ChanceData.ChooseRandom(platforms, level);
    }
}
