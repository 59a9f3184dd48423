/*
 * Spends one coin to continue. When the player has at least one coin, it logs a coin_used
 * analytics event with the current level, deducts the coin and starts stage initialization with 2;
 * with no coins it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class ContinueWithCoinButton : MonoBehaviour
{
	public Button button;

	public GameObject coinConfirmation;
	// Start is called before the first frame update
	void Start()
	{
		button.enabled = true;
	}

	public void StartUseButton()
	{
		Debug.Log("Using Button");
		UseButton();
	}

	private void UseButton()
	{
		if(Game.gameInstance.GetCurrencyCount() > 0)
		{
			FirebaseAnalytics.LogEvent("coin_used", "level", Game.gameInstance.currentLevel);
			Game.gameInstance.UpdateCurrency(-1, false);
			Game.gameInstance.StartInitStage(2);
		}
	}

	//Have player confirm if they'd like to use a level
	public void ShowCoinConfirmation()
	{
		coinConfirmation.SetActive(true);
	}


}
