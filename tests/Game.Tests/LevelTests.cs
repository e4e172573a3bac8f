/*
 * Drives whole level scenes through a simulated engine and checks how the start menu's settings
 * pick the input mode, movement script and XR device, how stages advance and are saved and loaded,
 * and how each movement scheme (keys, gamepad, touch stick, gaze pitch, Oculus touchpad) turns
 * input into ground speed. Each test starts a level through StartLevel, advances time with
 * Engine.Frame or Engine.Run, and asserts on scene objects, saved slots and the shared Log. The
 * static lookups below resolve their path on every access, so they stay valid after Restart loads
 * a fresh scene.
 */
using System;
using BayatGames.SaveGamePro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using Xunit;

public class LevelTests : GameTest
{
    static Transform Player
    {
        get { return Find("Player").transform; }
    }

    static Management Management
    {
        get { return Find<Management>("Management"); }
    }

    static Interactions Interactions
    {
        get { return Find<Interactions>("Player/Body/UpperBody/Head/Camera"); }
    }

    /// <summary>
    /// Builds a settings hook for StartLevel that sets the four mode switches together, so a test
    /// states the whole input mode in one call; oculus defaults to false.
    /// </summary>
    static Action<Settings> Mode(bool useVR, bool useController, bool useVRTouch, bool oculus = false)
    {
        return settings =>
        {
            settings.useVR = useVR;
            settings.useController = useController;
            settings.useVRTouch = useVRTouch;
            settings.OculusVR = oculus;
        };
    }

    // Walks for the given seconds and gives the distance covered on the ground.
    static float Walked(Action hold, float seconds)
    {
        Vector3 start = Player.position;
        hold();
        Engine.Run(seconds);
        Vector3 moved = Player.position - start;
        moved.y = 0f;
        return moved.magnitude;
    }

    /// <summary>
    /// Each row maps menu switches to an expected InputMode from 0 to 5, the movement behaviour
    /// that must be enabled and the XR device; an empty device name must mean XR is off. The first
    /// row starts without settings, which is developer mode and logs DevMode instead of Stage 1.
    /// </summary>
    [Theory]
    [InlineData(false, false, false, false, false, 0, typeof(ControllerMovement), "")]
    [InlineData(true, false, false, false, false, 1, typeof(TouchMovement), "")]
    [InlineData(true, true, false, false, false, 2, typeof(VRMovement), "cardboard")]
    [InlineData(true, true, false, true, false, 3, typeof(VRMovement), "cardboard")]
    [InlineData(true, true, true, false, false, 4, typeof(ControllerMovement), "cardboard")]
    [InlineData(true, false, false, false, true, 5, typeof(OculusMovement), "oculus")]
    public void LevelStartsInTheModeTheMenuSet(bool withSettings, bool useVR, bool useController, bool useVRTouch, bool oculus, int inputMode, Type movement, string device)
    {
        StartLevel(withSettings, Mode(useVR, useController, useVRTouch, oculus));
        Engine.Frame();

        Assert.Equal(inputMode, Interactions.InputMode);
        Assert.True(Array.Find(Player.GetComponents<Behaviour>(), b => b.GetType() == movement).enabled);
        Assert.Equal(device, XRSettings.loadedDeviceName);
        Assert.Equal(device != "", XRSettings.enabled);
        Assert.Equal(inputMode == 1, Find("Player/Interface/TouchControls").activeSelf);
        // VRMenu may sit at the scene root or under the player's interface, so both paths are
        // tried.
        Assert.Equal(inputMode >= 2, (Find("VRMenu") ?? Find("Player/Interface/VRMenu")).activeSelf);
        Assert.Equal(inputMode == 0, Find("Player/Body/UpperBody/Head").GetComponent<EditorMouseLook>() != null);
        Assert.Contains(withSettings ? "Stage 1" : "DevMode", Log);
        NoErrors();
    }

