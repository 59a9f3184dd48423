/*
 * The sound switch. Init restores the saved choice into AudioManager.soundDisabled and shows it;
 * a click flips it, saves it and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : MonoBehaviour
{
	public Text soundText;

	public void Init()
	{
		AudioManager.audioManagerInstance.soundDisabled = PlayerPrefs.GetInt("Sound Disabled") == 1;
		ShowSoundState();
	}

	public void ToggleSound()
	{
		AudioManager.audioManagerInstance.soundDisabled = !AudioManager.audioManagerInstance.soundDisabled;
		PlayerPrefs.SetInt("Sound Disabled", AudioManager.audioManagerInstance.soundDisabled ? 1 : 0);
		ShowSoundState();
	}

	private void ShowSoundState()
	{
		soundText.text = AudioManager.audioManagerInstance.soundDisabled ? "Sound Off" : "Sound On";
	}
}
