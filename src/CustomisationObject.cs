/*
 * One alternate look for the ball; switching its trail on or off also clears the points it has
 * already drawn.
 */
using UnityEngine;

public class CustomisationObject : MonoBehaviour {
    public TrailRenderer trail;

    public void ToggleObject(bool on) {
        gameObject.SetActive(on);
    }

    public void ToggleTrail(bool on) {
        trail.gameObject.SetActive(on);
        trail.Clear();
    }
}