    [Fact]
    public void StagesMoveByNumberByOneAndThroughObjStage()
    {
        StartLevel();
        objStage next = SceneBuilder.Make("Lever", Find("Objects")).AddComponent<objStage>();
        Engine.Frame();

        Management.GoToNextStage();
        Assert.Equal(2, Management.Stage);
        Assert.Equal(1, Find<objDoor>("Objects/Door").doorStatus);
        // A positive nextStage jumps straight to that stage (2 to 5), while 0 advances by one (5
        // to 6).
        next.nextStage = 5;
        next.Action();
        Assert.Equal(5, Management.Stage);
        next.nextStage = 0;
        next.Action();
        Assert.Equal(6, Management.Stage);
        Assert.Contains("Stage 6", Log);
    }

    [Fact]
    public void SaveWritesThePlayerAndTheGameAndALaterStartContinuesFromIt()
    {
        Settings settings = StartLevel();
        settings._SavegameSlot = 2;
        Player.position = new Vector3(1f, 1f, 2f);
        Find<Player>("Player").HP = 2;
        Find<Gun>("Player/Body/UpperBody/RightArm/RightHand/Gun").SetAmmo(11);

        // Saved at a known afternoon hour: the local zone is moved so that it is 15 o'clock.
        int offset = (15 - DateTime.UtcNow.Hour + 36) % 24 - 12;
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
        // The cached zone must be dropped, or DateTime.Now keeps the old offset. The date is read
        // after the switch so it matches what the save writes.
        TimeZoneInfo.ClearCachedData();
        string date = DateTime.Now.ToString("d.M.yyyy");
        Management.GoToStage(2);
        // The zone is reset and the cache cleared again so later tests see the real local time.
        Environment.SetEnvironmentVariable("TZ", null);
        TimeZoneInfo.ClearCachedData();

        SaveTypePlayer player = SaveGame.Load<SaveTypePlayer>("Savegame_2/Player");
        SaveTypeGame game = SaveGame.Load<SaveTypeGame>("Savegame_2/SaveGame");
        Assert.Equal(new Vector3(1f, 1f, 2f), player._PlayerPosition);
        Assert.Equal(2, player.HP);
        Assert.Equal(11, player.Ammunition);
        Assert.Equal("Level_1", game._Scene);
        Assert.Equal(2, game._Stage);
        Assert.Equal(date, game._Date);
        Assert.StartsWith("15:", game._Time);
        Assert.Contains("Saved!", Log);

        // The second start uses the same slot with loadNextStage set; the player's HP and ammo
        // must come back from the file, and the flag must be cleared once it has been used.
        Restart();
        settings = StartLevel(true, s =>
        {
            s._SavegameSlot = 2;
            s.loadNextStage = true;
        });
        Engine.Frame();
        Assert.Equal(2, Find<Player>("Player").HP);
        Assert.Equal(11, Find<Gun>("Player/Body/UpperBody/RightArm/RightHand/Gun").GetAmmo());
        Assert.False(settings.loadNextStage);
        Assert.Contains("Loaded!", Log);
        NoErrors();
    }

    [Fact]
    public void NothingIsSavedInDeveloperModeOrOnAStageThatIsNotLoadable()
    {
        // Developer mode (no settings) is tried first, then a normal start with loadableStage
        // turned off; neither may create slot 1.
        StartLevel(false);
        Management.Save();
        Restart();
        StartLevel();
        Management.loadableStage = false;
        Management.Save();

        Assert.False(SaveGame.Exists("Savegame_1/SaveGame"));
        Assert.DoesNotContain("Saved!", Log);
    }

    [Fact]
    public void ASaveOfAnotherSceneIsNotLoaded()
    {
        StartLevel();
        // The save names another scene, so loading must refuse it and the player keeps the
        // starting HP of 4 rather than the saved 1.
        SaveGame.Save("Savegame_1/SaveGame", new SaveTypeGame { _Scene = "Level_2" });
        SaveGame.Save("Savegame_1/Player", new SaveTypePlayer { HP = 1 });
        Restart();
        StartLevel(true, s => s.loadNextStage = true);

        Assert.Equal(4, Find<Player>("Player").HP);
        Assert.Contains("Cant load Savegame, wrong scene. Savegame is Scene:Level_2", Log);
    }

