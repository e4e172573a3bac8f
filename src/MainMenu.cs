/*
 * Drives the start screen. Panels for main, savegame, mode select, VR, settings and gamepad
 * mapping are found by name under Canvas and toggled by button handlers, most of which play a
 * click sound. Choices build up on the shared Settings component (slot, whether to continue, VR
 * and input flags, graphics, difficulty, purchase flags) until LoadGame picks a scene. Save slots
 * are probed through SaveGame keys of the form Savegame_N/..., and loading hides the menu, fades
 * the music, may show an interstitial and loads the scene asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using System.Collections;
using System.Xml.Serialization;
using BayatGames.SaveGamePro;

public class MainMenu : MonoBehaviour {

	GameObject _MainMenu;
	GameObject _SavegameMenu;
	GameObject _SelectMenu;
	GameObject _VRMenu;
	GameObject _SettingsMenu;
	GameObject _GamepadMenu;
	GameObject _LoadingScreen;
	GameObject _GDPRConsent;

	Text _GraphicsText;
	Text _DifficultyText;

	Settings _Settings;
	AudioSource _SfxSource;
	public AudioClip _ClickSound;

	AudioSource _MusicSource;

	AdService _AdService;

	// Savegame state variables
	bool SaveGame1;
	bool SaveGame2;
	bool SaveGame3;
	/// <summary>
	/// Holds the slot, 1 to 3, picked for deletion while the confirm dialogue is open;
	/// SavegameMenu_DeleteYes passes it to DeleteSaveGame.
	/// </summary>
	int DeleteBlock = 0;

	bool showAD = true;

	void Start () {
		// timeScale carries over between scenes, so it is reset to 1 in case the previous scene
		// paused or slowed time; the frame rate is capped at 60.
		Time.timeScale = 1;
		Application.targetFrameRate = 60;

		// Settings comes from the tagged object, and the AdService and the consent canvas are
		// looked up on that same object.
		_Settings = GameObject.FindWithTag ("Settings").GetComponent<Settings> ();
		_AdService = _Settings.GetComponent<AdService>();
		
		_MusicSource = transform.Find ("MusicSource").GetComponent<AudioSource> ();
		_SfxSource = transform.Find ("FXSource").GetComponent<AudioSource> ();
		_GDPRConsent = _Settings.transform.Find ("Canvas").gameObject;

		Transform _Canvas = transform.Find ("Canvas");
		_MainMenu = _Canvas.transform.Find ("StartMenu").gameObject;
		_SavegameMenu = _Canvas.transform.Find ("SavegameMenu").gameObject;
		_SelectMenu = _Canvas.transform.Find ("SelectMenu").gameObject;
		_VRMenu = _Canvas.transform.Find ("VRMenu").gameObject;
		_SettingsMenu = _Canvas.transform.Find ("SettingsMenu").gameObject;

		_GraphicsText = _SettingsMenu.transform.Find ("Buttons").Find ("GraphicsPanel").Find ("GraphicsText").GetComponent<Text>();
		_DifficultyText = _SettingsMenu.transform.Find ("Buttons").Find ("DifficultyPanel").Find ("DifficultyText").GetComponent<Text>();

		_GamepadMenu = _Canvas.transform.Find ("VRGamepad").gameObject;
		_LoadingScreen = _Canvas.transform.Find ("Loading").gameObject;

		// The slot flags must be set before UpdateSaveSlots runs, and CheckIAP needs the _MainMenu
		// panel found above.
		SaveGameCheck();

		CheckIAP();

		// If an XR device is still loaded, it is unloaded by loading an empty device name with XR
		// disabled.
		if (XRSettings.loadedDeviceName != string.Empty) {
			StartCoroutine(LoadDevice (string.Empty, false));
		}

		StartCoroutine (FadeAudio (0.5f, 1.0f));
	}

	/// <summary>
	/// The device switch completes on the following frame, so XRSettings.enabled is set only after
	/// one yield.
	/// </summary>
	IEnumerator LoadDevice(string newDevice, bool vr) {
		XRSettings.LoadDeviceByName(newDevice);
		yield return null;
		XRSettings.enabled = vr;
		Debug.Log ("Loaded " + newDevice);
		yield return null;
	}

	/// <summary>
	/// Chooses one of three storefront states from the Settings flags. If Ultimate is owned, the
	/// edition text shows, both purchase buttons hide, ads are turned off and the menu lights swap
	/// (1 and 2 off, 3 and 4 on). If only ads are removed, just the Ultimate offer remains.
	/// Otherwise both offers show.
	/// </summary>
	void CheckIAP() {
		Transform _UltimateEditionText = _MainMenu.transform.Find ("UltimateText");
		Transform _Ultimate = _MainMenu.transform.Find ("Buttons").Find("Ultimate");
		Transform _DisableAds = _MainMenu.transform.Find ("Buttons").Find("DisableAds");

		if (_Settings._UltimateEdition) {
			_UltimateEditionText.gameObject.SetActive (true);
			_Ultimate.gameObject.SetActive (false);
			_DisableAds.gameObject.SetActive (false);

			if (_AdService) {
				_AdService.DisableAdvertising();
			}

			Transform _MenuLights = GameObject.FindWithTag ("MenuLights").transform;
			if (_MenuLights) {
				Transform _FlickerLight_1 = _MenuLights.Find ("FlickerLight_1");
				Transform _FlickerLight_2 = _MenuLights.Find ("FlickerLight_2");
				Transform _FlickerLight_3 = _MenuLights.Find ("FlickerLight_3");
				Transform _FlickerLight_4 = _MenuLights.Find ("FlickerLight_4");
				_FlickerLight_1.gameObject.SetActive (false);
				_FlickerLight_2.gameObject.SetActive (false);
				_FlickerLight_3.gameObject.SetActive (true);
				_FlickerLight_4.gameObject.SetActive (true);
			}
		} else if (_Settings._DisableAdvertisement) {
			_UltimateEditionText.gameObject.SetActive (false);
			_Ultimate.gameObject.SetActive (true);
			_DisableAds.gameObject.SetActive (false);

			if (_AdService) {
				_AdService.DisableAdvertising();
			}
		} else {
			_UltimateEditionText.gameObject.SetActive (false);
			_Ultimate.gameObject.SetActive (true);
			_DisableAds.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// The flag is saved before CheckIAP runs, so the menu and the ad state match what was stored.
	/// </summary>
	public void BuyUltimate() {
		_Settings._UltimateEdition = true;
		_Settings.SaveSettings ();
		CheckIAP ();
	}
	public void BuyDisableAdvertisement() {
		_Settings._DisableAdvertisement = true;
		_Settings.SaveSettings ();
		CheckIAP ();
	}

	public void BuyFailed() {
		Debug.Log ("Purchase Failed");
	}


	public void MainMenu_StartGame() {
		_MainMenu.SetActive (false);
		UpdateSaveSlots ();
		_SavegameMenu.SetActive (true);
		_SfxSource.PlayOneShot (_ClickSound);
	}

	public void MainMenu_Settings() {
		_MainMenu.SetActive (false);
		_SettingsMenu.SetActive (true);
		UpdateGraphicsText ();
		UpdateDifficultyText ();

		// Restore purchase is switched on only on the mobile players and the macOS editor;
		// elsewhere it keeps whatever active state the scene gives it.
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			Transform _RestorePurchase = _SettingsMenu.transform.Find ("Buttons").Find ("RestorePurchase");
			_RestorePurchase.gameObject.SetActive (true);
		}
		
		_SfxSource.PlayOneShot (_ClickSound);
	}

	/// <summary>
	/// Opens a page chosen by platform: one for Android, one for iPhone, and a web page for
	/// everything else.
	/// </summary>
	public void MainMenu_DraviniaGames() {
		if (Application.platform == RuntimePlatform.Android) {
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studios");
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL("http://appstore.com/examplestudios");
		} else {
			Application.OpenURL ("http://www.studio.example");
		}
		_SfxSource.PlayOneShot (_ClickSound);
	}

	public void MainMenu_Twitter() {
		Application.OpenURL ("https://twitter.com/ExampleStudios");
		_SfxSource.PlayOneShot (_ClickSound);
	}
	public void MainMenu_Facebook() {
		Application.OpenURL ("https://www.facebook.com/Example-Studios-000000000000000");
		_SfxSource.PlayOneShot (_ClickSound);
	}

	/// <summary>
	/// Saves the settings, then applies graphics 1 to 3 as quality index 0 to 2, e.g. graphics 3
	/// gives level 2; true also applies expensive changes such as anti-aliasing.
	/// </summary>
	public void SettingsMenu_Back() {
		_Settings.SaveSettings ();
		QualitySettings.SetQualityLevel (_Settings.graphics - 1, true);
		_SettingsMenu.SetActive (false);
		_MainMenu.SetActive (true);
		_SfxSource.PlayOneShot (_ClickSound);
	}
	/// <summary>
	/// Graphics and difficulty are both clamped to 1 to 3; past either end the buttons change
	/// nothing but still refresh the label and play the click.
	/// </summary>
	public void SettingsMenu_GraphicsLeft() {
		if (_Settings.graphics > 1) {
			_Settings.graphics--;
		}
		UpdateGraphicsText ();
		_SfxSource.PlayOneShot (_ClickSound);
	}
	public void SettingsMenu_GraphicsRight() {
		if (_Settings.graphics < 3) {
			_Settings.graphics++;
		}
		UpdateGraphicsText ();
		_SfxSource.PlayOneShot (_ClickSound);
	}
	public void SettingsMenu_DifficultyLeft() {
		if (_Settings.difficulty > 1) {
			_Settings.difficulty--;
		}
		UpdateDifficultyText();
		_SfxSource.PlayOneShot (_ClickSound);
	}
	public void SettingsMenu_DifficultyRight() {
		if (_Settings.difficulty < 3) {
			_Settings.difficulty++;
		}
		UpdateDifficultyText();
		_SfxSource.PlayOneShot (_ClickSound);
	}

	/// <summary>
	/// Only values 1 to 3 have labels; any other value leaves the previous text in place.
	/// </summary>
	void UpdateDifficultyText() {
		if (_Settings.difficulty == 1) {
			_DifficultyText.text = "easy";
		} else if (_Settings.difficulty == 2) {
			_DifficultyText.text = "medium";
		} else if (_Settings.difficulty == 3) {
			_DifficultyText.text = "hard";
		}
	}

	void UpdateGraphicsText() {
		if (_Settings.graphics == 1) {
			_GraphicsText.text = "low";
		}
		if (_Settings.graphics == 2) {
			_GraphicsText.text = "mid";
		}
		if (_Settings.graphics == 3) {
			_GraphicsText.text = "high";
		}
	}

	/// <summary>
	/// For each slot, shows either the New button or the Load button, the latter with the date and
	/// time read from Savegame_N/SaveGame. It relies on the SaveGame1 to SaveGame3 flags, so
	/// SaveGameCheck must run first after any change.
	/// </summary>
	void UpdateSaveSlots() {
		Transform _Buttons = _SavegameMenu.transform.Find ("Buttons");
		
		Transform _Block1_New = _Buttons.Find ("GameBlock_1_New");
		Transform _Block2_New = _Buttons.Find ("GameBlock_2_New");
		Transform _Block3_New = _Buttons.Find ("GameBlock_3_New");

		Transform _Block1_Load = _Buttons.Find ("GameBlock_1_Load");
		Transform _Block2_Load = _Buttons.Find ("GameBlock_2_Load");
		Transform _Block3_Load = _Buttons.Find ("GameBlock_3_Load");

		if (SaveGame1) {
			_Block1_New.gameObject.SetActive (false);
			_Block1_Load.gameObject.SetActive (true);
			Text _GameBlockDate = _Block1_Load.Find ("GameDateTxt").GetComponent<Text>();
			Text _GameBlockTime = _Block1_Load.Find ("GameTimeTxt").GetComponent<Text>();
			SaveTypeGame mySaveType = SaveGame.Load<SaveTypeGame> ("Savegame_1/SaveGame");
			_GameBlockDate.text = mySaveType._Date;
			_GameBlockTime.text = mySaveType._Time;
		} else {
			_Block1_Load.gameObject.SetActive (false);
			_Block1_New.gameObject.SetActive (true);
		}

		if (SaveGame2) {
			_Block2_New.gameObject.SetActive (false);
			_Block2_Load.gameObject.SetActive (true);
			Text _GameBlockDate = _Block2_Load.Find ("GameDateTxt").GetComponent<Text>();
			Text _GameBlockTime = _Block2_Load.Find ("GameTimeTxt").GetComponent<Text>();
			SaveTypeGame mySaveType = SaveGame.Load<SaveTypeGame> ("Savegame_2/SaveGame");
			_GameBlockDate.text = mySaveType._Date;
			_GameBlockTime.text = mySaveType._Time;
		} else {
			_Block2_Load.gameObject.SetActive (false);
			_Block2_New.gameObject.SetActive (true);
		}

		if (SaveGame3) {
			_Block3_New.gameObject.SetActive (false);
			_Block3_Load.gameObject.SetActive (true);
			Text _GameBlockDate = _Block3_Load.Find ("GameDateTxt").GetComponent<Text>();
			Text _GameBlockTime = _Block3_Load.Find ("GameTimeTxt").GetComponent<Text>();
			SaveTypeGame mySaveType = SaveGame.Load<SaveTypeGame> ("Savegame_3/SaveGame");
			_GameBlockDate.text = mySaveType._Date;
			_GameBlockTime.text = mySaveType._Time;
		} else {
			_Block3_Load.gameObject.SetActive (false);
			_Block3_New.gameObject.SetActive (true);
		}
	}

	public void SavegameMenu_Back() {
		_SavegameMenu.SetActive (false);
		_MainMenu.SetActive (true);
		_SfxSource.PlayOneShot (_ClickSound);
	}
	/// <summary>
	/// Records the slot number and sets loadNextStage to whether the slot holds a save, so LoadGame
	/// later continues it or starts fresh.
	/// </summary>
	public void SavegameMenu_Block_1() {
		_SavegameMenu.SetActive (false);
		_SelectMenu.SetActive (true);
		_Settings._SavegameSlot = 1;
		_SfxSource.PlayOneShot (_ClickSound);
		_Settings.loadNextStage = SaveGame1;
	}
	/// <summary>
	/// Only marks the slot and opens the confirm dialogue; nothing is deleted until
	/// SavegameMenu_DeleteYes.
	/// </summary>
	public void SavegameMenu_DeleteBlock_1() {
		DeleteBlock = 1;
		SavegameMenu_DeleteOpen ();
		_SfxSource.PlayOneShot (_ClickSound);
	}
	public void SavegameMenu_Block_2() {
		_SavegameMenu.SetActive (false);
		_SelectMenu.SetActive (true);
		_Settings._SavegameSlot = 2;
		_SfxSource.PlayOneShot (_ClickSound);
		_Settings.loadNextStage = SaveGame2;
	}
	public void SavegameMenu_DeleteBlock_2() {
		DeleteBlock = 2;
		SavegameMenu_DeleteOpen ();
		_SfxSource.PlayOneShot (_ClickSound);
	}
	public void SavegameMenu_Block_3() {
		_SavegameMenu.SetActive (false);
		_SelectMenu.SetActive (true);
		_Settings._SavegameSlot = 3;
		_SfxSource.PlayOneShot (_ClickSound);
		_Settings.loadNextStage = SaveGame3;
	}
	public void SavegameMenu_DeleteBlock_3() {
		DeleteBlock = 3;
		SavegameMenu_DeleteOpen ();
		_SfxSource.PlayOneShot (_ClickSound);
	}

	void SavegameMenu_DeleteOpen() {
		Transform _ConfirmDelete = _SavegameMenu.transform.Find ("ConfirmDelete");
		_ConfirmDelete.gameObject.SetActive (true);
	}

	/// <summary>
	/// After deletion the flags are recomputed and the slot buttons redrawn, so the emptied slot
	/// shows New again.
	/// </summary>
	public void SavegameMenu_DeleteYes() {
		DeleteSaveGame (DeleteBlock);
		SaveGameCheck ();
		UpdateSaveSlots ();
		Transform _ConfirmDelete = _SavegameMenu.transform.Find ("ConfirmDelete");
		_ConfirmDelete.gameObject.SetActive (false);
	}
	public void SavegameMenu_DeleteNo() {
		Transform _ConfirmDelete = _SavegameMenu.transform.Find ("ConfirmDelete");
		_ConfirmDelete.gameObject.SetActive (false);	
	}

	/// <summary>
	/// The mode handlers set useVR, useController and useVRTouch as follows: standard is false,
	/// false, false; VR without input is true, false, false; VR buttons is true, false, true;
	/// gamepad is true, true, false, set after mapping in GamepadMenu_Done.
	/// </summary>
	public void SelectMenu_StandardMode() {
		_SelectMenu.SetActive (false);
		_Settings.useVR = false;
		_Settings.useController = false;
		_Settings.useVRTouch = false;
		_SfxSource.PlayOneShot (_ClickSound);
		LoadGame ();
	}
	public void SelectMenu_VRMode() {
		_SelectMenu.SetActive (false);
		_VRMenu.SetActive (true);
		_SfxSource.PlayOneShot (_ClickSound);
	}
	public void SelectMenu_Back() {
		_SelectMenu.SetActive (false);
		_SavegameMenu.SetActive (true);
		_SfxSource.PlayOneShot (_ClickSound);
	}

	public void VRMenu_NoInput() {
		_VRMenu.SetActive (false);
		_Settings.useVR = true;
		_Settings.useController = false;
		_Settings.useVRTouch = false;
		_SfxSource.PlayOneShot (_ClickSound);
		LoadGame ();
	}

	public void VRMenu_ButtonInput() {
		_VRMenu.SetActive (false);
		_Settings.useVR = true;
		_Settings.useController = false;
		_Settings.useVRTouch = true;
		_SfxSource.PlayOneShot (_ClickSound);
		LoadGame ();
	}

	/// <summary>
	/// Opens the mapping panel; its Gamepad component restarts mapping on enable and calls
	/// GamepadMenu_Done when it finishes.
	/// </summary>
	public void VRMenu_GamepadInput() {
		_VRMenu.SetActive (false);
		_GamepadMenu.SetActive (true);
		_SfxSource.PlayOneShot (_ClickSound);
	}

	public void VRMenu_Back() {
		_VRMenu.SetActive (false);
		_SelectMenu.SetActive (true);
		_SfxSource.PlayOneShot (_ClickSound);
	}

	public void GamepadMenu_Done() {
		_GamepadMenu.SetActive (false);
		_Settings.useVR = true;
		_Settings.useController = true;
		_Settings.useVRTouch = false;
		_SfxSource.PlayOneShot (_ClickSound);
		LoadGame ();
	}
	public void GamepadMenu_Back() {
		_GamepadMenu.SetActive (false);
		_VRMenu.SetActive (true);
		_SfxSource.PlayOneShot (_ClickSound);
	}

	/// <summary>
	/// Reopens the consent canvas found on the Settings object at Start, if one was found.
	/// </summary>
	public void ShowGDPRDialogue() {
		if (_GDPRConsent) {
			_GDPRConsent.SetActive (true);
		}
	}

	/// <summary>
	/// Removes all seven keys of a slot, e.g. slot 2 deletes Savegame_2/Doors through
	/// Savegame_2/SaveGame.
	/// </summary>
	void DeleteSaveGame(int _Slot) {
		SaveGame.Delete ("Savegame_" + _Slot + "/Doors");
		SaveGame.Delete ("Savegame_" + _Slot + "/Enables");
		SaveGame.Delete ("Savegame_" + _Slot + "/Events");
		SaveGame.Delete ("Savegame_" + _Slot + "/Movings");
		SaveGame.Delete ("Savegame_" + _Slot + "/Enemies");
		SaveGame.Delete ("Savegame_" + _Slot + "/Player");
		SaveGame.Delete ("Savegame_" + _Slot + "/SaveGame");
	}

	/// <summary>
	/// A slot counts as used exactly when its Savegame_N/SaveGame key exists; the other six keys
	/// are not probed.
	/// </summary>
	void SaveGameCheck() {
		if (SaveGame.Exists ("Savegame_1/SaveGame")) {
			SaveGame1 = true;
		} else {
			SaveGame1 = false;
		}

		if (SaveGame.Exists ("Savegame_2/SaveGame")) {
			SaveGame2 = true;
		} else {
			SaveGame2 = false;
		}

		if (SaveGame.Exists ("Savegame_3/SaveGame")) {
			SaveGame3 = true;
		} else {
			SaveGame3 = false;
		}
	}

	/// <summary>
	/// A fresh start zeroes ammunition and loads Level_1. Continuing loads the scene stored in the
	/// slot's SaveGame record, or falls back to Level_1 when that load returns null.
	/// </summary>
	void LoadGame() {
		if (!_Settings.loadNextStage) {
			_Settings._Ammunition = 0;
			StartCoroutine (LoadYourAsyncScene ("Level_1"));
		} else {
			SaveTypeGame mySaveType = SaveGame.Load<SaveTypeGame> ("Savegame_" + _Settings._SavegameSlot + "/SaveGame");
			if (mySaveType != null) {
				if (mySaveType._demoEnd == false) {
					StartCoroutine (LoadYourAsyncScene (mySaveType._Scene));
				} else {
					if (_Settings._UltimateEdition) {
						StartCoroutine (LoadYourAsyncScene (mySaveType._Scene));
					} else {
						StartCoroutine (LoadYourAsyncScene (mySaveType._Scene));
					}
				}
			} else {
				StartCoroutine (LoadYourAsyncScene ("Level_1"));
			}
		}
	}

	/// <summary>
	/// Hides every menu panel, shows the loading screen and starts fading the music to silence over
	/// 0.5 seconds while loading runs.
	/// </summary>
	IEnumerator LoadYourAsyncScene(string sceneName) {
		_GamepadMenu.SetActive (false);
		_SelectMenu.SetActive (false);
		_VRMenu.SetActive (false);
		_MainMenu.SetActive (false);
		_LoadingScreen.SetActive (true);
		StartCoroutine (FadeAudio (0.0f, 0.5f));
		yield return new WaitForSeconds (0.1f);

		// When an AdService is present, an interstitial is requested and given 0.4 more seconds
		// before loading starts; without one, loading starts after 0.1 seconds.
		if (_AdService) {
			_AdService.showInterstitial();
			yield return new WaitForSeconds (0.4f);
		}

		// Single mode unloads the current scenes once the new one is ready.
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
		
		while (!asyncLoad.isDone) {
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Fades linearly from the volume at the call toward myValue, with t reaching 1 after about
	/// myTime seconds, e.g. 1.0 toward 0.5 over 1 s gives 0.75 at half a second. The last frame
	/// applies a t just under 1, so the volume stops slightly short of the target.
	/// </summary>
	IEnumerator FadeAudio(float myValue, float myTime) {
		float vol = _MusicSource.volume;
		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/myTime) {	
			float volume = Mathf.Lerp(vol, myValue, t);
			_MusicSource.volume = volume;
			yield return null;
		}
	}
}
