/*
 * The start platform: landing on it scores nothing, DeactivateSolidPlatform drops it, and it
 * destroys itself once it is more than 30 units below the level's fall limit.
 */
using UnityEngine;

public class PlatformSolid : Platform
{
    private void Update()
    {
        if (transform.position.y < Game.gameInstance.fallLimit - 30)
        {
            Destroy(this.gameObject);
        }
    }

    public void DeactivateSolidPlatform()
    {
        // Releases physics and disables collision so it falls out from under the player.
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<Rigidbody>().AddForce(0, -400, 0);
    }

    public override void PlatformHit(Vector3 hitLoc, Vector3 velocity)
    {
        AudioManager.audioManagerInstance.PlaySound(5);
    }
}
