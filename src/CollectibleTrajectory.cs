/*
 * A Collectible that adds no code; only its type sets it apart.
 */
using UnityEngine;

public class CollectibleTrajectory : Collectible {

}
