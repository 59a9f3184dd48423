/*
 * Fades a full-screen image in and out. The callers yield FadeToBlack and FadeToClear inside their
 * own coroutines. The fade counts unscaled time, so it also runs while an ad holds time still.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FadeScreen : MonoBehaviour
{
	public static FadeScreen instance;

	public Image fadeImage;
	public float fadeTime = 0.25f;

	void Awake()
	{
		instance = this;
	}

	public IEnumerator FadeToBlack()
	{
		return Fade(1f);
	}

	public IEnumerator FadeToClear()
	{
		return Fade(0f);
	}

	private IEnumerator Fade(float targetAlpha)
	{
		fadeImage.gameObject.SetActive(true);
		Color color = fadeImage.color;
		float step = (targetAlpha > color.a ? 1f : -1f) / fadeTime;
		while(color.a != targetAlpha)
		{
			color.a = Mathf.Clamp01(color.a + step * Time.unscaledDeltaTime);
			fadeImage.color = color;
			yield return null;
		}
		fadeImage.gameObject.SetActive(targetAlpha > 0);
	}
}
