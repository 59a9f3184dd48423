/*
 * Shows or hides the unlock banner by switching its whole GameObject.
 */
using UnityEngine;

public class CustomisationBanner : MonoBehaviour
{
    public void ShowBanner()
    {
        gameObject.SetActive(true);
    }

    public void HideBanner()
    {
        gameObject.SetActive(false);
    }
}
