/*
 * Sets up each scene. It chooses the input mode and XR device from the persistent Settings, then
 * starts the current stage through Stages. Awake finds the player, the objects root and Settings
 * by tag. Start runs InitializeGame when Settings exists and otherwise falls back to developer
 * controls, which also turns Save and Load into no-ops. Save writes a player record and a game
 * record under keys named by the settings slot, and Load reads them back when the saved scene
 * matches the active one.
 */
using BayatGames.SaveGamePro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

public class Management : MonoBehaviour
{

    /// <summary>
    /// Stage index passed to Stages.NextStage; GoToNextStage adds one first, so from 2 it asks for
    /// stage 3.
    /// </summary>
    public int Stage = -1;
    /// <summary>
    /// Save and Load touch slot data only when this is true.
    /// </summary>
    public bool loadableStage;

    private GameObject _GoPlayer;
    private bool _DevMode;
    private Player _Player;
    private Settings _Settings;
    private Stages _Stages;
    private Transform _Objects;

    // Use this for initialization
    private void Awake()
    {
        // Time.timeScale keeps its value across scene loads, so it is set back to normal speed
        // here.
        Time.timeScale = 1;
        // Awake needs objects tagged "Playr" and "Objects" to exist; only the Settings lookup is
        // allowed to come back null.
        _GoPlayer = GameObject.FindGameObjectWithTag("Playr");
        _Player = _GoPlayer.GetComponent<Player>();
        _Objects = GameObject.FindGameObjectWithTag("Objects").transform;
        _Stages = GetComponent<Stages>();

        GameObject settings = GameObject.FindGameObjectWithTag("Settings");
        if (settings != null)
        {
            _Settings = settings.GetComponent<Settings>();
        }

        print(Application.dataPath);
    }

    private void Start()
    {
        if (_Settings != null)
        {
            //normal game play
            InitializeGame();
            _DevMode = false;
        }
        else
        {
            //dev mode
            print("DevMode");
            _DevMode = true;
            _Player.InitControlsDeveloper();
            //go to next stage
            _Stages.NextStage(Stage);
        }
    }



    private void OnApplicationQuit()
    {
        if (!Application.isEditor)
        {
            if (loadableStage == true)
            {
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            if (loadableStage == true)
            {
                Debug.Log("Paused");
            }
        }
    }

    public void Save()
    {
        if (loadableStage == true && _DevMode == false)
        {
            // For slot 1 the keys are "Savegame_1/Player" and "Savegame_1/SaveGame", which keeps
            // both records of a slot together.
            int slot = _Settings._SavegameSlot;

            //new savegame
            var playerSave = new SaveTypePlayer();
            var gameSave = new SaveTypeGame();

            //player save
            Transform body = _Player.transform.Find("Body");
            // Needs the child path Body, UpperBody, Head under the player; Find returns null if
            // any of these names changes.
            Transform head = body.Find("UpperBody").Find("Head");

            playerSave._PlayerPosition = _Player.transform.position;
            playerSave._BodyRotation = body.transform.eulerAngles;
            playerSave._HeadRotation = head.eulerAngles;
            playerSave.HP = _Player.HP;
            playerSave.Ammunition = _Player.GetComponentInChildren<Gun>().GetAmmo();

            Scene currentScene = SceneManager.GetActiveScene();

            //game save
            gameSave._Scene = currentScene.name;
            gameSave._Stage = Stage;
            gameSave._Date = System.DateTime.Now.Date.ToString("d.M.yyyy");
            gameSave._Time = System.DateTime.Now.ToString("HH:mm");

            //save as unity saved game pro
            SaveGame.Save<SaveTypePlayer>("Savegame_" + slot + "/Player", playerSave);

            SaveGame.Save<SaveTypeGame>("Savegame_" + slot + "/SaveGame", gameSave);

            Debug.Log("Saved!");
        }
    }

    public void Load()
    {
        if (loadableStage == true && _DevMode == false)
        {
            int slot = _Settings._SavegameSlot;

            SaveTypeGame slotInfo = SaveGame.Load<SaveTypeGame>("Savegame_" + slot + "/SaveGame");

            //if savegame is on this scene
            Scene currentScene = SceneManager.GetActiveScene();
            // Only HP and ammunition are taken from the player record, and only when the slot was
            // saved in this same scene.
            if (slotInfo._Scene == currentScene.name)
            {
                SaveTypePlayer _PlayerSave = SaveGame.Load<SaveTypePlayer>("Savegame_" + slot + "/Player");
                _Player.HP = _PlayerSave.HP;
                _Player.GetComponentInChildren<Gun>().SetAmmo(_PlayerSave.Ammunition);
                Debug.Log("Loaded!");
            }
            else
            {
                Debug.Log("Cant load Savegame, wrong scene. Savegame is Scene:" + slotInfo._Scene);
            }
        }
    }


    //initial touch controls
    private void InitializeGame()
    {
        // The Oculus flag wins over everything else. Otherwise, with VR off the player gets touch
        // or controller input; with VR on it gets VR touch, plain VR or VR gamepad controls, all
        // on the cardboard device.
        if (_Settings.OculusVR == true)
        {
            StartCoroutine(LoadDevice("oculus", true));
            _Player.InitControlsOculusVR();
        }
        else if (_Settings.useVR == false)
        {
            if (_Settings.useController == false)
            {
                StartCoroutine(LoadDevice("", false));
                _Player.InitControlsTouchscreen();
            }
            else
            {
                StartCoroutine(LoadDevice("", false));
            }
        }
        else
        {
            if (_Settings.useController == false)
            {
                if (_Settings.useVRTouch == true)
                {
                    StartCoroutine(LoadDevice("cardboard", true));
                    _Player.InitControlsVRTouch();
                }
                else
                {
                    StartCoroutine(LoadDevice("cardboard", true));
                    _Player.InitControlsVR();
                }
            }
            else
            {
                StartCoroutine(LoadDevice("cardboard", true));
                _Player.InitControlsVRGamepad();
            }
        }

        // A pending load request is used only on a stage that supports saving, and it runs before
        // the stage starts.
        if (_Settings.loadNextStage == true)
        {
            if (loadableStage == true)
            {
                Load();
                _Settings.loadNextStage = false;
            }
        }

        //go to next stage
        _Stages.NextStage(Stage);
    }


    private System.Collections.IEnumerator LoadDevice(string newDevice, bool vr)
    {
        // The device is switched only when its name differs, so an active device is not reloaded;
        // the yield gives the device a frame to load before XR is enabled or disabled.
        if (XRSettings.loadedDeviceName != newDevice)
        {
            XRSettings.LoadDeviceByName(newDevice);
            yield return null;
            XRSettings.enabled = vr;
            print("Loaded " + newDevice);
            yield return null;
        }
        yield return null;
    }

    public void GoToNextStage()
    {
        Stage = Stage + 1;
        _Stages.NextStage(Stage);
    }

    public void GoToStage(int nextStage)
    {
        // Sets Stage directly, for jumps instead of single steps.
        Stage = nextStage;
        _Stages.NextStage(Stage);
    }
}