    [Fact]
    public void KeysWalkRelativeToTheCameraRunOnTheSecondButtonWithFootsteps()
    {
        // Placed a little above the floor, the player lands and walks from there.
        StartLevel(false, null, () => Player.position = new Vector3(0f, 1.2f, 0f));
        // Turning the view by 180 degrees means W must move toward negative z, which shows
        // movement follows the camera and not the world axes.
        Look(0f, 180f);
        float walked = Walked(() => Engine.HoldKey(KeyCode.W, 1f), 1f);
        Assert.InRange(walked, 2.7f, 2.95f);
        Assert.True(Player.position.z < -2.7f);
        // The player starts at 1.2 and must settle at 1.0, so it has landed on the floor.
        Assert.Equal(1f, Player.position.y, 3);

        float ran = Walked(() =>
        {
            Engine.HoldKey(KeyCode.S, 1f);
            Engine.HoldKey(KeyCode.LeftShift, 1f);
        }, 1f);
        // Walking covers about 2.7 to 2.95 in a second and running about 3.4 to 3.65; the same two
        // ranges are reused by the touch and Oculus tests.
        Assert.InRange(ran, 3.4f, 3.65f);

        AudioSource steps = Find<AudioSource>("Player/Footsteps");
        Assert.InRange(steps.playedClips.Count, 3, 5);
        // No footstep clip may play twice in a row.
        for (int i = 1; i < steps.playedClips.Count; i++)
        {
            Assert.NotSame(steps.playedClips[i - 1], steps.playedClips[i]);
        }
        NoErrors();
    }

    [Fact]
    public void GamepadAxesMoveWithTheirInversion()
    {
        StartLevel(true, s =>
        {
            Mode(true, true, false)(s);
            s.yAxis = "Vertical";
            // With yAxisInv set, a Vertical axis of -1 must move the player forward along +z.
            s.yAxisInv = true;
            s.xAxis = "Horizontal";
        });
        Engine.Frame();
        float z = Player.position.z;
        Program.Play("axis Vertical -1 1");
        Assert.True(Player.position.z > z + 2.5f);
        Program.Play("axis Horizontal 1 1");
        Assert.True(Player.position.x > 1.3f);
    }

    [Fact]
    public void SpeedIsCappedAndDampedSidewaysAndBackwards()
    {
        StartLevel(false);
        RBCharacterController body = Player.GetComponent<RBCharacterController>();
        // Keyboard movement is turned off so that the direct Move calls below are the only thing
        // driving the body.
        Player.GetComponent<ControllerMovement>().enabled = false;
        CharacterController controller = Player.GetComponent<CharacterController>();

        body.Move(new Vector3(0f, 0.3f, 0f));
        Engine.Run(0.1f);
        Assert.Equal(1.5f, controller.velocity.magnitude, 2);
        // A diagonal input is capped at 2.9, the same walking speed a full forward push reaches,
        // and RunSpeed raises the cap to 3.6.
        body.Move(new Vector3(1f, 1f, 0f));
        Engine.Run(0.1f);
        Assert.Equal(2.9f, controller.velocity.magnitude, 2);
        body.RunSpeed();
        Engine.Run(0.1f);
        Assert.Equal(3.6f, controller.velocity.magnitude, 2);

        body.WalkSpeed();
        body._dampXMovement = true;
        body.Move(new Vector3(1f, 0f, 0f));
        Engine.Run(0.1f);
        // With X damping on, sideways movement reaches half of 2.9 (1.45) and backwards movement a
        // third (about 0.97).
        Assert.Equal(1.45f, controller.velocity.magnitude, 2);
        body.Move(new Vector3(0f, -1f, 0f));
        Engine.Run(0.1f);
        Assert.Equal(2.9f / 3f, controller.velocity.magnitude, 2);

        Player.position = new Vector3(0f, 1f, -3f);
        // FadeToSpeed moves from walking to running over one second, so halfway the speed lies
        // between walk and run, and after 1.1 seconds it is at the full 3.6.
        body.FadeToSpeed(false, 1f);
        body.Move(new Vector3(0f, 1f, 0f));
        Engine.Run(0.5f);
        Assert.InRange(controller.velocity.magnitude, 3.1f, 3.4f);
        Engine.Run(0.6f);
        Assert.Equal(3.6f, controller.velocity.magnitude, 1);
    }

