/*
 * Plays a rise animation when pooled in, then returns itself one second later.
 */
using UnityEngine;

public class PointsText : IPoolableObject {
    public void PlayAnimation() {
        GetComponent<Animator>().SetTrigger("Rise");
        Invoke("UnloadSelf", 1f);
    }

    public void UnloadSelf() {
        PoolManager.poolManagerInstance.UnloadPointsText(this);
    }
}
