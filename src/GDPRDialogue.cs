/*
 * Shows a consent dialogue on first run and initializes advertising once a choice exists, either
 * one stored earlier or one made through the Agree or Decline buttons.
 */
using UnityEngine;

public class GDPRDialogue : MonoBehaviour {

	GameObject _Canvas;

	void Start () {
		_Canvas = transform.Find ("Canvas").gameObject;

		// With consent already recorded, the dialogue stays hidden and ads start at once;
		// otherwise initialization waits for a button.
		if (Advertisements.Instance.UserConsentWasSet ()) {
			Debug.Log ("GDPR consent already set.");
			_Canvas.SetActive (false);
			Advertisements.Instance.Initialize ();
		} else {
			_Canvas.SetActive (true);
		}
	}

	public void BtnAgree() {
		Advertisements.Instance.SetUserConsent (true);
		Advertisements.Instance.Initialize ();
		_Canvas.SetActive (false);
	}

	public void BtnDecline() {
		Advertisements.Instance.SetUserConsent (false);
		Advertisements.Instance.Initialize ();
		_Canvas.SetActive (false);
	}

	public void BtnPrivacyPolicy() {
		Application.OpenURL ("http://studio.example/privacy.html");
	}
}