    [Fact]
    public void ThePlayerRidesAPlatformAndPushesBodies()
    {
        StartLevel(false);
        Transform player = Player;
        GameObject platform = SceneBuilder.Make("Lift", null, new Vector3(0f, 1f, 0f));
        platform.tag = "PlayerPlatform";
        // A trigger tagged PlayerPlatform parents the player to it, so moving the platform carries
        // the player with it.
        platform.AddComponent<Collider>().isTrigger = true;
        Engine.Run(0.04f);
        Assert.Same(platform.transform, player.parent);
        Assert.Contains("OnPlatform", Log);
        platform.transform.position = new Vector3(0f, 1f, -2f);
        Assert.Equal(-2f, player.position.z, 3);

        GameObject crate = SceneBuilder.Make("Crate", null, new Vector3(0f, 0.5f, 0.5f));
        crate.AddComponent<Collider>();
        crate.AddComponent<Rigidbody>();
        // Walking forward for two seconds leaves the platform, which removes the parent, and
        // pushes the crate along +z, with the player staying behind it.
        Engine.HoldKey(KeyCode.W, 2f);
        Engine.Run(2f);
        Assert.Null(player.parent);
        Assert.Contains("LeavePlatform", Log);
        Assert.True(crate.transform.position.z > 0.52f);
        Assert.True(player.position.z < crate.transform.position.z - 0.7f);
        NoErrors();
    }

    [Fact]
    public void TouchStickMovesAndRunsAndTheControlsFollowWhatIsAimedAt()
    {
        StartLevel(true, Mode(false, false, false));
        Engine.Frame();
        string controls = "Player/Interface/TouchControls/";
        Assert.True(Find(controls + "LeftStick").activeSelf);
        Assert.False(Find(controls + "Fire1").activeSelf);

        Look(0f, 180f);
        float walked = Walked(() => Engine.SetAxis("Vertical", 1f, 1f), 1f);
        Assert.InRange(walked, 2.6f, 2.95f);
        Find<TouchMovement>("Player").StartRun();
        Assert.InRange(Walked(() => Engine.SetAxis("Vertical", 1f, 1f), 1f), 3.4f, 3.65f);
        Find<TouchMovement>("Player").StopRun();
        Engine.Run(0.1f);
        // The axis hold has already run out, so after StopRun the player must stand still.
        Assert.InRange(Walked(() => { }, 0.2f), 0f, 0.01f);

        Player.position = new Vector3(0f, 1f, 0f);
        Look(0f, -45f);
        Engine.Frame();
        // Fire1 is hidden until the view is turned toward something; after the action is clicked
        // the stick hides and Fire1 stays visible.
        Assert.True(Find(controls + "Fire1").activeSelf);
        Look(0f, -90f);
        Engine.Frame();
        Click("Interactions.Action");
        Engine.Run(0.1f);
        Assert.False(Find(controls + "LeftStick").activeSelf);
        Assert.True(Find(controls + "Fire1").activeSelf);
        NoErrors();
    }

    [Fact]
    public void GazeWalksRunsAndStopsByPitch()
    {
        StartLevel(true, Mode(true, false, false));
        Engine.Frame();
        VRMovement gaze = Find<VRMovement>("Player");

        // A pitch of 20 degrees walks and 50 runs, and each switch is logged; dropping back to 5
        // stops the walk.
        Look(20f, 180f);
        Assert.True(gaze.moveForward);
        Assert.True(Walked(() => { }, 1f) > 0.5f);
        Look(5f, 180f);
        Look(50f, 180f);
        Assert.True(gaze.moveForward);
        Assert.Contains("RunMode", Log);
        Assert.True(Walked(() => { }, 1f) > 1f);
        Look(20f, 180f);
        Assert.Contains("WalkMode", Log);
        Assert.True(Walked(() => { }, 0.5f) > 0.3f);
        Look(5f, 180f);
        Assert.False(gaze.moveForward);
        Assert.InRange(Walked(() => { }, 0.2f), 0f, 0.01f);

        // Action starts walking without a change of pitch, but with allowMovement off the player
        // must not move.
        gaze.Action();
        Assert.True(gaze.moveForward);
        gaze.allowMovement = false;
        Assert.InRange(Walked(() => { }, 0.2f), 0f, 0.01f);
        NoErrors();
    }

