/*
 * An object pool for obstacles, collectibles, platforms and points texts. Each kind keeps a ready
 * list and a used list. Init must run first: it fills the ready lists from the active children of
 * each group transform. Load maps a System.Type to a typed loader, which takes the first ready
 * entry whose exact runtime type equals T, moves it to used, unparents and positions it. The
 * Unload methods move objects back, reparent them under their group and call ResetObject. Loaders
 * return null when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; callers must not use it before this runs.
    /// </summary>
    public static PoolManager poolManagerInstance;

    public Transform obstacleGroup;
    public Transform platformGroup;
    public Transform collectibleGroup;
    public Transform pointsTextGroup;

    /// <summary>
    /// Load moves an object from ready to used; Unload and UnloadAll move it back.
    /// </summary>
    public List<IPoolableObject> usedPlatforms;
    public List<IPoolableObject> readyPlatforms;

    public List<IPoolableObject> usedCollectibles;
    public List<IPoolableObject> readyCollectibles;

    public List<IPoolableObject> usedObstacles;
    public List<IPoolableObject> readyObstacles;

    public List<IPoolableObject> usedPointsText;
    public List<IPoolableObject> readyPointsText;

    private void Awake() {
        poolManagerInstance = this;
    }

    /// <summary>
    /// GetComponentsInChildren also finds derived components such as ObstacleMoving. Each object
    /// stores its reset position before being pooled.
    /// </summary>
    public void Init() {
        IPoolableObject[] obstacles = obstacleGroup.GetComponentsInChildren<Obstacle>();

        foreach (Obstacle obstacle in obstacles) {
            obstacle.SetResetPosition();
            readyObstacles.Add(obstacle);
        }

        IPoolableObject[] collectibles = collectibleGroup.GetComponentsInChildren<Collectible>();

        foreach (Collectible collectible in collectibles) {
            collectible.SetResetPosition();
            readyCollectibles.Add(collectible);
        }

        IPoolableObject[] platforms = platformGroup.GetComponentsInChildren<Platform>();

        foreach(Platform platform in platforms) {
            platform.SetResetPosition();
            readyPlatforms.Add(platform);
        }

        IPoolableObject[] texts = pointsTextGroup.GetComponentsInChildren<PointsText>();

        foreach(PointsText text in texts) {
            text.SetResetPosition();
            readyPointsText.Add(text);
        }
    }

    /// <summary>
    /// Type matching is exact, and a type not listed here returns null. The null-conditional passes
    /// a null loader result through as null.
    /// </summary>
    public GameObject Load(Vector3 spawnPos, System.Type type) {
        if (type.Equals(typeof(Collectible))) {
            return LoadCollectible<Collectible>(spawnPos)?.gameObject;
        }

        if(type.Equals(typeof(CollectibleTrajectory))) {
            return LoadCollectible<CollectibleTrajectory>(spawnPos)?.gameObject;
        }

        if (type.Equals(typeof(Platform))) {
            return LoadPlatform<Platform>(spawnPos)?.gameObject;
        }

        if(type.Equals(typeof(PlatformFalling))) {
            return LoadPlatform<PlatformFalling>(spawnPos)?.gameObject;
        }

        if (type.Equals(typeof(RandomBox))) {
            return LoadPlatform<RandomBox>(spawnPos)?.gameObject;
        }

        if (type.Equals(typeof(Obstacle))) {
            return LoadObstacle<Obstacle>(spawnPos)?.gameObject;
        }

        if (type.Equals(typeof(PointsText))) {
            return LoadPointsText<PointsText>(spawnPos)?.gameObject;
        }

        if(type.Equals(typeof(ObstacleMoving))) {
            return LoadObstacle<ObstacleMoving>(spawnPos)?.gameObject;
        }

        return null;
    } 

    /// <summary>
    /// GetType equality means LoadPlatform&lt;Platform&gt; never returns a PlatformFalling.
    /// RemoveAt inside the loop is harmless because the method returns right after.
    /// </summary>
    public Platform LoadPlatform<T>(Vector3 spawnPos) {
        if (readyPlatforms.Count == 0) {
            return null;
        }

        for (int i = 0; i < readyPlatforms.Count; i++) {
            if (readyPlatforms[i].GetType().Equals(typeof(T))) {
                Platform platform = (Platform)readyPlatforms[i];
                readyPlatforms.RemoveAt(i);
                usedPlatforms.Add(platform);
                platform.transform.parent = null;
                platform.transform.position = spawnPos;
                // OnLoad runs after positioning, so the platform sees its spawn position.
                platform.OnLoad();
                return platform;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches by reference; an object not in usedPlatforms is silently ignored.
    /// </summary>
    public void UnloadPlatform(Platform platform) {
        Debug.Log("Unloading platform " + platform);
        if(usedPlatforms.Count == 0) {
            Debug.Log("There are no platform assets of type to UNLOAD");
            return;
        }

        for (int i =0; i < usedPlatforms.Count; i++) {
            if(usedPlatforms[i] == platform) {
                Platform current = (Platform)usedPlatforms[i];
                usedPlatforms.RemoveAt(i);
                readyPlatforms.Add(current);
                current.transform.parent = platformGroup;
                current.ResetObject();
                return;
            }
        }
    }

    /// <summary>
    /// Items are moved first and the list is cleared once at the end, so indices stay valid during
    /// the loop.
    /// </summary>
    public void UnloadAllPlatforms() {
        if(usedPlatforms.Count == 0) {
            return;
        }
        for (int i = 0; i < usedPlatforms.Count; i++) {
            readyPlatforms.Add(usedPlatforms[i]);
            usedPlatforms[i].transform.parent = platformGroup;
            usedPlatforms[i].ResetObject();
        }

        usedPlatforms.Clear();
    }

    /// <summary>
    /// Unlike LoadPlatform, no load hook is called on the collectible.
    /// </summary>
    public Collectible LoadCollectible<T>(Vector3 spawnPos) {
        Debug.Log("Loading Collectible T type is : " + typeof(T));
        if (readyCollectibles.Count == 0) {
            Debug.Log("There are no Collectible assets of type " + typeof(T) + " to load");
            return null;
        }

        for (int i = 0; i < readyCollectibles.Count; i++) {
            if (readyCollectibles[i].GetType().Equals(typeof(T))) {
                Collectible collectible = (Collectible)readyCollectibles[i];
                readyCollectibles.RemoveAt(i);
                usedCollectibles.Add(collectible);
                collectible.transform.parent = null;
                Debug.Log("Loaded specific Collectible asset " + collectible.GetType());
                collectible.transform.position = spawnPos;                
                return collectible;
            }
        }

        return null;
    }

    public void UnloadCollectible(Collectible collectible) {
        Debug.Log("UNLoading Collectible " + collectible);
        if (usedCollectibles.Count == 0) {
            Debug.Log("There are no Collectible assets of type " + collectible +  " to UNload");
            return;
        }

        for (int i = 0; i < usedCollectibles.Count; i++) {
            if (usedCollectibles[i] == collectible) {
                Collectible current = (Collectible)usedCollectibles[i];
                usedCollectibles.RemoveAt(i);
                readyCollectibles.Add(current);
                current.transform.parent = collectibleGroup;
                current.ResetObject();
                Debug.Log("UNLoaded specific Collectible asset " + current.GetType());
                return;
            }
        }
    }

    public void UnloadAllCollectibles() {
        if (usedCollectibles.Count == 0) {
            return;
        }

        for (int i = 0; i < usedCollectibles.Count; i++) {
            readyCollectibles.Add(usedCollectibles[i]);
            usedCollectibles[i].transform.parent = collectibleGroup;
            usedCollectibles[i].ResetObject();
        }
        usedCollectibles.Clear();
    }

    public Obstacle LoadObstacle<T>(Vector3 spawnPos) {
        if (readyObstacles.Count == 0) {
            return null;
        }

        for (int i = 0; i < readyObstacles.Count; i++) {
            if (readyObstacles[i].GetType().Equals(typeof(T))) {
                Obstacle obstacle = (Obstacle)readyObstacles[i];
                readyObstacles.RemoveAt(i);
                usedObstacles.Add(obstacle);
                obstacle.transform.parent = null;
                obstacle.transform.position = spawnPos;
                // startPos records the spawn point for the obstacle's own use.
                obstacle.startPos = spawnPos;
                return obstacle;
            }
        }
        return null;
    }

    public void UnloadObstacle(Obstacle obstacle) {
        Debug.Log("UNLoading Obstacle T type is : " + obstacle);
        if (usedObstacles.Count == 0) {
            Debug.Log("There are no Obstacle assets  of type " + obstacle + " to UNload");
            return;
        }

        for (int i = 0; i < usedObstacles.Count; i++) {
            if (usedObstacles[i] == obstacle) {
                Obstacle current = (Obstacle)usedObstacles[i];
                usedObstacles.RemoveAt(i);
                readyObstacles.Add(current);
                current.transform.parent = obstacleGroup;
                current.ResetObject();
                return;
            }
        }
    }

    public void UnloadAllObstacles() {
        if (usedObstacles.Count == 0) {
            return;
        }

        for (int i = 0; i < usedObstacles.Count; i++) {
            readyObstacles.Add(usedObstacles[i]);
            usedObstacles[i].transform.parent = obstacleGroup;
            usedObstacles[i].ResetObject();
        }
        usedObstacles.Clear();
    }

    /// <summary>
    /// Counts only obstacles currently in use whose exact type is T.
    /// </summary>
    public int GetObstacleCount<T>() {
        int count = 0;
        foreach(Obstacle obstacle in usedObstacles) {
            if(obstacle.GetType().Equals(typeof(T))) {
                count++;
            }
        }
        return count;
    }

    public PointsText LoadPointsText<T>(Vector3 spawnPos) {
        Debug.Log("Loading PointsText T type is : " + typeof(T));
        if (readyPointsText.Count == 0) {
            Debug.Log("There are no PointsText assets of type " + typeof(T) + " to load");
            return null;
        }

        for (int i = 0; i < readyPointsText.Count; i++) {
            if (readyPointsText[i].GetType().Equals(typeof(T))) {
                PointsText pointsText = (PointsText)readyPointsText[i];
                readyPointsText.RemoveAt(i);
                usedPointsText.Add(pointsText);
                pointsText.transform.parent = null;
                Debug.Log("Loaded specific PointsText asset " + pointsText.GetType());
                pointsText.transform.position = spawnPos;
                // Starting the animation also schedules UnloadPointsText one second later.
                pointsText.PlayAnimation();
                return pointsText;
            }
        }

        return null; 
    }

    public void UnloadPointsText(PointsText pointsText) {
        Debug.Log("UNLoading PointsText T type is : " + pointsText);
        if(usedPointsText.Count == 0) {
            Debug.Log("There are no PointsText assets of type " + pointsText +   " to unload");
            return;
        }

        for (int i = 0; i < usedPointsText.Count; i++) {
            if (usedPointsText[i] == pointsText) {
                PointsText current = (PointsText)usedPointsText[i];
                usedPointsText.RemoveAt(i);
                readyPointsText.Add(current);
                // Here ResetObject runs before reparenting, unlike the other unload methods.
                current.ResetObject();
                current.transform.parent = pointsTextGroup;
                return;
            }
        }
    }

    public void UnloadAllPointsText() {
        Debug.Log("UNLoading ALL PointsText");
        if (usedPointsText.Count == 0) {
            Debug.Log("There are no PointsText assets of type to unload");
            return;
        }

        for (int i = 0; i < usedPointsText.Count; i++) {
            readyPointsText.Add(usedPointsText[i]);
            usedPointsText[i].transform.parent = pointsTextGroup;
            usedPointsText[i].ResetObject();
        }
        usedPointsText.Clear();
    }
}
