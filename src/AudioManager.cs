/*
 * Loads seven sound clips into a native Android sound pool and plays them by ID when sound is
 * allowed. The ad manager turns canSound off while an ad runs, and soundDisabled is a separate
 * switch; both must permit playback.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	#region Singleton

	public static AudioManager audioManagerInstance;

	#endregion

	public bool canSound;
	public bool soundDisabled;

    void Start()
    {
		audioManagerInstance = this;
		//Available IDS 1 - 7

		AndroidNativeAudio.makePool(7); //Max available sounds for a given point in time

		AndroidNativeAudio.load("267528__soundauthor__good.wav"); //Good!
		AndroidNativeAudio.load("389590__sfxcreator__swing-woosh_MODFIED.wav"); //Attack 1
		AndroidNativeAudio.load("BoxBreak.wav");
		AndroidNativeAudio.load("BoxHit.wav");
		AndroidNativeAudio.load("BoxHitSolid.wav");
		AndroidNativeAudio.load("CoinCollect.wav");
		AndroidNativeAudio.load("deathSound(Plac).mp3"); //Death sounds

		//When ready, set this to true
		canSound = true;
	}

	public void PlaySound(int soundID)
	{
		if(canSound && !soundDisabled)
		{
			AndroidNativeAudio.play(soundID);
		}

	}

	/// <summary>
	/// Same as above, with pitch passed as the last argument and the other arguments fixed.
	/// </summary>
	public void PlaySound(int soundID, float pitch)
	{
		if(canSound && !soundDisabled)
		{
			AndroidNativeAudio.play(soundID, 1, 1, 1, 0, pitch);
		}

	}

}
