/*
 * Runs the in-game pause panel, which stays at the player's position. Start collects the settings,
 * the Interactions component under the grandparent, the panels and the player, then sets the
 * parent to transform.root.parent; the root has no parent, so the menu is detached to the scene
 * root. Update moves it to the player and, outside Oculus mode while unpaused, turns it to the
 * camera's yaw. Action toggles between LoadPauseMenu and PauseMenu_Continue, which pair the time
 * scale with Interactions' pause enter and exit calls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VRPauseMenu : MonoBehaviour 
{
	GameObject _VRPauseMenu;
	GameObject _PauseMenu;
	GameObject _PauseBtn;
	GameObject _SettingsMenu;
	TextMesh _GraphicsText;
	TextMesh _DifficultyText;
	Interactions _Interactions;

	Transform _PlayerTransform;

	bool _Active = false;
	/// <summary>
	/// Set last in Start; until then Update neither moves nor turns the menu.
	/// </summary>
	bool _Init = false;

	Settings _Settings;
	Player _Player;

	AudioSource _SfxSource;
	public AudioClip _ClickSound;

	/// <summary>
	/// True when Settings reports OculusVR: the Back button triggers Action, the pause button is
	/// hidden, and the menu turns to the camera only when it opens.
	/// </summary>
	bool _OculusMode = false;

	OVRScreenFade _OVRScreenFade;

	void Start () 
	{
		// Destroy takes effect after the current frame, so the rest of Start still runs in this
		// scene.
		if(SceneManager.GetActiveScene().name == "Oculus_MainMenu")
		{
			Destroy(gameObject);
		}

		// Settings
		GameObject _SettingsObj = GameObject.FindGameObjectWithTag("Settings");
		
		if(_SettingsObj != null)
		{
			_Settings = _SettingsObj.GetComponent<Settings>();
		}

		// Interactions is searched under the grandparent, so this object must sit two levels below
		// it at this point.
		_Interactions = transform.parent.parent.GetComponentInChildren<Interactions>();

		_PauseBtn = transform.Find("PauseButton").gameObject;
		_VRPauseMenu = transform.Find("VRPauseMenu").gameObject;

		_PauseMenu = _VRPauseMenu.transform.Find("PauseMenu").gameObject;
		_SettingsMenu = _VRPauseMenu.transform.Find("SettingsMenu").gameObject;

		_GraphicsText = _SettingsMenu.transform.Find("GraphicsPanel").Find("GraphicsText").GetComponent<TextMesh>();
		_DifficultyText = _SettingsMenu.transform.Find("DifficultyPanel").Find("DifficultyText").GetComponent<TextMesh>();

		_SfxSource = GetComponent<AudioSource>();

		_PlayerTransform = GameObject.FindWithTag("Playr").transform;
		_Player = _PlayerTransform.GetComponent<Player>();

		transform.parent = transform.root.parent;

		_OVRScreenFade = _Player.GetComponentInChildren<OVRScreenFade>();

		if(_Settings && _Settings.OculusVR == true)
		{
			_PauseBtn.SetActive(false);
			_OculusMode = true;
		}

		_Init = true;
	}

	public void Action()
	{
		Debug.Log("VRPauseMenu:Action");

		// A press does nothing while Interactions reports watching or while the screen fade is not
		// open.
		if(_Interactions._Watching == false && _OVRScreenFade.isOpen == true)
		{
			if(_Active == false)
			{
				LoadPauseMenu();
			}
			else
			{
				PauseMenu_Continue();
			}
		}
	}

	void Update () 
	{
		if(_OculusMode == true)
		{
			if(OVRInput.GetDown(OVRInput.Button.Back, OVRInput.Controller.Active))
			{
				Action();
			}
		}

		if(_Init == true)
		{
			// Change Position
			transform.position = _PlayerTransform.position;

			// Pause nur bestätigen
			if(_Active == false)
			{
				// Rotation Y derzeitige
				Vector3 _TempRotY = Camera.main.transform.eulerAngles;

				// eulerAngles reports looking up as values near 360, so the menu turns only while
				// the camera is level or pitched down at most 82 degrees; zeroing pitch and roll
				// keeps it upright.
				if(_TempRotY.x <= 82f && _TempRotY.x >= 0f && _OculusMode == false)
				{
					_TempRotY.z = 0f;
					_TempRotY.x = 0f;
					
					transform.eulerAngles = _TempRotY;
				}
			}
		}
	}

	IEnumerator LoadMenu()
	{
		
		_PauseMenu.SetActive(false);
		
		_Player.CloseEyes();
		
		StartCoroutine(FadeAudioListener(false,1f));

		yield return new WaitForSeconds(0.1f);

		// Same loading path as the main menu's, returning to the Oculus_MainMenu scene.
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Oculus_MainMenu", LoadSceneMode.Single);

		while (!asyncLoad.isDone) 
		{
			yield return null;
		}

		yield return null;
	}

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

	//
	// ************* PauseMenü *****************
	//
	
	public void LoadPauseMenu()
	{
		_Active = true;

		if(_OculusMode == true)
		{
			// In Oculus mode the heading is taken once here, since Update never turns the menu in
			// that mode.
			Vector3 _TempRotY = Camera.main.transform.eulerAngles;
			
			_TempRotY.z = 0f;
			_TempRotY.x = 0f;
			
			transform.eulerAngles = _TempRotY;
		}
		
		// At 0.000001, one real second advances scaled time by about a microsecond, so scaled
		// motion nearly stops; Continue and ExitGame restore 1.
		Time.timeScale = 0.000001f;
		
		_Interactions.ModForPauseEnter();
		
		_VRPauseMenu.SetActive(true);
		_PauseMenu.SetActive(true);
		_SettingsMenu.SetActive(false);
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void PauseMenu_Continue()
	{
		_Active = false;

		_VRPauseMenu.SetActive(false);

		_Interactions.ModForPauseExit();

		Time.timeScale = 1;
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void PauseMenu_Settings()
	{
		_PauseMenu.SetActive(false);
		_SettingsMenu.SetActive(true);
		
		UpdateGraphicsText();
		UpdateDifficultyText();
		
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void PauseMenu_ExitGame()
	{
		_SfxSource.PlayOneShot(_ClickSound);

		// Restored before loading; otherwise LoadMenu's 0.1-second wait and audio fade, which use
		// scaled time, would barely advance.
		Time.timeScale = 1;

		_Interactions.ModForPauseExit();

		if(_Settings && _Settings.OculusVR == true)
		{
			// Only in Oculus mode does exit return to the menu scene; otherwise the application
			// quits.
			StartCoroutine(LoadMenu());
		}
		else
		{
			Application.Quit();
		}
	}

	public void SettingsMenu_Back()
	{
		_Settings.SaveSettings();
		
		// Graphics 1 to 3 maps to quality levels 0 to 2, as in the main menu.
		QualitySettings.SetQualityLevel(_Settings.graphics - 1,true);
		
		_SettingsMenu.SetActive(false);
		_PauseMenu.SetActive(true);
		_SfxSource.PlayOneShot(_ClickSound);
	}
	
	public void SettingsMenu_GraphicsLeft()
	{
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
	/// Values outside 1 to 3 leave the old label shown.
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
}
