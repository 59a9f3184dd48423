/*
 * Lets the player watch a rewarded video for coins. A check repeated every 0.25 seconds lights up
 * and enables the button only while the ad manager has a rewarded ad loaded, and dims and disables
 * it otherwise. Pressing the button fades to black, runs the ad and waits for its result code. It
 * grants 5 coins only on the rewarded code 3, then fades back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContinueWithAdButton : MonoBehaviour
{
	public GameObject rewardAdPopup;

	public Button button;
	public Text extraCoinText;
	public Image adIcon;
	// Start is called before the first frame update
	void Start()
	{
		InvokeRepeating("CheckValidButton", 0, .25f);
	}

	private void CheckValidButton()
	{
		if(this.gameObject.activeInHierarchy)
		{
			if(AdManagerMoPub.adManagerMoPubInstance.CheckIfRewardAdLoaded())
			{
				button.gameObject.GetComponent<Image>().color = new Color(0.3078f, 1f, 0);
				extraCoinText.color = Color.white;
				adIcon.color = Color.white;
				button.enabled = true;
			}
			else
			{
				button.gameObject.GetComponent<Image>().color = new Color(0.1211f, 0.3962f, 0);
				extraCoinText.color = new Color(.3f, .3f, .3f);
				adIcon.color = new Color(.3f, .3f, .3f);
				button.enabled = false;
			}
		}
		
	}

	//Have player confirm they would like to see the ad
	public void DeclineAdPrompt()
	{
		rewardAdPopup.SetActive(false);
	}

	public void ShowCoinEffect()
	{

	}

	public void StartUseButton()
	{
		Debug.Log("Using Button");
		StartCoroutine(UseButton());

	}

	private IEnumerator UseButton()
	{
		Debug.Log("Button pushed, starting ad content");

		// Stays -1 if the callback never runs, which falls through to the no-reward branch below.
		int adResult = -1;
		yield return FadeScreen.instance.FadeToBlack();
		// The callback only records the code; ShowAdWhenReady returns only after AdFinished has
		// called it.
		yield return AdManagerMoPub.adManagerMoPubInstance.ShowAdWhenReady("reward", (int _result)=>{adResult = _result; Debug.Log("Delegate called");}); //Using a delegate in mono ad manager for result

		Debug.Log("Ad Result from dleegate " + adResult);
		if(adResult == 3)
		{
			Debug.Log("Result Received, ad complete runnin stage initialization");
			Game.gameInstance.UpdateCurrency(5, true);
			Game.gameInstance.CheckCoinButtonCurrency();
			
			Debug.Log("Going to call fade to clear coroutine");
			yield return FadeScreen.instance.FadeToClear();
		}
		else
		{
			//Ad was skipped or failed
			yield return FadeScreen.instance.FadeToClear();
		}
	}
}
