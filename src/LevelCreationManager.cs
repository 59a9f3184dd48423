/*
 * Builds each level's course: a solid start platform, then a chain of pooled platforms stepping
 * rightward from it, then obstacles and collectibles placed in the gaps between neighbouring
 * platforms. Spawn is the entry point and runs the steps in a fixed order, because later steps
 * read state left by earlier ones: lastPos chains platform positions, currentSolidObject anchors
 * the first gap and the fall limit, and activePlatforms feeds the gap scan. Random is seeded from
 * the level number, so a given level gets the same sequence of random values each time it is
 * built.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelCreationManager : MonoBehaviour
{
    /// <summary>
    /// Platforms in spawn order; each one's id equals its index at spawn.
    /// </summary>
    public List<GameObject> activePlatforms = new List<GameObject>();
    public List<GameObject> obstacles = new List<GameObject>();
    public List<GameObject> coins = new List<GameObject>();
    public List<GameObject> boxBits = new List<GameObject>();

    /// <summary>
    /// Position of the most recently placed platform; each new platform is offset from it.
    /// </summary>
    Vector3 lastPos;
    public GameObject[] platformTypes;
    public GameObject platform;
    public GameObject platformSolid;
    public GameObject platformQuestion;
    public GameObject obstacleObject;
    /// <summary>
    /// The start platform, instantiated rather than pooled; it is the left neighbour of the first
    /// gap and the starting fall limit.
    /// </summary>
    public PlatformSolid currentSolidObject;
    public GameObject coin;
    int boxAmount;

    /// <summary>
    /// Random offset ranges for platform placement, set from the level in Spawn and capped at 12.
    /// </summary>
    public float currentSpawnHeightCalc;
    public float currentSpawnWidthCalc;

    [SerializeField]
    private int currentLevelCoinCount = 0;

    public void SetActivePlatform(int num, GameObject _platform)
    {
        activePlatforms[num] = _platform;
    }

    /// <summary>
    /// Linear search by id rather than by index; returns the first match, or null when none
    /// matches.
    /// </summary>
    public Platform GetActivePlatform(int id)
    {
        for (int i = 0; i < activePlatforms.Count; i++)
        {
            if (activePlatforms[i].GetComponent<Platform>().GetId() == id)
            {
                return activePlatforms[i].GetComponent<Platform>();
            }
        }
        return null;
    }

    public int GetCurrentLevelCoinCount()
    {
        return currentLevelCoinCount;
    }

    public void Spawn()
    {
        boxAmount = Game.gameInstance.GetBoxCount();
        currentSpawnWidthCalc = (Game.gameInstance.currentLevel * 1.5f);
        currentSpawnHeightCalc = (Game.gameInstance.currentLevel * 0.8f);
        // Seeding before any other Random call makes the layout repeat for the same level.
        Random.InitState(Game.gameInstance.currentLevel);
        lastPos = new Vector3(-46.52f, 0.0f, 2.7485f);
        // Old objects go back to the pool before new ones load, so the lists hold only this
        // level's objects.
        ClearPlatforms();
        ClearObstacles();
        ClearCollectibles();
        // Must run after the ranges and box count are set and before any platform is placed.
        SpawnLimitChecks();
        SpawnSolidPlatform(lastPos);
        SpawnPlatforms();
        SpawnObjects();
    }

    /// <summary>
    /// A candidate spot for an obstacle or collectible in a gap, with half the gap width kept
    /// alongside it.
    /// </summary>
    private struct ObjectSpawnInfo
    {
        private Vector3 position;
        private float arcPointY;

        public Vector3 GetPosition()
        {
            return position;
        }

        public void SetPosition(Vector3 _position)
        {
            position = _position;
        }

        public float GetArcPointY()
        {
            return arcPointY;
        }

        public void SetArcPointY(float yValue)
        {
            arcPointY = yValue;
        }
    }

    /// <summary>
    /// Compares each platform with the one before it and returns one spot for each gap at least 3.5
    /// units wide.
    /// </summary>
    private List<ObjectSpawnInfo> GenerateObjectSpawnPoints()
    {
        List<ObjectSpawnInfo> spawnPoints = new List<ObjectSpawnInfo>();

        for (int i = 0; i < activePlatforms.Count; i++)
        {
            var platform = activePlatforms[i];
            GameObject lastPlatform = null;

            // The first pooled platform has no pooled predecessor, so its gap is measured from the
            // solid start platform.
            if (i == 0)
            {
                lastPlatform = currentSolidObject.gameObject;
            }
            else
            {
                lastPlatform = activePlatforms[i - 1];
            }

            float xLength = Mathf.Abs(lastPlatform.transform.position.x - platform.transform.position.x);

            if (xLength >= 3.5f)
            {
                // Steps back half the gap from the right platform: neighbours at x 0 and x 6 give
                // a gap of 6 with its midpoint at 3.
                float gapMidpoint = platform.transform.position.x - (xLength * 0.5f);
                float gapYValue;

                // Uses the higher of the two platform heights, so heights 1 and -2 give 1.
                if (platform.transform.position.y > lastPlatform.transform.position.y)
                {
                    gapYValue = platform.transform.position.y;
                }
                else
                {
                    gapYValue = lastPlatform.transform.position.y;
                }

                Vector3 point = new Vector3(gapMidpoint, gapYValue, 2.748554f);
                ObjectSpawnInfo objectPos = new ObjectSpawnInfo();
                objectPos.SetPosition(point);
                objectPos.SetArcPointY(xLength * 0.5f);
                spawnPoints.Add(objectPos);
            }
        }

        return spawnPoints;
    }

    /// <summary>
    /// Fills gaps with obstacles first, then with collectibles; points taken for obstacles are
    /// removed, so the two never share a gap.
    /// </summary>
    public void SpawnObjects()
    {
        List<ObjectSpawnInfo> spawnPoints = GenerateObjectSpawnPoints();
        List<ObjectSpawnInfo> spawnVals = new List<ObjectSpawnInfo>();
        // Grows by one for every ten levels above the smallest level that has obstacles: level 35
        // with a smallest active level of 5 gives 3.
        int numToSpawn = (int)Mathf.Floor((Game.gameInstance.currentLevel - ObstacleChanceData.GetSmallestActiveLevel()) / 10);

        // Capped by the number of gaps and at 5, but at least 1 whenever a gap exists.
        if(numToSpawn > spawnPoints.Count)
        {
            numToSpawn = spawnPoints.Count;
        }
        
        if(numToSpawn > 5)
        {
            numToSpawn = 5;
        }
        else if(numToSpawn <= 0 && spawnPoints.Count > 0)
        {
            numToSpawn = 1;
        }
        
        if (numToSpawn > 0)
        {
            for (int i = 0; i < numToSpawn; i++)
            {
                // Picks without replacement: each chosen point is removed so it cannot be chosen
                // twice.
                int index = Random.Range(0, spawnPoints.Count);
                spawnVals.Add(spawnPoints[index]);
                spawnPoints.RemoveAt(index);
            }

            for (int i = 0; i < spawnVals.Count; i++)
            {
                System.Type newObstacleType = ObstacleChanceData.ChooseRandomObstacle(Game.gameInstance.currentLevel);

                // Obstacles sit 2.5 units above the gap point.
                if(newObstacleType != null) //Just in case something went wrong
                    obstacles.Add(PoolManager.poolManagerInstance.Load((spawnVals[i].GetPosition() + new Vector3(0, 2.5f, 0)), newObstacleType).gameObject);
            }

            spawnVals.Clear();
        }

        // The int Range excludes its upper bound, so level 25 gives 0 to 3 collectibles and levels
        // below 10 give 0 or 1.
        int numCoinsToSpawn = Random.Range(0, 2 + (int)Mathf.Floor((Game.gameInstance.currentLevel / 10)));
        if (numCoinsToSpawn > spawnPoints.Count)
            numCoinsToSpawn = spawnPoints.Count;

        for (int i = 0; i < numCoinsToSpawn; i++)
        {
            int index = Random.Range(0, spawnPoints.Count);
            spawnVals.Add(spawnPoints[index]);
            spawnPoints.RemoveAt(index);
        }

        for (int i = 0; i < spawnVals.Count; i++)
        {

            System.Type collectibleType = CollectibleChanceData.ChooseRandomCollectible(Game.gameInstance.currentLevel);

            // The plain Collectible type spawns only when Range(0, 5) returns 0, 1 or 2, a 3 in 5
            // chance; any other chosen type always spawns.
            if(collectibleType != typeof(Collectible) || Random.Range(0, 5) <= 2)
            {
                coins.Add(PoolManager.poolManagerInstance.Load((spawnVals[i].GetPosition() + new Vector3(0, 2.5f, 0)), collectibleType).gameObject);
                currentLevelCoinCount++;
            }
        }

        spawnVals.Clear();
    }


    /// <summary>
    /// Places boxAmount platforms one after another, each offset from the last, while tracking the
    /// lowest height reached.
    /// </summary>
    private void SpawnPlatforms()
    {
        int freeSpotsLeft = boxAmount;
        Game.gameInstance.fallLimit = currentSolidObject.transform.position.y;

        while (freeSpotsLeft > 0)
        {
            Vector3 newPosCalc = CalculateNextPlatformPosition(freeSpotsLeft);
            System.Type platformType = PlatformChanceData.ChooseRandomPlatform(Game.gameInstance.currentLevel);
            GameObject platformObj = PoolManager.poolManagerInstance.Load(newPosCalc, platformType).gameObject;
            // The id is set before the add, so it equals the platform's index in activePlatforms.
            platformObj.GetComponent<Platform>().SetId(activePlatforms.Count);
            activePlatforms.Add(platformObj);

            if (newPosCalc.y < Game.gameInstance.fallLimit)
            {
                Game.gameInstance.fallLimit = (newPosCalc.y);
            }

            lastPos = newPosCalc;
            freeSpotsLeft--;
        }
    }

    /// <summary>
    /// Picks a step to the right of at least 3.5 and a rise or drop within the height range, then
    /// limits the step to 10 across and 8 vertically.
    /// </summary>
    private Vector3 CalculateNextPlatformPosition(int freeSpots)
    {
        float randomHeight = Random.Range(-currentSpawnHeightCalc, currentSpawnHeightCalc);
        float randomWidth = Random.Range(3.5f, currentSpawnWidthCalc);

        // At low levels the width range can be below 3.5 (level 2 gives 3.0); any smaller result
        // is raised to 3.5.
        if (randomWidth < 3.5f)
        {
            randomWidth = 3.5f;
        }

        Vector3 newPosition = new Vector3(lastPos.x + randomWidth, lastPos.y + randomHeight, 2.748554f);
        float xDist = newPosition.x - lastPos.x;
        float yDist = newPosition.y - lastPos.y;

        // A step of 11.2 across is pulled back by 1.2, to 10.
        if (Mathf.Abs(xDist) > 10f)
        {
            if (lastPos.x < newPosition.x)
            {
                newPosition.x -= Mathf.Abs(xDist) - 10f;
            }
            else
            {
                newPosition.x += Mathf.Abs(xDist) - 10f;
            }
        }

        float verticalSpaceLimit = 8f;

        // A rise of 11 becomes 8 and a drop of 9.5 becomes a drop of 8.
        if (Mathf.Abs(yDist) > verticalSpaceLimit)
        {
            if (lastPos.y < newPosition.y)
            {
                newPosition.y -= Mathf.Abs(yDist) - verticalSpaceLimit;
            }
            else
            {
                newPosition.y += Mathf.Abs(yDist) - verticalSpaceLimit;
            }
        }

        return newPosition;
    }


    /// <summary>
    /// Destroys any earlier start platform before instantiating the new one.
    /// </summary>
    public void SpawnSolidPlatform(Vector3 position)
    {
        if (currentSolidObject != null)
        {
            Destroy(currentSolidObject.gameObject);
        }

        currentSolidObject = Instantiate(platformSolid, position, platformSolid.transform.rotation).GetComponent<PlatformSolid>();
    }

    /// <summary>
    /// Caps hold however high the level: at most 10 platforms and offset ranges of at most 12.
    /// </summary>
    void SpawnLimitChecks()
    {
        if (boxAmount > 10)
            boxAmount = 10;

        if (currentSpawnWidthCalc > 12f)
            currentSpawnWidthCalc = 12f;

        if (currentSpawnHeightCalc > 12f)
            currentSpawnHeightCalc = 12f;
    }

    /// <summary>
    /// Each Clear method returns its pooled objects and empties the matching list;
    /// ClearCollectibles also zeroes the coin count.
    /// </summary>
    public void ClearPlatforms()
    {
        PoolManager.poolManagerInstance.UnloadAllPlatforms();
        activePlatforms.Clear();
    }

    public void ClearObstacles()
    {
        PoolManager.poolManagerInstance.UnloadAllObstacles();
        obstacles.Clear();
    }

    public void ClearCollectibles()
    {
        PoolManager.poolManagerInstance.UnloadAllCollectibles();
        coins.Clear();
        currentLevelCoinCount = 0;
    }
}
