/*
 * Fades the alpha of a sibling Image toward configurable bounds, either on Start or when FadeIn or
 * FadeOut is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ImageFade : MonoBehaviour {

	Image myImage;

	public float maxAlpha = 1.0f;
	public float minAlpha;
	public float time = 1.0f;

	public bool fadeInOnStart = false;
	public bool fadeOutOnStart = false;

	void Start () {
		myImage = GetComponent<Image> ();

		if (fadeOutOnStart) {
			FadeOut ();
		}

		if (fadeInOnStart) {
			FadeIn ();
		}
	}

	public IEnumerator FadeToAlpha(float aValue, float aTime) {
		Color oldCol = myImage.color;
		// t reaches 1 after about aTime seconds; because the start alpha is replaced each frame,
		// each step covers fraction t of the remaining gap, e.g. t = 0.5 from 1 toward 0 gives
		// 0.5.
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/aTime) {
			oldCol.a = Mathf.Lerp (oldCol.a, aValue, t);
			myImage.color = oldCol;
			yield return null;
		}
	}

	public void SetAlpha(float aValue) {
		Color newColor = myImage.color;
		newColor.a = aValue;
		myImage.color = newColor;
	}

	public void FadeOut() {
		StartCoroutine(FadeToAlpha (minAlpha, time));
	}

	public void FadeIn() {
		StartCoroutine(FadeToAlpha (maxAlpha, time));
	}
}
