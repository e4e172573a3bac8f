/*
 * Covers the in-level menus: the touch pause menu, the VR pause menu opened by gaze or by the
 * Oculus back button, their settings panels and the death and demo-end menus. Touch starts a level
 * with VR off and steps one frame, so the touch interface exists before the first click. A
 * recurring rule is that pausing sets Time.timeScale to a tiny positive value and every way out
 * must set it back to exactly 1.
 */
using BayatGames.SaveGamePro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PauseTests : GameTest
{
    /// <summary>
    /// Shared prefix for the touch menu's panels under the player's interface.
    /// </summary>
    const string Menus = "Player/Interface/TouchMenu/Canvas/";

    static Settings Touch()
    {
        Settings settings = StartLevel(true, s => s.useVR = false);
        Engine.Frame();
        // The frame lets the level's objects start before the test clicks or looks them up.
        return settings;
    }

    static bool Active(string path)
    {
        return Find(path).activeSelf;
    }

    [Fact]
    public void PauseNearlyStopsTimeAndContinueRestoresIt()
    {
        Touch();
        Click("TouchMenu.LoadPauseMenu");
        // Pause slows time to 0.00001 instead of 0, and hides the touch controls while the menu is
        // up.
        Assert.Equal(0.00001f, Time.timeScale);
        Assert.True(Active(Menus + "PauseMenu"));
        Assert.False(Active("Player/Interface/TouchControls"));

        Click("TouchMenu.ContinueGame");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("Player/Interface/TouchMenu/Canvas"));
        Assert.True(Active("Player/Interface/TouchControls"));
        NoErrors();
    }

    [Fact]
    public void TheSettingsPanelSavesAndAppliesQualityBehindTheLoadingPanel()
    {
        Touch();
        Click("TouchMenu.LoadPauseMenu");
        // Opening settings replaces the pause panel instead of stacking on it.
        Click("TouchMenu.LoadSettingsMenu", "SettingsMenu");
        Assert.False(Active(Menus + "PauseMenu"));
        Assert.Equal("mid", Find<Text>(Menus + "SettingsMenu/Buttons/GraphicsPanel/GraphicsText").text);
        Click("TouchMenu.SettingsMenu_GraphicsLeft");
        Click("TouchMenu.SettingsMenu_DifficultyRight");
        Assert.Equal("low", Find<Text>(Menus + "SettingsMenu/Buttons/GraphicsPanel/GraphicsText").text);
        Assert.Equal("hard", Find<Text>(Menus + "SettingsMenu/Buttons/DifficultyPanel/DifficultyText").text);

        Click("TouchMenu.ExitSettingsMenu");
        // Leaving settings shows the loading panel for under a second, then returns to the pause
        // panel with the new quality applied and graphics 1 saved.
        Assert.True(Active(Menus + "LoadingMenu"));
        Engine.Run(1f);
        Assert.False(Active(Menus + "LoadingMenu"));
        Assert.True(Active(Menus + "PauseMenu"));
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(1, SaveGame.Load<SaveTypeSettings>("Settings")._Graphics);
    }

    [Fact]
    public void ExitClosesTheEyesAndGoesToTheMainMenuAndRestartBeginsLevelOneAnew()
    {
        Settings settings = Touch();
        Click("TouchMenu.LoadPauseMenu");
        Click("TouchMenu.ExitGame");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Restart();
        settings = Touch();
        // loadNextStage is forced true so the restart can be seen clearing it.
        settings.loadNextStage = true;
        Click("TouchMenu.LoadPauseMenu");
        Click("TouchMenu.RestartGame");
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        Assert.False(settings.loadNextStage);
        NoErrors();
    }

    [Fact]
    public void RetryContinuesFromTheSlotsSaveOrStartsLevelOne()
    {
        Settings settings = Touch();
        // Four damage is enough to kill the player here, and the death menu appears within 2.1 s.
        Find<Player>("Player").GetHit(4);
        Engine.Run(2.1f);
        Assert.True(Active(Menus + "DeathMenu"));
        // With no slot save, retry starts over at full HP 4 and clears loadNextStage.
        Click("TouchMenu.RetryGame");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(settings.loadNextStage);
        Assert.Equal(4, Find<Player>("Player").HP);

        // Once slot 1 holds HP 2, retry loads that save instead, which the log confirms.
        SaveGame.Save("Savegame_1/SaveGame", new SaveTypeGame { _Scene = "Level_1" });
        SaveGame.Save("Savegame_1/Player", new SaveTypePlayer { HP = 2 });
        Click("TouchMenu.LoadDeathMenu");
        Click("TouchMenu.RetryGame");
        Engine.Frame();
        Assert.Equal(2, Find<Player>("Player").HP);
        Assert.Contains("Loaded!", Log);
    }

    [Fact]
    public void DeathAndDemoEndAskForAnInterstitialAndBuyingUnlocksTheContinue()
    {
        Touch();
        Click("TouchMenu.LoadDeathMenu");
        Assert.Contains("AllowAds", Log);
        Click("TouchMenu.LoadGameEndMenu");
        Assert.True(Active(Menus + "GameEndMenu"));
        Click("TouchMenu.LoadDemoEndMenu");
        // Death and demo end each log AllowAds, while the game end menu does not, so two matches
        // give three parts.
        Assert.Equal(2, Log.Split("AllowAds").Length - 1);

        // Buying from the demo-end menu swaps BuyUltimate for DemoContinue and saves the flag at
        // once.
        Find<TouchMenu>("Player/Interface/TouchMenu").BuyUltimate();
        Assert.False(Active(Menus + "DemoEndMenu/Buttons/BuyUltimate"));
        Assert.True(Active(Menus + "DemoEndMenu/Buttons/DemoContinue"));
        Assert.True(SaveGame.Load<SaveTypeSettings>("Settings")._UltimateEdition);
        Find<TouchMenu>("Player/Interface/TouchMenu").BuyFailed();
        Assert.Contains("Purchase Failed", Log);
        Click("TouchMenu.ShowGDPRDialogue");
        Assert.True(Active("Settings/Canvas"));

        Click("TouchMenu.DemoEndUltimateContinue");
        // Continuing past the demo goes on to Level_4.
        Assert.Equal("Level_4", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("TouchMenu.ContinueGame")]
    [InlineData("TouchMenu.ExitGame")]
    [InlineData("TouchMenu.RestartGame")]
    [InlineData("TouchMenu.RetryGame")]
    [InlineData("TouchMenu.DemoEndUltimateContinue")]
    [InlineData("VRPauseMenu.PauseMenu_Continue")]
    [InlineData("VRPauseMenu.PauseMenu_ExitGame")]
    public void EveryWayOutRestoresTime(string handler)
    {
        // The handler's VR prefix chooses both the mode and which pause button opens the menu.
        StartLevel(true, s => s.useVR = handler.StartsWith("VR"));
        Engine.Frame();
        Click(handler.StartsWith("VR") ? "VRPauseMenu.LoadPauseMenu" : "TouchMenu.LoadPauseMenu");
        // The bound covers both pause values, 0.00001 for touch and 0.000001 for VR.
        Assert.True(Time.timeScale < 0.001f);

        Click(handler);

        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheVRMenuFollowsThePlayerAndOpensByGazeNarrowingTheAim()
    {
        StartLevel(true, s => s.useVR = true);
        Engine.Frame();
        Transform menu = Find("VRMenu").transform;
        Find("Player").transform.position = new Vector3(0f, 1f, -2f);
        // The menu takes the player's position and yaw; looking steeply up, as at 85 degrees, must
        // leave its yaw unchanged.
        Look(10f, 90f);
        Engine.Frame();
        AssertNear(new Vector3(0f, 1f, -2f), menu.position);
        Assert.Equal(90f, menu.eulerAngles.y, 1);
        Look(85f, 0f);
        Engine.Frame();
        Assert.Equal(90f, menu.eulerAngles.y, 1);

        // Holding the gaze at 79 degrees for 1.5 s runs the menu's Action, pausing at 0.000001;
        // looking level again for 1.5 s closes it and restores time.
        Look(79f, 90f);
        Engine.Run(1.5f);
        Assert.Contains("VRPauseMenu:Action", Log);
        Assert.Equal(0.000001f, Time.timeScale);
        Assert.True(Active("VRMenu/VRPauseMenu"));
        Look(0f, 90f);
        Engine.Run(1.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("VRMenu/VRPauseMenu"));
        NoErrors();
    }

    [Fact]
    public void TheVRMenuStaysShutWhileInspectingOrWithTheEyesClosed()
    {
        StartLevel(true, s => s.useVR = true);
        Engine.Frame();
        VRPauseMenu menu = Find<VRPauseMenu>("VRMenu");
        // While _Watching is set on the camera's Interactions, Action must not open the menu.
        Find<Interactions>("Player/Body/UpperBody/Head/Camera")._Watching = true;
        menu.Action();
        Assert.False(Active("VRMenu/VRPauseMenu"));

        Find<Interactions>("Player/Body/UpperBody/Head/Camera")._Watching = false;
        // Closed eyes also keep it shut; it opens once the eyes are open again and 1.1 s has
        // passed.
        Find<Player>("Player").CloseEyes();
        menu.Action();
        Assert.False(Active("VRMenu/VRPauseMenu"));
        Find<Player>("Player").OpenEyes();
        Engine.Run(1.1f);
        menu.Action();
        Assert.True(Active("VRMenu/VRPauseMenu"));
    }

    [Fact]
    public void TheVRSettingsPanelSavesAndSetsQuality()
    {
        StartLevel(true, s => s.useVR = true);
        Engine.Frame();
        Click("VRPauseMenu.LoadPauseMenu");
        Click("VRPauseMenu.PauseMenu_Settings");
        // Graphics right from mid gives high (3), which is saved as 3 and sets quality level 2.
        Click("VRPauseMenu.SettingsMenu_GraphicsRight");
        Click("VRPauseMenu.SettingsMenu_DifficultyLeft");
        Assert.Equal("high", Find<TextMesh>("VRMenu/VRPauseMenu/SettingsMenu/GraphicsPanel/GraphicsText").text);
        Assert.Equal("easy", Find<TextMesh>("VRMenu/VRPauseMenu/SettingsMenu/DifficultyPanel/DifficultyText").text);
        Click("VRPauseMenu.SettingsMenu_Back");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(Active("VRMenu/VRPauseMenu/PauseMenu"));
        Assert.Equal(3, SaveGame.Load<SaveTypeSettings>("Settings")._Graphics);
    }

    [Fact]
    public void InOculusModeTheBackButtonPausesAndExitReturnsToTheOculusMenu()
    {
        // In OculusVR mode the gaze pause button is hidden and the headset back button opens the
        // menu instead.
        StartLevel(true, s => s.OculusVR = true);
        Engine.Frame();
        Assert.False(Active("VRMenu/PauseButton"));
        Program.Play("ovr Back");
        Assert.True(Active("VRMenu/VRPauseMenu"));

        Click("VRPauseMenu.PauseMenu_ExitGame");
        // Exit closes the screen fade first, reaches Oculus_MainMenu within 0.2 s, and VRMenu is
        // gone 0.1 s later.
        Assert.False(Find<OVRScreenFade>("Player/Body/UpperBody/Head/Camera").isOpen);
        Engine.Run(0.2f);
        Assert.Equal("Oculus_MainMenu", SceneManager.GetActiveScene().name);
        Engine.Run(0.1f);
        Assert.Null(Find("VRMenu"));
        NoErrors();
    }

    [Fact]
    public void QuitComesFromEscapeTheVRExitAndTheOculusMenuButNotEscapeInOculusMode()
    {
        StartMainMenu();
        // Escape quits from the flat-screen main menu, and the VR pause menu's exit quits as well.
        Program.Play("key Escape");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("Application.Quit", Log);

        Restart();
        StartLevel(true, s => s.useVR = true);
        Engine.Frame();
        Click("VRPauseMenu.PauseMenu_ExitGame");
        Assert.True(Engine.QuitRequested);

        Restart();
        // Started with --oculus, Escape must be ignored; only the Oculus menu's exit button quits.
        Program.Start("--oculus");
        Program.Play("key Escape");
        Assert.False(Engine.QuitRequested);
        Click("OculusMainMenu.MainMenu_ExitGame");
        Assert.True(Engine.QuitRequested);
    }
}
