/*
 * Runs the main menu across four panels found by child name: start, savegame, delete confirmation
 * and settings. Start caches the Settings and player objects by tag, records which of three slots
 * hold a Savegame_N/SaveGame entry, turns XR off if a device is loaded and fades audio in. The
 * handlers swap panels and play the click sound, and the slot flags from SaveGameCheck drive both
 * the slot blocks and whether a chosen slot continues or starts fresh. LoadGame then picks the
 * scene, and LoadYourAsyncScene closes the player's eyes, fades audio out and replaces the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using BayatGames.SaveGamePro;
using UnityEngine.XR;

public class OculusMainMenu : MonoBehaviour {

	GameObject _MainMenu;
	GameObject _SavegameMenu;
	GameObject _DeleteSavegameMenu;
	GameObject _SettingsMenu;
	TextMesh _GraphicsText;
	TextMesh _DifficultyText;

	Settings _Settings;
	AudioSource _SfxSource;
	public AudioClip _ClickSound;

	/// <summary>
	/// Whether slot 1, 2 or 3 has its SaveGame key, cached by SaveGameCheck; UpdateSaveSlots and
	/// the Block handlers read these cached values rather than asking storage again.
	/// </summary>
	bool SaveGame1;
	bool SaveGame2;
	bool SaveGame3;
	/// <summary>
	/// Slot picked by the last DeleteBlock handler, held until the confirm panel's Yes or No; it is
	/// 0 until one of them runs.
	/// </summary>
	int DeleteBlock;

	Player _Player;
	
	void Start () 
	{
		// Time.timeScale persists across scene loads, so this undoes any scale a previous scene
		// left behind before the menu's waits and fades run.
		Time.timeScale = 1;

		// Settings
		_Settings = GameObject.FindWithTag("Settings").GetComponent<Settings>();
		// FXSource must be a direct child; otherwise Find returns null and GetComponent throws.
		_SfxSource = transform.Find("FXSource").GetComponent<AudioSource>();

		// The player object must carry the exact tag Playr.
		_Player = GameObject.FindWithTag("Playr").GetComponent<Player>();

		// Menüs
		_MainMenu = transform.Find("StartMenu").gameObject;

		_SavegameMenu = transform.Find("SavegameMenu").gameObject;
		_SettingsMenu = transform.Find("SettingsMenu").gameObject;
		_DeleteSavegameMenu = transform.Find("DeleteSavegameMenu").gameObject;

		// Each label sits two levels under the settings panel, found by panel name and then text
		// name.
		_GraphicsText = _SettingsMenu.transform.Find("GraphicsPanel").Find("GraphicsText").GetComponent<TextMesh>();
		_DifficultyText = _SettingsMenu.transform.Find("DifficultyPanel").Find("DifficultyText").GetComponent<TextMesh>();

		// SaveGame überprüfen, und dementsprechend die Spielstände updaten
		SaveGameCheck();

		// Runs after the slot flags are read. When a device name is reported, the coroutine calls
		// LoadDeviceByName with an empty name and then sets XR enabled to false.
		if(XRSettings.loadedDeviceName != string.Empty)
		{
			StartCoroutine(LoadDevice(string.Empty, false));
		}

		// Audiolistener einfaden lassen
		StartCoroutine(FadeAudioListener(true,1f));
	}

	/// <summary>
	/// The yield between the two steps is needed because Unity applies LoadDeviceByName at the end
	/// of the frame; setting enabled in the same frame would act on the device still loaded.
	/// </summary>
	IEnumerator LoadDevice(string newDevice, bool vr)
	{
		XRSettings.LoadDeviceByName(newDevice);
		yield return null;
		XRSettings.enabled = vr;

		Debug.Log("Loaded "+newDevice);

		yield return null;
	}

	/// <summary>
	/// Rebuilds the slot blocks from the flags SaveGameCheck last cached before the savegame panel
	/// becomes visible.
	/// </summary>
	public void MainMenu_StartGame()
	{
		_MainMenu.SetActive(false);
		
		// Spielslots werden geupdatet
		UpdateSaveSlots();

		_SavegameMenu.SetActive(true);
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void MainMenu_Settings()
	{
		_MainMenu.SetActive(false);
		_SettingsMenu.SetActive(true);
		
		UpdateGraphicsText();
		UpdateDifficultyText();
		
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void MainMenu_ExitGame()
	{
		_MainMenu.SetActive(false);
		
		_SfxSource.PlayOneShot(_ClickSound);

		// Application.Quit does nothing in the editor, so there only the start panel disappears.
		Application.Quit();
	}

	public void SettingsMenu_Back()
	{
		// Saves the values, then applies graphics as a quality level. Graphics runs 1 to 3 while
		// quality levels count from 0, so graphics 2 selects level 1; true also applies costly
		// changes such as anti-aliasing.
		_Settings.SaveSettings();
		
		QualitySettings.SetQualityLevel(_Settings.graphics - 1,true);
		
		_SettingsMenu.SetActive(false);
		_MainMenu.SetActive(true);
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void SettingsMenu_GraphicsLeft()
	{
		// Keeps graphics within 1 to 3: at 1 it stays 1, but the label is still refreshed and the
		// click still plays.
		if(_Settings.graphics > 1)
		{
			_Settings.graphics--;
		}
		
		UpdateGraphicsText();
		_SfxSource.PlayOneShot(_ClickSound);
	}

	public void SettingsMenu_GraphicsRight()
	{
		if(_Settings.graphics < 3)
		{
			_Settings.graphics++;
		}
		
		UpdateGraphicsText();
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void SettingsMenu_DifficultyLeft()
	{
		if(_Settings.difficulty > 1)
		{
			_Settings.difficulty--;
		}
		
		UpdateDifficultyText();
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	/// <summary>
	/// Difficulty is clamped to 1 to 3 the same way; at 3 Right leaves it at 3.
	/// </summary>
	public void SettingsMenu_DifficultyRight()
	{
		if(_Settings.difficulty < 3)
		{
			_Settings.difficulty++;
		}
		
		UpdateDifficultyText();
		_SfxSource.PlayOneShot(_ClickSound);
	}

	/// <summary>
	/// Maps difficulty 1, 2 and 3 to a label; any other value leaves the previous text in place.
	/// </summary>
	void UpdateDifficultyText()
	{
		if(_Settings.difficulty == 1)
		{
			_DifficultyText.text = "easy";
		}
		else if(_Settings.difficulty == 2)
		{
			_DifficultyText.text = "medium";
		}
		else if(_Settings.difficulty == 3)
		{
			_DifficultyText.text = "hard";
		}
	}
	
	/// <summary>
	/// Same mapping for graphics 1 to 3; another value keeps the old label.
	/// </summary>
	void UpdateGraphicsText()
	{
		if(_Settings.graphics == 1)
		{
			_GraphicsText.text = "low";
		}
		if(_Settings.graphics == 2)
		{
			_GraphicsText.text = "mid";
		}
		if(_Settings.graphics == 3)
		{
			_GraphicsText.text = "high";
		}
	}

	/// <summary>
	/// Each slot shows either its New block or its Load block. The child names must match the
	/// hierarchy exactly, or Find returns null and SetActive throws.
	/// </summary>
	void UpdateSaveSlots()
	{
		Transform GameBlock_New_1 = _SavegameMenu.transform.Find("GameBlock_1_New");
		Transform GameBlock_New_2 = _SavegameMenu.transform.Find("GameBlock_2_New");
		Transform GameBlock_New_3 = _SavegameMenu.transform.Find("GameBlock_3_New");
		
		Transform GameBlock_Load_1 = _SavegameMenu.transform.Find("GameBlock_1_Load");
		Transform GameBlock_Load_2 = _SavegameMenu.transform.Find("GameBlock_2_Load");
		Transform GameBlock_Load_3 = _SavegameMenu.transform.Find("GameBlock_3_Load");
		
		if(SaveGame1 == true)
		{
			GameBlock_New_1.gameObject.SetActive(false);
			GameBlock_Load_1.gameObject.SetActive(true);
			
			TextMesh _DateText = GameBlock_Load_1.Find("GameDateTxt").GetComponent<TextMesh>();
			TextMesh _TimeText = GameBlock_Load_1.Find("GameTimeTxt").GetComponent<TextMesh>();
			
			// Reads the slot's stored record only to fill the date and time labels; this runs on
			// each opening of the savegame panel and after each confirmed deletion.
			SaveTypeGame _MySaveGame = SaveGame.Load<SaveTypeGame>("Savegame_1/SaveGame");
			
			_DateText.text = _MySaveGame._Date;
			_TimeText.text = _MySaveGame._Time;
		}
		else
		{
			GameBlock_Load_1.gameObject.SetActive(false);
			GameBlock_New_1.gameObject.SetActive(true);
		}
		
		if(SaveGame2 == true)
		{
			GameBlock_New_2.gameObject.SetActive(false);
			GameBlock_Load_2.gameObject.SetActive(true);
			
			TextMesh _DateText = GameBlock_Load_2.Find("GameDateTxt").GetComponent<TextMesh>();
			TextMesh _TimeText = GameBlock_Load_2.Find("GameTimeTxt").GetComponent<TextMesh>();
			
			SaveTypeGame _MySaveGame = SaveGame.Load<SaveTypeGame>("Savegame_2/SaveGame");
			
			_DateText.text = _MySaveGame._Date;
			_TimeText.text = _MySaveGame._Time;
		}
		else
		{
			GameBlock_Load_2.gameObject.SetActive(false);
			GameBlock_New_2.gameObject.SetActive(true);
		}
		
		if(SaveGame3 == true)
		{
			GameBlock_New_3.gameObject.SetActive(false);
			GameBlock_Load_3.gameObject.SetActive(true);
			
			TextMesh _DateText = GameBlock_Load_3.Find("GameDateTxt").GetComponent<TextMesh>();
			TextMesh _TimeText = GameBlock_Load_3.Find("GameTimeTxt").GetComponent<TextMesh>();
			
			SaveTypeGame _MySaveGame = SaveGame.Load<SaveTypeGame>("Savegame_3/SaveGame");
			
			_DateText.text = _MySaveGame._Date;
			_TimeText.text = _MySaveGame._Time;
		}
		else
		{
			GameBlock_Load_3.gameObject.SetActive(false);
			GameBlock_New_3.gameObject.SetActive(true);
		}
	}

	public void SavegameMenu_Back()
	{
		_SavegameMenu.SetActive(false);
		_MainMenu.SetActive(true);
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void SavegameMenu_Block_1()
	{
		_SavegameMenu.SetActive(false);
		// LoadGame builds the slot key from this number. loadNextStage takes the slot's cached
		// flag: false starts a fresh Level_1, true continues from the record.
		_Settings._SavegameSlot = 1;
		_SfxSource.PlayOneShot(_ClickSound);

		_Settings.loadNextStage = SaveGame1;
		
		LoadGame();
	}
	
	public void SavegameMenu_DeleteBlock_1()
	{
		// Set before the confirm panel opens, so DeleteYes removes whichever slot was picked last.
		DeleteBlock = 1;

		SavegameMenu_DeleteOpen();
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void SavegameMenu_Block_2()
	{
		_SavegameMenu.SetActive(false);
		_Settings._SavegameSlot = 2;
		_SfxSource.PlayOneShot(_ClickSound);

		_Settings.loadNextStage = SaveGame2;

		LoadGame();
	}
	
	public void SavegameMenu_DeleteBlock_2()
	{
		DeleteBlock = 2;
		
		SavegameMenu_DeleteOpen();
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void SavegameMenu_Block_3()
	{
		_SavegameMenu.SetActive(false);
		_Settings._SavegameSlot = 3;
		_SfxSource.PlayOneShot(_ClickSound);

		_Settings.loadNextStage = SaveGame3;

		LoadGame();
	}
	
	public void SavegameMenu_DeleteBlock_3()
	{
		DeleteBlock = 3;
		SavegameMenu_DeleteOpen();
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	void SavegameMenu_DeleteOpen()
	{
		_SavegameMenu.SetActive(false);
		_DeleteSavegameMenu.SetActive(true);
	}
	
	public void SavegameMenu_DeleteYes()
	{
		DeleteSaveGame(DeleteBlock);
		
		// Storage is read again so the flags match it; without this the deleted slot would still
		// show its Load block and continue on selection.
		SaveGameCheck();
		
		UpdateSaveSlots();
		
		_DeleteSavegameMenu.SetActive(false);
		_SavegameMenu.SetActive(true);
	}
	
	public void SavegameMenu_DeleteNo()
	{
		_DeleteSavegameMenu.SetActive(false);
		_SavegameMenu.SetActive(true);
	}

	/// <summary>
	/// Deletes seven keys built as Savegame_N/Name; for slot 2 the first is Savegame_2/Doors.
	/// </summary>
	void DeleteSaveGame(int _Slot)
	{
		SaveGame.Delete("Savegame_" + _Slot + "/Doors");
		SaveGame.Delete("Savegame_" + _Slot + "/Enables");
		SaveGame.Delete("Savegame_" + _Slot + "/Events");
		SaveGame.Delete("Savegame_" + _Slot + "/Movings");
		SaveGame.Delete("Savegame_" + _Slot + "/Enemies");
		SaveGame.Delete("Savegame_" + _Slot + "/Player");
		SaveGame.Delete("Savegame_" + _Slot + "/SaveGame");
	}
	
	/// <summary>
	/// A slot counts as filled only when its SaveGame key exists; the other six keys are not
	/// checked.
	/// </summary>
	void SaveGameCheck()
	{
		if(SaveGame.Exists("Savegame_1/SaveGame") == true)
		{
			SaveGame1 = true;
		}
		else
		{
			SaveGame1 = false;
		}
		
		if(SaveGame.Exists("Savegame_2/SaveGame") == true)
		{
			SaveGame2 = true;
		}
		else
		{
			SaveGame2 = false;
		}
		
		if(SaveGame.Exists("Savegame_3/SaveGame") == true)
		{
			SaveGame3 = true;
		}
		else
		{
			SaveGame3 = false;
		}
	}
	
	void LoadGame()
	{
		// A fresh game zeroes the stored ammunition and loads Level_1. A continued game loads the
		// scene named in the slot's record, or Level_1 when Load returns null.
		if(_Settings.loadNextStage == false)
		{
			_Settings._Ammunition = 0;
			StartCoroutine (LoadYourAsyncScene("Level_1"));
		}
		else
		{
			SaveTypeGame _SaveGame = SaveGame.Load<SaveTypeGame>("Savegame_" + _Settings._SavegameSlot + "/SaveGame");
			
			if(_SaveGame != null)
			{
				StartCoroutine (LoadYourAsyncScene(_SaveGame._Scene));
			}
			else
			{
				StartCoroutine (LoadYourAsyncScene("Level_1"));
			}
		}
	}
	
	/// <summary>
	/// Starts the one-second audio fade without waiting for it, then begins loading after 0.1
	/// seconds of scaled time. Single mode replaces the menu scene, which destroys this object and
	/// stops its coroutines.
	/// </summary>
	IEnumerator LoadYourAsyncScene(string sceneName)
	{
		_MainMenu.SetActive(false);
		_SavegameMenu.SetActive(false);

		_Player.CloseEyes();

		StartCoroutine(FadeAudioListener(false,1f));

		yield return new WaitForSeconds(0.1f);

		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

		while (!asyncLoad.isDone) 
		{
			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// Lerps from the volume at call time toward 1 or 0. t grows by deltaTime/myTime per frame, so
	/// with myTime 1 and 0.02 s frames it runs about 50 frames; the loop ends before t reaches 1,
	/// so the last value set falls just short of the target.
	/// </summary>
	IEnumerator FadeAudioListener(bool enable, float myTime)
	{
		float vol = AudioListener.volume;
		float _targetValue;
		
		if(enable == true)
		{
			 _targetValue = 1;
		}
		else
		{
			 _targetValue = 0;
		}

		
		for(float t = 0f; t < 1; t += Time.deltaTime/ myTime)
		{
			float volume = Mathf.Lerp(vol, _targetValue, t);
			
			AudioListener.volume = volume;
			yield return null;
		}    
	}
}
