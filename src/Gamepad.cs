/*
 * Walks the player through mapping a controller. A coroutine started on enable prompts for up,
 * left, down, right, action and run in turn, swapping the prompt text and sprite at each step.
 * Update feeds it every frame with the held key, whether that key is still down, and the summed
 * raw stick axes. Directions may come from a stick axis or from buttons. When the sequence ends,
 * Done copies the mapping into the Settings object and hands control back to the parent MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Gamepad : MonoBehaviour {

	/// <summary>
	/// Axis names picked during mapping; they stay null until a stick movement past deadZone is
	/// seen.
	/// </summary>
	string xAxis;
	string yAxis;
	KeyCode btnUp;
	KeyCode btnDown;
	KeyCode btnLeft;
	KeyCode btnRight;
	KeyCode btnFire;
	KeyCode btnJump;

	/// <summary>
	/// actualbtn is the key currently or most recently held; lastbtn is the key last accepted, so
	/// the same key is never taken twice in a row.
	/// </summary>
	KeyCode actualbtn;
	KeyCode lastbtn;

	bool invertYAxis = false;
	bool invertXAxis = false;

	Text tex;

	MainMenu myMenu;

	bool pressed = false;
	bool useAxis = false;
	float axis;

	Image actImage;
	public Sprite img1;
	public Sprite img2;
	public Sprite img3;
	public Sprite img4;
	public Sprite img5;
	public Sprite img6;

	float deadZone = 0.1f;

	/// <summary>
	/// Runs each time the panel is enabled, so reopening it restarts mapping from the first prompt.
	/// </summary>
	void OnEnable () {
		tex = transform.Find ("Description").GetComponent<Text> ();
		actImage = transform.Find ("GamepadImage").GetComponent<Image> ();
		StartCoroutine (GamepadConfig());
	}
	void Update() {
		// Scans every KeyCode; when several are held, the last one in enum order wins.
		foreach(KeyCode vKey in System.Enum.GetValues(typeof(KeyCode))) {
			if (Input.GetKey (vKey)) {
				actualbtn = vKey;
			}
		}
		if (Input.GetKey (actualbtn)) {
			pressed = true;
		} else {
			pressed = false;
		}

		// The steps below treat a sum within plus or minus deadZone as the stick being released,
		// e.g. 0.05 + 0.03 = 0.08 counts as centered.
		axis = Input.GetAxisRaw("Vertical") + Input.GetAxisRaw("Horizontal");
	}

	public IEnumerator GamepadConfig() {
		tex.text = "press up";
		if (img1 != null) {
			actImage.sprite = img1;
		}

		int key = 1;
		lastbtn = KeyCode.None;
		actualbtn = KeyCode.None;
		yAxis = null;
		xAxis = null;

		// A stick push sets yAxis and its sign, with negative meaning inverted, but the step
		// advances only once the stick is back within deadZone, so one push cannot also answer the
		// next prompt.
		while (key == 1) {
			if (Input.GetAxisRaw ("Vertical") >= deadZone) {
				yAxis = "Vertical";
				invertYAxis = false;
			}
			if (Input.GetAxisRaw ("Vertical") <= -deadZone) {
				yAxis = "Vertical";
				invertYAxis = true;
			}
			if (Input.GetAxisRaw ("Horizontal") >= deadZone) {
				yAxis = "Horizontal";
				invertYAxis = false;
			}
			if (Input.GetAxisRaw ("Horizontal") <= -deadZone) {
				yAxis = "Horizontal";
				invertYAxis = true;
			}

			if (yAxis != null) {
				if (axis <= deadZone && axis >= -deadZone) {
					lastbtn = actualbtn;
					pressed = true;
					useAxis = true;
					key = key + 1;
					tex.text = "press left";
					if (img2 != null) {
						actImage.sprite = img2;
					}
				}
			}

			// Button path: a new key is accepted only after it is released, since pressed is false
			// only when actualbtn is no longer held.
			if (actualbtn != lastbtn && pressed == false) {
				pressed = true;
				key = key + 1;
				useAxis = false;
				btnUp = actualbtn;
				lastbtn = actualbtn;
				tex.text = "press left";
				if (img2 != null) {
					actImage.sprite = img2;
				}
			}

			yield return null;
		}

		// Left is looked for on the axis not used for up; a push toward the positive side marks
		// xAxis as inverted.
		while (key == 2) {
			if (yAxis == "Horizontal") {
				if (Input.GetAxisRaw ("Vertical") >= deadZone) {
					xAxis = "Vertical";
					invertXAxis = true;
				}
				if (Input.GetAxisRaw ("Vertical") <= -deadZone) {
					xAxis = "Vertical";
					invertXAxis = false;
				}
			} else {
				if (Input.GetAxisRaw ("Horizontal") >= deadZone) {
					xAxis = "Horizontal";
					invertXAxis = true;
				}
				if (Input.GetAxisRaw ("Horizontal") <= -deadZone) {
					xAxis = "Horizontal";
					invertXAxis = false;
				}
			}

			if (xAxis != null) {
				if (axis <= deadZone && axis >= -deadZone && useAxis == true) {
					lastbtn = actualbtn;
					pressed = true;
					// When directions come from the stick, down and right need no separate input,
					// so mapping jumps straight to the action prompt at step 5.
					key = 5;
					tex.text = "press action button";
					if (img5 != null) {
						actImage.sprite = img5;
					}
				}
			}
			if (actualbtn != lastbtn && pressed == false && useAxis == false) {
				pressed = true;
				key = key + 1;
				btnLeft = actualbtn;
				lastbtn = actualbtn;
				tex.text = "press down";
				if (img3 != null) {
					actImage.sprite = img3;
				}
			}

			yield return null;
		}

		while (key == 3) {
			if (actualbtn != lastbtn && pressed == false) {
				pressed = true;
				key = key + 1;
				btnDown = actualbtn;
				lastbtn = actualbtn;
				tex.text = "press right";
				if (img4 != null) {
					actImage.sprite = img4;
				}
			}
			yield return null;
		}

		while (key == 4) {
			if (actualbtn != lastbtn && pressed == false) {
				pressed = true;
				key = key + 1;
				btnRight = actualbtn;
				lastbtn = actualbtn;
				tex.text = "press action button";
				if (img5 != null) {
					actImage.sprite = img5;
				}
			}
			yield return null;
		}

		while (key == 5) {
			if (actualbtn != lastbtn && pressed == false) {
				pressed = true;
				key = key + 1;
				btnFire = actualbtn;
				lastbtn = actualbtn;
				tex.text = "press run button";
				if (img6 != null) {
					actImage.sprite = img6;
				}
			}
			yield return null;
		}

		while (key == 6) {
			if (actualbtn != lastbtn && pressed == false) {
				pressed = true;
				key = key + 1;
				btnJump = actualbtn;
				lastbtn = actualbtn;
				tex.text = "";
				Done ();
			}
			yield return null;
		}
	}

	/// <summary>
	/// Settings is found here by object name; if it is absent, the mapping is dropped but the menu
	/// still goes on to load the game.
	/// </summary>
	void Done() {
		GameObject myObj = GameObject.Find ("Settings");
		if (myObj != null) {
			Settings mySettings = myObj.GetComponent<Settings> ();
			mySettings.xAxis = xAxis;
			mySettings.yAxis = yAxis;

			mySettings.xAxisInv = invertXAxis;
			mySettings.yAxisInv = invertYAxis;

			mySettings.btnFire1 = btnFire;
			mySettings.btnFire2 = btnJump;

			mySettings.btnUp = btnUp;
			mySettings.btnLeft = btnLeft;
			mySettings.btnDown = btnDown;
			mySettings.btnRight = btnRight;
		}

		myMenu = GetComponentInParent<MainMenu> ();
		myMenu.GamepadMenu_Done ();
	}
}
