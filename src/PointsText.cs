using UnityEngine;

public class PointsText : IPoolableObject {
    public void PlayAnimation() {
        GetComponent<Animator>().SetTrigger("Rise");
    }

    public void UnloadSelf() {
        PoolManager.poolManagerInstance.UnloadPointsText(this);
    }
}