    [Fact]
    public void GazeOutsideFifteenToSeventyDegreesNeverStartsWalking()
    {
        StartLevel(true, Mode(true, false, false));
        VRMovement gaze = Find<VRMovement>("Player");
        // Only pitches inside the band start walking: 10, 80 and 345 (which is above the horizon)
        // do not, and 40 does. Going from 40 to 75 stops the walk again.
        Look(10f, 0f);
        Assert.False(gaze.moveForward);
        Look(80f, 0f);
        Assert.False(gaze.moveForward);
        Look(345f, 0f);
        Assert.False(gaze.moveForward);
        Look(40f, 0f);
        Assert.True(gaze.moveForward);
        Look(75f, 0f);
        Assert.False(gaze.moveForward);
    }

    [Fact]
    public void OculusTouchpadWalksTogglesRunAndSnapTurns()
    {
        StartLevel(true, Mode(true, false, false, true));
        Engine.Frame();
        Look(0f, 180f);
        Assert.InRange(Walked(() => Program.Play("touchpad 0 1 1"), 0f), 2.7f, 2.95f);

        // Clicking the centre of the touchpad toggles running, so the first click runs and the
        // second walks again.
        Program.Play("ovr PrimaryTouchpad 0 0");
        Assert.InRange(Walked(() => Program.Play("touchpad 0 1 1"), 0f), 3.4f, 3.65f);
        Program.Play("ovr PrimaryTouchpad 0 0");
        Assert.InRange(Walked(() => Program.Play("touchpad 0 1 1"), 0f), 2.7f, 2.95f);

        Transform head = Find("Player/Body/UpperBody/Head").transform;
        OVRScreenFade fade = Find<OVRScreenFade>("Player/Body/UpperBody/Head/Camera");
        // A press on the right edge turns the head by 45 degrees (180 to 225) while the screen
        // fade closes; a press on the left edge turns it back, and the fade is open again
        // afterwards.
        Program.Play("ovr PrimaryTouchpad 1 0");
        Assert.False(fade.isOpen);
        Engine.Run(0.1f);
        Assert.Equal(225f, head.localEulerAngles.y, 1);
        Engine.Run(0.2f);
        Program.Play("ovr PrimaryTouchpad -1 0");
        Engine.Run(0.4f);
        Assert.Equal(180f, head.localEulerAngles.y, 1);
        Assert.True(fade.isOpen);
        NoErrors();
    }

    [Fact]
    public void TouchpadHasADeadZoneAndSnapsNearTheEdge()
    {
        StartLevel(true, Mode(true, false, false, true));
        Engine.Frame();
        CharacterController controller = Player.GetComponent<CharacterController>();

        // Small cross values are ignored: (0.05, 0.3) gives the full walking speed of 1.5, (0.3,
        // 0.05) gives 0.75, and (0.6, 0) gives 1.45.
        Program.Play("touchpad 0.05 0.3 0.2");
        Assert.Equal(1.5f, controller.velocity.magnitude, 2);
        Program.Play("touchpad 0.3 0.05 0.2");
        Assert.Equal(0.75f, controller.velocity.magnitude, 2);
        Program.Play("touchpad 0.6 0 0.2");
        Assert.Equal(1.45f, controller.velocity.magnitude, 2);
    }

    [Fact]
    public void RemoteHintShowsUntilARemoteIsConnected()
    {
        // The Oculus main menu is loaded directly, with settings created first, and no level is
        // started.
        SceneBuilder.Register();
        SceneBuilder.CreateSettings(true);
        SceneManager.LoadScene("Oculus_MainMenu");
        Engine.Run(0.1f);
        Assert.True(Find("OculusMainMenu/RemoteHint").activeSelf);

        Program.Play("remote LTrackedRemote");
        Assert.False(Find("OculusMainMenu/RemoteHint").activeSelf);
    }
}
