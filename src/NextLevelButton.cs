/*
 * Moves to the next level behind a full-screen ad. The button is disabled, the screen fades to
 * black, a normal ad is requested and its result ignored, then stage 0 is initialized and the
 * button is enabled again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class NextLevelButton : MonoBehaviour
{
	public Button button;
	[SerializeField]
	private int pushCount; //Might use to help determin if the player has been pushing the button, for example if they reach the coin screen, they really might not want it

    public void StartUseButton()
	{
		Debug.Log("Using Button");
		StartCoroutine(UseButton());

	}

	private IEnumerator UseButton()
	{
		Debug.Log("Button pushed, starting ad content");
		// Disabled during the sequence, so repeated presses cannot start a second one. Most
		// presses pass quickly, because the ad manager skips normal ads until its timer is ready.
		button.enabled = false;
		yield return FadeScreen.instance.FadeToBlack();
		yield return AdManagerMoPub.adManagerMoPubInstance.ShowAdWhenReady("normal", (int _result)=>{}); //Using a delegate in mono ad manager for result

		//No need to go to coin button if the user has gotten that far. They cannot continue if they run out of health.

		Game.gameInstance.StartInitStage(0);
		button.enabled = true;
	}
}
