/*
 * A mystery box that, when landed on, loads a platform chosen by the level's odds in its place,
 * gives it the same id, forwards the hit reaction to it and then deactivates itself.
 */
using UnityEngine;

public class RandomBox : Platform
{
    GameObject newPlatform;
    System.Type[] typeList = { typeof(Obstacle), typeof(Collectible) };
    public GameObject questionMark;

    public override void ResetObject()
    {
        base.ResetObject();
        this.gameObject.SetActive(true);
        questionMark.SetActive(true);
        GetComponent<BoxCollider>().enabled = true;
    }

    public override void PlatformHit(Vector3 hitLoc, Vector3 velocity)
    {
        System.Type selectedType = PlatformChanceData.ChooseRandomPlatform(Game.gameInstance.currentLevel);

        // A RandomBox choice becomes a plain Platform, so the replacement is never another box.
        while (selectedType.Equals(typeof(RandomBox)))
        {
            selectedType = typeof(Platform);
        }

        newPlatform = PoolManager.poolManagerInstance.Load(transform.position, selectedType);
        newPlatform.GetComponent<Platform>().SetId(GetId());

        base.PlatformHit(hitLoc, velocity);
        Disable();
    }

    /// <summary>
    /// isSolid follows the replacement: false when it is a falling platform, true otherwise.
    /// </summary>
    public override void Disable()
    {
        this.gameObject.SetActive(false);
        GetComponent<BoxCollider>().enabled = false;
        if (newPlatform.GetComponent<Platform>().GetType().Equals(typeof(PlatformFalling)))
        {
            isSolid = false;
        }
        else
        {
            isSolid = true;
        }
    }

    public override void NormalHit(Vector3 velocity)
    {
        newPlatform.GetComponent<Platform>().NormalHit(velocity);
    }

    public override void CenterHit()
    {
        newPlatform.GetComponent<Platform>().CenterHit();
    }

    /// <summary>
    /// Left empty because CenterHit forwards to the replacement, which runs its own explosion.
    /// </summary>
    public override void ExplodePlatform()
    {
    }
}
