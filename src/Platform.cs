/*
 * Scores and reacts when the player lands on a pooled box platform. A first landing within 0.4 on
 * x of the center scores 2 and explodes the box, and any other first landing scores 1; both paths
 * end in Disable, which greys the box and hides its center marker. Later landings only play a
 * sound. The hit reactions are virtual so variants can change them, and ResetObject restores the
 * look and flags before the pool reuses the object.
 */
using MoreMountains.NiceVibrations;
using System.Collections;
using UnityEngine;

public class Platform : IPoolableObject
{
    public ParticleSystem boxExplosion;
    public GameObject centerMarker;

    public TextMesh flagText;
    public bool isSolid;
    int centerBoxHitCount = 0;
    [SerializeField]
    int id;
    public bool isHit = false;

    /// <summary>
    /// Color read when the object starts, restored by ResetObject after Disable greys it.
    /// </summary>
    Color baseColor;

    void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        isSolid = true;
        baseColor = GetComponent<MeshRenderer>().material.GetColor("_Color");
    }

    public int GetId()
    {
        return id;
    }

    /// <summary>
    /// The flag shows the id counted from 1, so id 0 displays 1.
    /// </summary>
    public void SetId(int _id)
    {
        id = _id;
        flagText.text = (id + 1).ToString();
    }

    public override void OnLoad()
    {
        isSolid = true;
    }

    public override void ResetObject()
    {
        base.ResetObject();
        GetComponent<MeshRenderer>().material.SetColor("_Color", baseColor);
        centerMarker.GetComponent<MeshRenderer>().enabled = true;
        isHit = false;
        isSolid = false;
    }

    public virtual void PlatformHit(Vector3 hitLoc, Vector3 velocity)
    {
        if (!isHit)
        {
            // Landing at x 10.3 on a platform at x 10 is 0.3 off center, so it counts as a center
            // hit.
            if (Mathf.Abs(hitLoc.x - transform.position.x) < 0.4f)
            {
                Game.gameInstance.UpdateScore(2);
                PoolManager.poolManagerInstance.LoadPointsText<PointsTextX20>(this.transform.position);
                CenterHit();
            }
            else
            {
                Game.gameInstance.UpdateScore(1);
                PoolManager.poolManagerInstance.LoadPointsText<PointsText>(this.transform.position);
                NormalHit(velocity);
            }
        }
        else
        {
            AudioManager.audioManagerInstance.PlaySound(5);
        }
    }

    public virtual void Disable()
    {
        GetComponent<MeshRenderer>().material.SetColor("_Color", Color.grey);
        centerMarker.GetComponent<MeshRenderer>().enabled = false;
        isHit = true;
    }

    public virtual void NormalHit(Vector3 velocity)
    {
        AudioManager.audioManagerInstance.PlaySound(4, Game.gameInstance.audioPitch);
        // The haptic fires after 0.1 seconds through a coroutine, so it stops if this object is
        // deactivated first.
        StartCoroutine(DelayedHaptic(HapticTypes.MediumImpact));
        Disable();
    }

    public virtual void CenterHit()
    {
        StartCoroutine(DelayedHaptic(HapticTypes.HeavyImpact));
        ExplodePlatform();
        Disable();
    }

    public virtual void ExplodePlatform()
    {
        ParticleSystem particles = Instantiate(boxExplosion, transform.position, boxExplosion.transform.rotation);

        // Particles start on the top face, half the box height above its center, and the effect is
        // destroyed after 3 seconds.
        particles.transform.position = transform.position + new Vector3(0f, transform.localScale.y * 0.5f, 0f);
        particles.Emit(30);
        Destroy(particles.gameObject, 3);
        AudioManager.audioManagerInstance.PlaySound(3, Game.gameInstance.audioPitch);
        centerBoxHitCount++;
    }

    IEnumerator Flash()
    {
        Color baseColor = GetComponent<MeshRenderer>().material.GetColor("_Color");
        GetComponent<MeshRenderer>().material.SetColor("_Color", Color.white);
        yield return new WaitForSeconds(0.05f);
        GetComponent<MeshRenderer>().material.SetColor("_Color", baseColor);
    }

    IEnumerator DelayedHaptic(HapticTypes hapticType)
    {
        yield return new WaitForSeconds(0.1f);
        MMVibrationManager.Haptic(hapticType);
    }


    void Death()
    {
        PoolManager.poolManagerInstance.UnloadPlatform(this);
    }
}
