/*
 * Drives the main menu and its Oculus_MainMenu counterpart by clicks, simulated key and axis input
 * and stepped frames. Each test then checks what the path left behind: the shared Settings object,
 * saved slot keys, which panels are shown, the log and the active scene. Many tests call Restart
 * and start again, which separates what persists from what was only held in memory. Most tests end
 * with NoErrors, so a logged error also fails them.
 */
using BayatGames.SaveGamePro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// The Settings object is looked up on every read instead of being kept, so a read after
    /// Restart finds the object the new start created and never holds a stale reference.
    /// </summary>
    static Settings Settings
    {
        get { return Find<Settings>("Settings"); }
    }

    static bool Active(string path)
    {
        // activeSelf is the object's own flag and ignores its parents, so a panel under a hidden
        // parent still counts as active here.
        return Find(path).activeSelf;
    }

    static string Text(string path)
    {
        // Reads a UI Text label only; the Oculus and VR menus use TextMesh labels, which is why
        // their tests call Find<TextMesh> directly.
        return Find<Text>(path).text;
    }

    // Saves a game in a slot, then starts the program anew, as the menus read the slots at start.
    static void SaveSlot(int slot, string scene, System.Action start)
    {
        // The slot keys are built from the number, so slot 2 writes Savegame_2/SaveGame and
        // Savegame_2/Player.
        start();
        // The stored _Scene decides which scene a continued game loads, as the Level_3 test relies
        // on; the date and time strings come back as the slot's labels.
        SaveGame.Save("Savegame_" + slot + "/SaveGame", new SaveTypeGame { _Date = "1.2.2026", _Time = "09:30", _Scene = scene });
        SaveGame.Save("Savegame_" + slot + "/Player", new SaveTypePlayer { HP = 2 });
        // The second start is what lets the menu build its slot blocks from the keys just written.
        Restart();
        start();
    }

    static void StartOculusMenu()
    {
        SceneBuilder.Register();
        // The frame after loading lets the scene's objects start before the first Find or Click.
        SceneBuilder.CreateSettings(true);
        SceneManager.LoadScene("Oculus_MainMenu");
        Engine.Frame();
    }

    [Fact]
    public void StartBringsUpTheMainMenuUnpaidWithMusicFadingIn()
    {
        StartMainMenu();
        AudioSource music = Find<AudioSource>("MainMenu/MusicSource");
        // Volume is sampled before half a second runs, so the later comparison proves a rise and
        // not just a fixed level.
        float before = music.volume;
        Engine.Run(0.5f);

        Assert.NotNull(Settings);
        Assert.True(Active("MainMenu/Canvas/StartMenu"));
        // On a fresh start only StartMenu may be visible; every other panel, including Loading,
        // stays hidden.
        foreach (string panel in new[] { "SavegameMenu", "SelectMenu", "VRMenu", "SettingsMenu", "VRGamepad", "Loading" })
        {
            Assert.False(Active("MainMenu/Canvas/" + panel));
        }
        // Hidden UltimateText with both purchase buttons showing means nothing has been bought
        // yet.
        Assert.False(Active("MainMenu/Canvas/StartMenu/UltimateText"));
        Assert.True(Active("MainMenu/Canvas/StartMenu/Buttons/Ultimate"));
        Assert.True(Active("MainMenu/Canvas/StartMenu/Buttons/DisableAds"));
        Assert.True(music.volume > before);
        NoErrors();
    }

    [Fact]
    public void SettingsMenuShowsLabelsSavesAndSetsQualityForTheNextStart()
    {
        StartMainMenu();
        Click("MainMenu_Settings");
        Assert.True(Active("MainMenu/Canvas/SettingsMenu"));
        // Fresh settings sit in the middle: mid is graphics 2 and medium is difficulty 2, so one
        // step right gives 3 for each.
        Assert.Equal("mid", Text("MainMenu/Canvas/SettingsMenu/Buttons/GraphicsPanel/GraphicsText"));
        Assert.Equal("medium", Text("MainMenu/Canvas/SettingsMenu/Buttons/DifficultyPanel/DifficultyText"));

        Click("SettingsMenu_GraphicsRight");
        Click("SettingsMenu_DifficultyRight");
        Click("SettingsMenu_Back");

        // The quality level is expected one below the graphics value: graphics 3 gives level 2
        // here, and low (1) gives level 0 in the Oculus test.
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(Active("MainMenu/Canvas/StartMenu"));
        // Restarting proves the values were stored and not only kept on the live object.
        Restart();
        StartMainMenu();
        Assert.Equal(3, Settings.graphics);
        Assert.Equal(3, Settings.difficulty);
        NoErrors();
    }

    [Fact]
    public void SettingsStayWithinOneToThree()
    {
        StartMainMenu();
        Click("MainMenu_Settings");
        string graphics = "MainMenu/Canvas/SettingsMenu/Buttons/GraphicsPanel/GraphicsText";
        string difficulty = "MainMenu/Canvas/SettingsMenu/Buttons/DifficultyPanel/DifficultyText";

        // Starting from 2, three steps left go 2, 1, 1, 1, so the value must stop at the lower
        // bound instead of reaching 0 or below.
        for (int i = 0; i < 3; i++)
        {
            Click("SettingsMenu_GraphicsLeft");
            Click("SettingsMenu_DifficultyLeft");
        }
        Assert.Equal(1, Settings.graphics);
        Assert.Equal("low", Text(graphics));
        Assert.Equal(1, Settings.difficulty);
        Assert.Equal("easy", Text(difficulty));

        // Three steps right from 1 go 1, 2, 3, 3, stopping at the upper bound.
        for (int i = 0; i < 3; i++)
        {
            Click("SettingsMenu_GraphicsRight");
            Click("SettingsMenu_DifficultyRight");
        }
        Assert.Equal(3, Settings.graphics);
        Assert.Equal("high", Text(graphics));
        Assert.Equal(3, Settings.difficulty);
        Assert.Equal("hard", Text(difficulty));
    }

    [Fact]
    public void OculusSettingsUseTheirTextMeshLabels()
    {
        StartOculusMenu();
        // Oculus handlers carry the OculusMainMenu prefix in their click names, keeping them apart
        // from the flat-screen menu's handlers.
        Click("OculusMainMenu.MainMenu_Settings");
        Click("OculusMainMenu.SettingsMenu_GraphicsLeft");
        Click("OculusMainMenu.SettingsMenu_DifficultyRight");

        Assert.Equal("low", Find<TextMesh>("OculusMainMenu/SettingsMenu/GraphicsPanel/GraphicsText").text);
        Assert.Equal("hard", Find<TextMesh>("OculusMainMenu/SettingsMenu/DifficultyPanel/DifficultyText").text);
        Click("OculusMainMenu.SettingsMenu_Back");
        // Graphics low (1) maps to quality level 0.
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.True(Active("OculusMainMenu/StartMenu"));
        NoErrors();
    }

    [Fact]
    public void SaveSlotsShowNewOrLoadAndChoosingOneSetsTheSlot()
    {
        // Only slot 2 holds a save; slots 1 and 3 stay empty for the contrast below.
        SaveSlot(2, "Level_1", StartMainMenu);

        Click("MainMenu_StartGame");

        string blocks = "MainMenu/Canvas/SavegameMenu/Buttons/";
        // An empty slot shows its New block, while a saved slot hides New and shows a Load block
        // carrying the stored date and time.
        Assert.True(Active(blocks + "GameBlock_1_New"));
        Assert.False(Active(blocks + "GameBlock_2_New"));
        Assert.True(Active(blocks + "GameBlock_2_Load"));
        Assert.Equal("1.2.2026", Text(blocks + "GameBlock_2_Load/GameDateTxt"));
        Assert.Equal("09:30", Text(blocks + "GameBlock_2_Load/GameTimeTxt"));
        // A saved slot sets loadNextStage true so play continues from the save; empty slot 3 below
        // sets it false for a new game.
        Click("SavegameMenu_Block_2");
        Assert.Equal(2, Settings._SavegameSlot);
        Assert.True(Settings.loadNextStage);
        Assert.True(Active("MainMenu/Canvas/SelectMenu"));
        Click("SelectMenu_Back");
        Click("SavegameMenu_Block_3");
        Assert.Equal(3, Settings._SavegameSlot);
        Assert.False(Settings.loadNextStage);
        NoErrors();
    }

    [Fact]
    public void DeleteKeepsTheSlotOnNoAndRemovesAllItsKeysOnYes()
    {
        SaveSlot(1, "Level_1", StartMainMenu);
        Click("MainMenu_StartGame");

        // Delete asks first; No closes the prompt and must leave the slot's keys in place.
        Click("SavegameMenu_DeleteBlock_1");
        Assert.True(Active("MainMenu/Canvas/SavegameMenu/ConfirmDelete"));
        Click("SavegameMenu_DeleteNo");
        Assert.False(Active("MainMenu/Canvas/SavegameMenu/ConfirmDelete"));
        Assert.True(SaveGame.Exists("Savegame_1/SaveGame"));

        Click("SavegameMenu_DeleteBlock_1");
        // Yes removes both of the slot's keys and swaps the block from Load back to New.
        Click("SavegameMenu_DeleteYes");
        Assert.False(SaveGame.Exists("Savegame_1/SaveGame"));
        Assert.False(SaveGame.Exists("Savegame_1/Player"));
        Assert.True(Active("MainMenu/Canvas/SavegameMenu/Buttons/GameBlock_1_New"));
        Assert.False(Active("MainMenu/Canvas/SavegameMenu/Buttons/GameBlock_1_Load"));
    }

    [Fact]
    public void OculusSaveSlotsLoadAtOnceAndDeleteWithConfirm()
    {
        SaveSlot(2, "Level_1", StartOculusMenu);
        Click("OculusMainMenu.MainMenu_StartGame");
        // In the Oculus menu the slot list has no SelectMenu step; choosing a slot starts loading
        // at once.
        Assert.True(Active("OculusMainMenu/SavegameMenu/GameBlock_2_Load"));
        Assert.Equal("09:30", Find<TextMesh>("OculusMainMenu/SavegameMenu/GameBlock_2_Load/GameTimeTxt").text);
        Click("OculusMainMenu.SavegameMenu_DeleteBlock_2");
        Assert.True(Active("OculusMainMenu/DeleteSavegameMenu"));
        Click("OculusMainMenu.SavegameMenu_DeleteYes");
        Assert.False(SaveGame.Exists("Savegame_2/SaveGame"));
        Assert.True(Active("OculusMainMenu/SavegameMenu/GameBlock_2_New"));

        // Slot 1 is empty, so this starts a new game: the screen fade closes at once, listener
        // volume drops, and Level_1 becomes active within 0.3 s.
        Click("OculusMainMenu.SavegameMenu_Block_1");
        Assert.False(Find<OVRScreenFade>("Player/Body/UpperBody/Head/Camera").isOpen);
        Engine.Run(0.3f);
        Assert.True(AudioListener.volume < 1f);
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Settings._SavegameSlot);
        NoErrors();
    }

    [Fact]
    public void StandardModeStartsANewGameInLevelOneBehindTheLoadingScreen()
    {
        StartMainMenu();
        // Ammunition is set beforehand so its reset to 0 by a new game is visible.
        Settings._Ammunition = 5;
        Click("MainMenu_StartGame");
        Click("SavegameMenu_Block_1");
        Click("SelectMenu_StandardMode");

        Assert.False(Settings.useVR);
        Assert.True(Active("MainMenu/Canvas/Loading"));
        Assert.Equal(0, Settings._Ammunition);
        // Music is expected to fade out over the first 0.3 s, AllowAds to be logged, and Level_1
        // to load by 0.6 s.
        float volume = Find<AudioSource>("MainMenu/MusicSource").volume;
        Engine.Run(0.3f);
        Assert.True(Find<AudioSource>("MainMenu/MusicSource").volume < volume);
        Assert.Contains("AllowAds", Log);
        Engine.Run(0.3f);
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        NoErrors();
    }

    [Fact]
    public void VRModesSetTheirFlagsAndBackButtonsReturn()
    {
        StartMainMenu();
        Click("MainMenu_StartGame");
        Click("SavegameMenu_Block_1");
        Click("SelectMenu_VRMode");
        // Back from the VR menu must return to SelectMenu, and the mode can still be chosen after
        // it.
        Click("VRMenu_Back");
        Assert.True(Active("MainMenu/Canvas/SelectMenu"));
        Click("SelectMenu_VRMode");
        Click("VRMenu_ButtonInput");

        // ButtonInput sets useVR and useVRTouch but not useController.
        Assert.True(Settings.useVR);
        Assert.False(Settings.useController);
        Assert.True(Settings.useVRTouch);
        Engine.Run(0.6f);
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ContinuingLoadsTheSavedSceneWhileANewGameLoadsLevelOne()
    {
        // Slot 1 stores Level_3, and continuing it must load that scene rather than Level_1.
        SaveSlot(1, "Level_3", StartMainMenu);
        Click("MainMenu_StartGame");
        Click("SavegameMenu_Block_1");
        Click("SelectMenu_VRMode");
        Click("VRMenu_NoInput");
        Engine.Run(0.6f);
        Assert.Equal("Level_3", SceneManager.GetActiveScene().name);

        Restart();
        StartMainMenu();
        Click("MainMenu_StartGame");
        // Slot 2 was never written, so choosing it starts a new game in Level_1.
        Click("SavegameMenu_Block_2");
        Click("SelectMenu_StandardMode");
        Engine.Run(0.6f);
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GamepadSetupReadsKeysIntoSettingsThenStartsTheGamepadMode()
    {
        StartMainMenu();
        Click("MainMenu_StartGame");
        Click("SavegameMenu_Block_1");
        Click("SelectMenu_VRMode");
        Click("VRMenu_GamepadInput");
        Engine.Frame();
        // A key pressed before Back must not carry over: re-entering the setup asks for up again.
        Program.Play("key Q");
        Engine.Frame();
        Click("GamepadMenu_Back");
        Click("VRMenu_GamepadInput");
        Engine.Frame();
        Assert.Equal("press up", Text("MainMenu/Canvas/VRGamepad/Description"));

        // Keys are taught in prompt order: up, left, down, right, fire 1, fire 2.
        foreach (string key in new[] { "W", "A", "S", "D", "F", "LeftShift" })
        {
            Program.Play("key " + key);
            Engine.Frame();
        }

        // Taught with keys only, no axis name is stored, so yAxis stays null.
        Assert.Null(Settings.yAxis);
        Assert.Equal(KeyCode.W, Settings.btnUp);
        Assert.Equal(KeyCode.A, Settings.btnLeft);
        Assert.Equal(KeyCode.S, Settings.btnDown);
        Assert.Equal(KeyCode.D, Settings.btnRight);
        Assert.Equal(KeyCode.F, Settings.btnFire1);
        Assert.Equal(KeyCode.LeftShift, Settings.btnFire2);
        Assert.True(Settings.useVR && Settings.useController);
        // After the last button the game starts loading on its own.
        Assert.True(Active("MainMenu/Canvas/Loading"));
        NoErrors();
    }

    [Fact]
    public void GamepadSetupTakesAxesAndSkipsToTheButtons()
    {
        StartMainMenu();
        // The setup handler is clicked straight from the start screen without opening the menus
        // first.
        Click("VRMenu_GamepadInput");
        Engine.Frame();

        // Up given as Vertical -1 stores Vertical with yAxisInv true because the negative side was
        // pushed; left given as Horizontal -1 stores Horizontal with xAxisInv false. With two axes
        // known, the four direction prompts end early and the action button is asked for next.
        Program.Play("axis Vertical -1");
        Engine.Frame();
        Program.Play("axis Horizontal -1");
        Engine.Frame();
        Assert.Equal("press action button", Text("MainMenu/Canvas/VRGamepad/Description"));
        Program.Play("key JoystickButton0");
        Engine.Frame();
        Program.Play("key JoystickButton1");
        Engine.Frame();

        Assert.Equal("Vertical", Settings.yAxis);
        Assert.True(Settings.yAxisInv);
        Assert.Equal("Horizontal", Settings.xAxis);
        Assert.False(Settings.xAxisInv);
        Assert.Equal(KeyCode.JoystickButton0, Settings.btnFire1);
        Assert.Equal(KeyCode.JoystickButton1, Settings.btnFire2);

        // A stick turned round: up taught on Horizontal, left on Vertical, still walk forward and left.
        Restart();
        StartMainMenu();
        Click("VRMenu_GamepadInput");
        Engine.Frame();
        foreach (string line in new[] { "axis Horizontal 1", "axis Vertical 1", "key JoystickButton0", "key JoystickButton1" })
        {
            Program.Play(line);
            Engine.Frame();
        }
        // One second lets the level load before the player is moved.
        Engine.Run(1f);
        Transform player = Find("Player").transform;
        // The stick swapped axes when taught, so Horizontal must drive forward along +z with
        // little sideways drift, and Vertical must drive left along -x.
        Program.Play("axis Horizontal 1 0.5");
        Assert.True(player.position.z > 0.5f && Mathf.Abs(player.position.x) < 0.1f);
        Program.Play("axis Vertical 1 0.5");
        Assert.True(player.position.x < -0.5f);
    }

    [Fact]
    public void PurchasesSwitchTheButtonsTurnAdsOffAndPersist()
    {
        StartMainMenu();
        // Clicking the buy button alone leaves the flag unset; the purchase completes only when a
        // success handler runs, which the test calls directly.
        Click("MainMenu.BuyUltimate");
        Assert.False(Settings._UltimateEdition);
        Find<MainMenu>("MainMenu").BuyDisableAdvertisement();
        Assert.False(Active("MainMenu/Canvas/StartMenu/Buttons/DisableAds"));
        Assert.True(Active("MainMenu/Canvas/StartMenu/Buttons/Ultimate"));
        Engine.Frame();
        // Disabling ads removes the AdService component from the Settings object, which takes
        // effect after a frame.
        Assert.Null(Find<AdService>("Settings"));

        Find<MainMenu>("MainMenu").BuyUltimate();
        Assert.True(Active("MainMenu/Canvas/StartMenu/UltimateText"));
        Assert.False(Active("MainMenu/Canvas/StartMenu/Buttons/Ultimate"));
        // Buying Ultimate also changes the menu lights: FlickerLight_1 is turned off and
        // FlickerLight_4 shown.
        Assert.False(Active("MenuLights/FlickerLight_1"));
        Assert.True(Active("MenuLights/FlickerLight_4"));
        Find<MainMenu>("MainMenu").BuyFailed();
        Assert.Contains("Purchase Failed", Log);

        Restart();
        StartMainMenu();
        // Both purchases must survive a restart, and the Ultimate label must show again on the
        // next start.
        Assert.True(Settings._UltimateEdition && Settings._DisableAdvertisement);
        Assert.True(Active("MainMenu/Canvas/StartMenu/UltimateText"));
        NoErrors();
    }

    [Fact]
    public void DemoBarrierEndsTheDemoAndGoesOnlyInTheFullEdition()
    {
        StartLevel();
        Engine.Frame();
        // Placed at z 17 and walking forward for 1.5 s, the player reaches the demo barrier, which
        // opens DemoEndMenu.
        Find("Player").transform.position = new Vector3(0f, 1f, 17f);
        Program.Play("axis Vertical 1 1.5");
        Assert.True(Active("Player/Interface/TouchMenu/Canvas/DemoEndMenu"));

        Restart();
        // With _UltimateEdition set before the level starts, the DemoBarrier object must be gone
        // after one frame.
        StartLevel(true, settings => settings._UltimateEdition = true);
        Engine.Frame();
        Assert.Null(Find("Objects/DemoBarrier"));
    }

    [Fact]
    public void ConsentDialogShowsUntilSetAndLinksOpen()
    {
        StartMainMenu();
        // The consent dialog sits on the Settings object's Canvas and shows on a first start.
        Assert.True(Active("Settings/Canvas"));
        Click("BtnPrivacyPolicy");
        Assert.Contains("OpenURL http://studio.example/privacy.html", Log);
        Click("MainMenu_Twitter");
        Click("MainMenu_Facebook");
        Click("MainMenu_DraviniaGames");
        Assert.Contains("OpenURL https://twitter.com/ExampleStudios", Log);
        Assert.Contains("OpenURL https://www.facebook.com/", Log);
        Assert.Contains("OpenURL http://www.studio.example", Log);

        // Declining counts as a set choice: the dialog stays hidden after a restart and the log
        // notes consent is already set, yet ShowGDPRDialogue can still reopen it.
        Click("BtnDecline");
        Assert.False(Active("Settings/Canvas"));
        Restart();
        StartMainMenu();
        Assert.False(Active("Settings/Canvas"));
        Assert.Contains("GDPR consent already set.", Log);
        Click("MainMenu.ShowGDPRDialogue");
        Assert.True(Active("Settings/Canvas"));
        NoErrors();
    }

    [Fact]
    public void InterstitialShowsFirstThenWaitsForTheCap()
    {
        StartMainMenu();
        Click("BtnAgree");
        AdService ads = Find<AdService>("Settings");
        // A three-second cap keeps the test short; the cap blocks a second interstitial until
        // three seconds have passed.
        ads.AdCapSeconds = 3;

        ads.showInterstitial();
        Engine.Frame();
        Assert.Contains("Interstitial shown", Log);
        ads.showInterstitial();
        Assert.Contains("Ad Cap Limit. Please wait 3 seconds.", Log);
        Engine.Run(3f);
        ads.showInterstitial();
        Engine.Frame();
        // Splitting the log on the phrase gives one more part than there are matches, so two shows
        // give three parts.
        Assert.Equal(2, Log.Split("Interstitial shown").Length - 1);

        // With testMode on, showInterstitial only logs that no ad is possible.
        ads.testMode = true;
        ads.showInterstitial();
        Assert.Contains("Test Mode. No Ads possible.", Log);
        ads.DisableAdvertising();
        Engine.Frame();
        Assert.Null(Find<AdService>("Settings"));
        NoErrors();
    }

    [Fact]
    public void InterstitialWaitsForTheAdServerThenGivesUp()
    {
        StartMainMenu();
        // No consent was clicked here; the request must wait between two and three seconds before
        // giving up with a log line.
        Find<AdService>("Settings").showInterstitial();
        Engine.Run(2f);
        Assert.DoesNotContain("Cant reach ad server", Log);
        Engine.Run(1f);
        Assert.Contains("Cant reach ad server in desired time.", Log);
    }
}
