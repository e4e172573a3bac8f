/*
 * Keeps a single settings object alive across scenes, holding the input, VR and edition flags that
 * other scripts read. Awake marks it to survive scene loads and removes duplicates. It then
 * applies full-version overrides, sets the save library to a binary formatter with encryption, and
 * loads the saved user settings. These settings are written back when the app quits outside the
 * editor and whenever the app is paused.
 */
using BayatGames.SaveGamePro;
using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Record stored under the save key "Settings"; in the full version its edition flags are always
/// written as false.
/// </summary>
public class SaveTypeSettings
{
    public bool _UltimateEdition;
    public bool _DisableAdvertisement;

    public int _Difficulty = 2;
    public int _Graphics = 2;
}

public class Settings : MonoBehaviour
{
    public bool OculusVR;
    [HideInInspector]
    public bool useVR;
    [HideInInspector]
    public bool useController;
    [HideInInspector]
    public bool useVRTouch;

    [HideInInspector]
    public string xAxis;
    [HideInInspector]
    public string yAxis;
    [HideInInspector]
    public bool xAxisInv;
    [HideInInspector]
    public bool yAxisInv;

    [HideInInspector]
    public KeyCode btnFire1;
    [HideInInspector]
    public KeyCode btnFire2;
    [HideInInspector]
    public KeyCode btnUp;
    [HideInInspector]
    public KeyCode btnDown;
    [HideInInspector]
    public KeyCode btnLeft;
    [HideInInspector]
    public KeyCode btnRight;

    [HideInInspector]
    public bool loadNextStage;
    public bool _FullGameVersion;
    [HideInInspector]
    public bool _UltimateEdition;
    [HideInInspector]
    public bool _DisableAdvertisement;

    [HideInInspector] public int difficulty = 2;
    [HideInInspector] public int graphics = 2;

    /// <summary>
    /// Slot number that Management uses to build its "Savegame_&lt;slot&gt;" keys.
    /// </summary>
    [HideInInspector] public int _SavegameSlot = 1;

    [HideInInspector] public int _Ammunition;

    /// <summary>
    /// Static, so it survives scene loads and the first Settings to wake up keeps the role.
    /// </summary>
    static Settings _SettingsInstance;

    AdService _AdService;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        // make sure we only have one instance of Settings in our game
        if (_SettingsInstance == null)
        {
            _SettingsInstance = this;

        }
        else
        {
            Destroy(this.gameObject);
        }

        _AdService = GetComponent<AdService>();

        // The full version turns the edition and ad flags on and switches advertising off right
        // away, before any saved values are read.
        if (_FullGameVersion == true)
        {
            if (_AdService)
            {
                _AdService.DisableAdvertising();
            }

            _UltimateEdition = true;
            _DisableAdvertisement = true;
        }
        if (OculusVR == true)
        {
            useVR = true;
        }
        // The save defaults are replaced before LoadSettings runs, so the settings read uses the
        // same formatter and encryption as every later save.
        SaveGameSettings gameSettings = SaveGame.DefaultSettings;
        gameSettings.Formatter = new BayatGames.SaveGamePro.Serialization.Formatters.Binary.BinaryFormatter();
        gameSettings.Encrypt = true;
        gameSettings.EncryptionPassword = "ENCRYPTION_PASSWORD_PLACEHOLDER";
        SaveGame.DefaultSettings = gameSettings;
        LoadSettings();

        string dataPath = Application.persistentDataPath;
        print("Path : " + dataPath);

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape quits the app except in Oculus mode.
            if (OculusVR == false)
            {
                Application.Quit();
            }
        }
    }

    private void LoadSettings()
    {
        if (SaveGame.Exists("Settings"))
        {
            SaveTypeSettings _LoadedSettings = SaveGame.Load<SaveTypeSettings>("Settings");
            
            // In the full version the stored edition flags are ignored, keeping the values set in
            // Awake.
            if (_FullGameVersion == false)
            {
                _UltimateEdition = _LoadedSettings._UltimateEdition;
                _DisableAdvertisement = _LoadedSettings._DisableAdvertisement;
            }

            graphics = _LoadedSettings._Graphics;
            difficulty = _LoadedSettings._Difficulty;

            // Disable Ads in Mobile version
            if (_DisableAdvertisement == true || _UltimateEdition == true)
            {
                // Either flag, loaded from an earlier session or already set, switches ads off as
                // soon as settings load at startup.
                if (_AdService)
                {
                    _AdService.DisableAdvertising();
                }
            }
        }
    }

    public void SaveSettings()
    {

        SaveTypeSettings _UserSettings = new SaveTypeSettings();

        // The full version leaves both flags false in the stored record, because its own values
        // come from _FullGameVersion.
        if (_FullGameVersion == false)
        {
            _UserSettings._UltimateEdition = _UltimateEdition;
            _UserSettings._DisableAdvertisement = _DisableAdvertisement;
        }

        _UserSettings._Graphics = graphics;
        _UserSettings._Difficulty = difficulty;

        SaveGame.Save<SaveTypeSettings>("Settings", _UserSettings);
    }

    private System.Collections.IEnumerator LoadDevice(string newDevice, bool enabled)
    {
        XRSettings.LoadDeviceByName(newDevice);
        yield return null;
        XRSettings.enabled = enabled;
        print("Loaded " + newDevice);
        yield return null;
    }

    //save config on quit
    void OnApplicationQuit()
    {
        if (!Application.isEditor)
        {
            SaveSettings();
        }
    }

    /// <summary>
    /// Settings are also saved on pause, because a paused mobile app may be closed without
    /// OnApplicationQuit being called.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            SaveSettings();
        }
    }
}
