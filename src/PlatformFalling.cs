/*
 * A platform that drops away once landed on. An edge hit turns its body into a physics object
 * pushed downward, a center hit hides it and lets only the flag pole fall, and either way it stops
 * being solid. ResetObject undoes all of this for reuse from the pool: it switches physics off,
 * puts the flag pole back at its local position and shows the meshes again.
 */
using UnityEngine;

public class PlatformFalling : Platform
{
    public GameObject frontSymbol;
    public GameObject flagPole;

    public override void ResetObject()
    {
        base.ResetObject();
        // Cancels any pending Invoke of Death, so a reused platform is not unloaded by a call left
        // over from its earlier use.
        CancelInvoke("Death");
        gameObject.GetComponent<Rigidbody>().isKinematic = true;
        flagPole.GetComponent<Rigidbody>().isKinematic = true;
        flagPole.transform.localPosition = new Vector3(-0.531f, 2.45f, 0.474f);
        gameObject.GetComponent<MeshRenderer>().enabled = true;
        GetComponent<BoxCollider>().enabled = true;
        frontSymbol.GetComponent<MeshRenderer>().enabled = true;
    }

    public override void PlatformHit(Vector3 hitLoc, Vector3 velocity)
    {
        base.PlatformHit(hitLoc, velocity);
        isSolid = false;
    }

    /// <summary>
    /// Turns off collision instead of greying the box.
    /// </summary>
    public override void Disable()
    {
        isHit = true;
        GetComponent<BoxCollider>().enabled = false;
        centerMarker.GetComponent<MeshRenderer>().enabled = false;
    }

    public override void NormalHit(Vector3 velocity)
    {
        base.NormalHit(velocity);
        GetComponent<BoxCollider>().enabled = false;
        // The downward push has a magnitude of at least 20: landing at speed 12 gives -20, and
        // landing at speed 30 gives -30.
        float fallSpeed = -velocity.magnitude;

        if (fallSpeed > -20f)
        {
            fallSpeed = -20f;
        }

        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        gameObject.GetComponent<Rigidbody>().AddForce(0, fallSpeed, 0, ForceMode.Impulse);
    }

    public override void ExplodePlatform()
    {
        base.ExplodePlatform();

        frontSymbol.GetComponent<MeshRenderer>().enabled = false;
        gameObject.GetComponent<MeshRenderer>().enabled = false;
        flagPole.GetComponent<Rigidbody>().isKinematic = false;
        flagPole.GetComponent<Rigidbody>().AddForce(0, -10, 0, ForceMode.Impulse);
    }
}
