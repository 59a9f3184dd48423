/*
 * Picking a coin up calls Game's UpdateTempCurrency, plays sound 6 and returns the coin to
 * PoolManager.
 */
using UnityEngine;

public class Collectible : IPoolableObject {
    public void PickedUp() {
        Game.gameInstance.UpdateTempCurrency();
        AudioManager.audioManagerInstance.PlaySound(6);
        PoolManager.poolManagerInstance.UnloadCollectible(this);
    }
}
