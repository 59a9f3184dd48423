/// <summary>
/// Obstacle kinds by level: Obstacle from level 4 and ObstacleMoving from level 8, weighted 70 to
/// 30. Below level 4 a draw gives null, and GetSmallestActiveLevel scans every entry to return that
/// 4.
/// </summary>
public static class ObstacleChanceData
{
    private static readonly ChanceData[] obstacles =
    {
        new ChanceData(typeof(Obstacle), 4, 70),
        new ChanceData(typeof(ObstacleMoving), 8, 30)
    };

    public static int GetSmallestActiveLevel()
    {
        int smallest = int.MaxValue;
        foreach (ChanceData obstacle in obstacles)
        {
            if (obstacle.firstLevel < smallest)
            {
                smallest = obstacle.firstLevel;
            }
        }
        return smallest;
    }

    public static System.Type ChooseRandomObstacle(int level)
    {
        return ChanceData.ChooseRandom(obstacles, level);
    }
}
