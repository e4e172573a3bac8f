/*
 * Tests what the camera's centre ray can reach and what each kind of interactable does when used
 * or collided with. The player starts at the origin of the start room. Aim sets pitch and yaw and
 * advances one frame so the ray, reticle and underline catch up before asserts. Fire presses F.
 * TakeKey looks at yaw -45 to take the Key and waits for it to reach the ItemTray, which later
 * lock, socket and tray tests rely on. Locked builds a small interactable that needs an item, a
 * stage, or both.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InteractionTests : GameTest
{
    /// <summary>
    /// The reticle, the underline text, the item tray and the Interactions component all sit under
    /// this camera path.
    /// </summary>
    const string Camera = "Player/Body/UpperBody/Head/Camera";

    static Transform Player
    {
        get { return Find("Player").transform; }
    }

    static GameObject Objects
    {
        get { return Find("Objects"); }
    }

    /// <summary>
    /// Reads the reticle state fresh on every access, so it reflects the frame from the last Aim.
    /// </summary>
    static ReticleSprite.ReticleState Reticle
    {
        get { return Find<ReticleSprite>(Camera + "/Reticle/ReticleSprite")._Status; }
    }

    static Transform Tray
    {
        get { return Find(Camera + "/ItemTray").transform; }
    }

    static void Aim(float pitch, float yaw)
    {
        Look(pitch, yaw);
        Engine.Frame();
    }

    static void Fire()
    {
        Program.Play("key F");
    }

    /// <summary>
    /// From the origin, yaw -45 faces the Key; 1.5 s lets the taken key settle in the ItemTray.
    /// </summary>
    static void TakeKey()
    {
        Aim(0f, -45f);
        Fire();
        Engine.Run(1.5f);
    }

    /// <summary>
    /// The interactable is a 0.3 unit cube. An empty itemName leaves only the stage requirement, as
    /// the Gate and the Switch use it.
    /// </summary>
    static Interactable Locked(string name, Vector3 position, string itemName, int stage)
    {
        GameObject go = SceneBuilder.Interactable(Objects, name, position, new Vector3(0.3f, 0.3f, 0.3f));
        Interactable interactable = go.GetComponent<Interactable>();
        interactable.itemName = itemName;
        interactable.stageNumber = stage;
        return interactable;
    }

    [Fact]
    public void TheCentreRayTurnsTheReticleAndNamesWhatIsAimedAt()
    {
        StartLevel(false);
        Transform reticle = Find(Camera + "/Reticle").transform;
        Text underline = Find<Text>(Camera + "/Underline");

        // The Key is in reach: the reticle is Positive, the underline names it and the left hand
        // model shows. The reticle sits on the hit 1.5 to 1.7 units out, scaled 0.01 per unit, so
        // 1.6 gives 0.016.
        Aim(0f, -45f);
        Assert.Equal(ReticleSprite.ReticleState.Positive, Reticle);
        Assert.True(underline.enabled);
        Assert.Equal("Key", underline.text);
        Assert.True(Find<SkinnedMeshRenderer>("Player/Body/UpperBody/LeftArm/LeftHand/LeftHandModel").enabled);
        Assert.InRange(reticle.localPosition.z, 1.5f, 1.7f);
        Assert.Equal(0.01f * reticle.localPosition.z, reticle.localScale.x, 4);

        // Yaw 170 hits nothing, so the reticle idles back at 2 units and the underline hides.
        Aim(0f, 90f + 80f);
        Assert.Equal(ReticleSprite.ReticleState.Idle, Reticle);
        Assert.False(underline.enabled);
        Assert.Equal(2f, reticle.localPosition.z, 3);

        // From (3,1,2), facing +x, the CellarDoor is aimed at without its key: the reticle turns
        // Negative but the underline still names it.
        Player.position = new Vector3(3f, 1f, 2f);
        Aim(0f, 90f);
        Assert.Equal(ReticleSprite.ReticleState.Negative, Reticle);
        Assert.Equal("CellarDoor", underline.text);
        NoErrors();
    }

    [Fact]
    public void EnemiesAreRecognisedFartherAwayAndAimedAtWhenArmed()
    {
        StartLevel(false);
        Find<Management>("Management").GoToStage(2);
        Engine.Run(1f);
        // Once stage 2 opens the door, the enemy straight ahead is recognised from the origin.
        Aim(0f, 0f);
        Assert.Equal("Enemy", Find<Interactions>(Camera).lastRecognized.name);
        Assert.Equal(ReticleSprite.ReticleState.Positive, Reticle);

        // When armed, the same enemy turns the reticle Negative and activates the gun. Looking
        // away and back forces a fresh recognition.
        Find<RightHand>("Player/Body/UpperBody/RightArm/RightHand").Armed();
        Aim(0f, 30f);
        Aim(0f, 0f);
        Assert.Equal(ReticleSprite.ReticleState.Negative, Reticle);
        Assert.True(Find<Gun>("Player/Body/UpperBody/RightArm/RightHand/Gun")._Active);
        // From z -4 the enemy is out of range, so nothing is recognised.
        Player.position = new Vector3(0f, 1f, -4f);
        Aim(0f, 30f);
        Aim(0f, 0f);
        Assert.Null(Find<Interactions>(Camera).lastRecognized);
    }

    [Fact]
    public void TheHintShowsInItsTriggerAndHighlightsOnFocus()
    {
        StartLevel(false);
        Engine.Frame();
        GameObject icon = Find("Objects/Book/InteractionHint/Icon");
        Assert.True(icon.activeSelf);

        // Focusing the Book at yaw -90 turns its hint icon white and scales it to 1.1; looking
        // away restores scale 1.
        Aim(0f, -90f);
        Assert.Equal(Color.white, icon.GetComponent<SpriteRenderer>().material.color);
        Assert.Equal(1.1f, icon.transform.localScale.x, 3);
        Aim(0f, 180f);
        Assert.Equal(1f, icon.transform.localScale.x, 3);

        // At (4,1,-6) the player is outside the hint's trigger, so the icon hides within 0.1 s.
        Player.position = new Vector3(4f, 1f, -6f);
        Engine.Run(0.1f);
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void GazeClicksAfterTheWaitAndFasterOnEnemies()
    {
        StartLevel(true, s => s.useVR = true);
        Engine.Frame();
        Aim(0f, -45f);
        // With useVR, 1.2 s of gaze is not yet a click, but by 1.4 s the gaze clicks. It logs
        // AutoClick and moves the Key under the tray.
        Engine.Run(1.2f);
        Assert.NotNull(Find("Objects/Key"));
        Engine.Run(0.2f);
        Assert.Contains("AutoClick!", Log);
        Assert.Same(Tray, Find(Camera + "/ItemTray/Key").transform.parent);

        Find<Management>("Management").GoToStage(2);
        RightHand hand = Find<RightHand>("Player/Body/UpperBody/RightArm/RightHand");
        hand.Armed();
        hand.AddAmmo(8);
        Engine.Run(1f);
        // On an armed enemy a 0.4 s gaze already fires, taking its HP from 3 to 2, faster than the
        // item wait.
        Aim(0f, 0f);
        Engine.Run(0.4f);
        Assert.Equal(2, Find<Enemy>("Objects/Enemy").HP);
        NoErrors();
    }

    [Fact]
    public void PauseNarrowsTheMaskToToolsAndExitRestoresIt()
    {
        StartLevel(false);
        Interactions interactions = Find<Interactions>(Camera);
        GameObject tool = SceneBuilder.Interactable(Objects, "Lever", new Vector3(0f, 1.6f, -1.2f), new Vector3(0.2f, 0.2f, 0.2f));
        tool.layer = LayerMask.NameToLayer("Tool");

        // ModForPauseEnter limits the ray to the Tool layer, so the Key is ignored and the Lever
        // is found. ModForPauseExit brings the Key back.
        interactions.ModForPauseEnter();
        Aim(0f, -45f);
        Assert.Null(interactions.lastRecognized);
        Aim(0f, 180f);
        Assert.Same(tool, interactions.lastRecognized);

        interactions.ModForPauseExit();
        Aim(0f, -45f);
        Assert.Equal("Key", interactions.lastRecognized.name);
    }

    /// <summary>
    /// Each row is a control mode and the fire input that mode uses. F is used with no settings,
    /// with plain VR and with VR plus controller. "Mouse0 0.12" is used for VR touch. The index
    /// trigger is used when the row selects oculus, which also sets OculusVR.
    /// </summary>
    [Theory]
    [InlineData(false, false, false, false, "key F")]
    [InlineData(true, false, false, false, "key F")]
    [InlineData(true, true, false, true, "key Mouse0 0.12")]
    [InlineData(true, true, true, false, "key F")]
    [InlineData(true, true, false, false, "oculus")]
    public void EachModesFireInputReachesAction(bool withSettings, bool useVR, bool useController, bool useVRTouch, string input)
    {
        StartLevel(withSettings, s =>
        {
            s.useVR = useVR;
            s.useController = useController;
            s.useVRTouch = useVRTouch;
            s.OculusVR = input == "oculus";
            s.btnFire1 = KeyCode.F;
        });
        Engine.Frame();
        // Yaw 45 faces the Drawer, so each mode's fire must open it.
        Aim(0f, 45f);

        Program.Play(input == "oculus" ? "ovr PrimaryIndexTrigger" : input);

        // Split returns one more piece than there are matches, so a length of 2 means exactly one
        // Interact was logged.
        Assert.Equal(2, Log.Split("Interactions:Interact").Length);
        Assert.True(Find<objDrawer>("Objects/Drawer")._State);
    }

    [Fact]
    public void ArmsFollowTheCamera()
    {
        StartLevel(false);
        // After 1.5 s both arms follow the camera's yaw of 60, and the left arm also its pitch of
        // 10.
        Aim(10f, 60f);
        Engine.Run(1.5f);

        Transform leftArm = Find("Player/Body/UpperBody/LeftArm").transform;
        Assert.Equal(60f, leftArm.eulerAngles.y, 0);
        Assert.Equal(10f, leftArm.eulerAngles.x, 0);
        Transform rightArm = Find("Player/Body/UpperBody/RightArm").transform;
        Assert.Equal(60f, rightArm.eulerAngles.y, 0);

        // The locked right arm follows an upward look too, which the engine reports as 340.
        Aim(-20f, 60f);
        Engine.Run(1.5f);
        Assert.Equal(340f, rightArm.eulerAngles.x, 0);
    }

    [Fact]
    public void TheKeyUnlocksItsDoorAndIsUsedUp()
    {
        StartLevel(false);
        objDoor door = Find<objDoor>("Objects/CellarDoor");
        // Without the key, using the CellarDoor leaves it shut and locked.
        Player.position = new Vector3(2.5f, 1f, 2f);
        Aim(0f, 90f);
        Fire();
        Engine.Run(0.5f);
        Assert.Equal(0, door.doorStatus);
        Assert.True(Find<Interactable>("Objects/CellarDoor").locked);

        Player.position = new Vector3(0f, 1f, 0f);
        TakeKey();
        Player.position = new Vector3(2.5f, 1f, 2f);
        Aim(0f, 90f);
        // Holding the Key, the underline reads Unlock plus the name. Using it unlocks and opens
        // the door at once, and the key leaves the tray within 0.6 s.
        Assert.Equal("Unlock CellarDoor", Find<Text>(Camera + "/Underline").text);
        Fire();
        Assert.False(Find<Interactable>("Objects/CellarDoor").locked);
        Assert.NotEqual(0, door.doorStatus);
        Engine.Run(0.6f);
        Assert.Null(Find(Camera + "/ItemTray/Key"));
        NoErrors();
    }

    [Fact]
    public void StageLocksOpenOnlyAtTheirStageAndTheItemIsUsedUpOnlyWhenTheLockOpens()
    {
        StartLevel(false);
        // Gate needs only stage 3. Safe sits at y 5, out of the aim, and needs both the Key and
        // stage 4; _UseUpItem makes it consume the key.
        Interactable stageLock = Locked("Gate", new Vector3(0f, 1.6f, -1.2f), "", 3);
        Interactable both = Locked("Safe", new Vector3(0f, 5f, 0f), "Key", 4);
        both._UseUpItem = true;
        Engine.Frame();
        int opened = 0;
        stageLock.actionEvent.AddListener(() => opened++);

        // Before stage 3, Action leaves the Gate locked and its actionEvent unfired. At stage 3 it
        // unlocks and fires once.
        stageLock.Action();
        Assert.True(stageLock.locked);
        Find<Management>("Management").GoToStage(3);
        stageLock.Action();
        Assert.False(stageLock.locked);
        Assert.Equal(1, opened);

        TakeKey();
        // With the Key but only at stage 1, the Safe stays locked and the key stays in the tray.
        // At stage 4 it opens and only then takes the key.
        both.Action();
        Engine.Run(0.6f);
        Assert.True(both.locked);
        Assert.Equal(1, Tray.childCount);
        Find<Management>("Management").GoToStage(4);
        both.Action();
        Engine.Run(0.6f);
        Assert.False(both.locked);
        Assert.Equal(0, Tray.childCount);
    }

    [Fact]
    public void APermanentUnlockKeepsWorkingWhileAOneUseUnlockActsOnce()
    {
        StartLevel(false);
        Interactable permanent = Locked("Switch", new Vector3(0f, 5f, 0f), "", 1);
        Interactable once = Locked("Fuse", new Vector3(0f, 6f, 0f), "", 1);
        // With _PermanentUnlock false the Fuse acts on the first call only, while the Switch acts
        // on all three.
        once._PermanentUnlock = false;
        Engine.Frame();
        int permanentUses = 0, onceUses = 0;
        permanent.actionEvent.AddListener(() => permanentUses++);
        once.actionEvent.AddListener(() => onceUses++);

        for (int i = 0; i < 3; i++)
        {
            permanent.Action();
            once.Action();
        }

        Assert.Equal(3, permanentUses);
        Assert.Equal(1, onceUses);
        // Afterwards dependOnStage is false for the permanent unlock and still true for the
        // one-use one.
        Assert.False(permanent.dependOnStage);
        Assert.True(once.dependOnStage);
    }

    [Fact]
    public void UnlockPlaysItsSoundRemovesLinkedObjectsAndRunsLinkedComponents()
    {
        StartLevel(false);
        GameObject go = SceneBuilder.Interactable(Objects, "Crypt", new Vector3(0f, 5f, 0f), new Vector3(0.3f, 0.3f, 0.3f));
        // Built inactive so that every linked component is configured before activation.
        go.SetActive(false);
        go.GetComponent<Interactable>().stageNumber = 1;
        go.GetComponent<Interactable>()._DestroyAfter = true;
        AudioSource source = go.AddComponent<AudioSource>();
        Interactable_Audio audio = go.AddComponent<Interactable_Audio>();
        audio._UnlockClip = SceneBuilder.Clip("Unlock", 0.3f);
        audio._ActionClip = SceneBuilder.Clip("Creak", 0.3f);
        GameObject chain = SceneBuilder.Make("Chain", Objects);
        go.AddComponent<Interactable_UnlockRemove>()._GameObject = chain;
        GameObject lid = SceneBuilder.Make("Lid", Objects);
        Interactable_Animation animation = go.AddComponent<Interactable_Animation>();
        animation._AnimationObject = lid;
        animation._AnimationAction = new AnimationClip { name = "LidOpen" };
        go.AddComponent<Event_Door>()._Door = Find<objDoor>("Objects/Door");
        go.SetActive(true);
        Engine.Frame();

        go.GetComponent<Interactable>().Action();
        Engine.Frame();

        // On the shared AudioSource the unlock clip plays before the action clip. The Chain is
        // removed, LidOpen plays and Objects/Door opens.
        Assert.Equal(new[] { audio._UnlockClip, audio._ActionClip }, source.playedClips);
        Assert.Null(Find("Objects/Chain"));
        Assert.True(lid.GetComponent<Animation>().IsPlaying("LidOpen"));
        Assert.Equal(1, Find<objDoor>("Objects/Door").doorStatus);
        // _DestroyAfter turns the collider off at once; the object itself is destroyed later, by
        // 0.4 s.
        Assert.False(go.GetComponent<Collider>().enabled);
        Assert.NotNull(Find("Objects/Crypt"));
        Engine.Run(0.4f);
        Assert.Null(Find("Objects/Crypt"));
        NoErrors();
    }

    [Fact]
    public void ACollisionInteractableActsWhenThePlayerWalksInNotOnFire()
    {
        StartLevel(false);
        Interactable plate = SceneBuilder.Interactable(Objects, "Plate", new Vector3(0f, 1.6f, 2f), new Vector3(0.3f, 0.3f, 0.3f)).GetComponent<Interactable>();
        // With interactOnCollision, aiming shows Positive but Fire does nothing. Walking in at z
        // 1.6 acts, and leaving and re-entering acts again.
        plate.interactOnCollision = true;
        int uses = 0;
        plate.actionEvent.AddListener(() => uses++);
        Engine.Frame();
        Player.position = new Vector3(0f, 1f, 1.2f);
        Aim(0f, 0f);
        Assert.Equal(ReticleSprite.ReticleState.Positive, Reticle);
        Fire();
        Assert.Equal(0, uses);

        Player.position = new Vector3(0f, 1f, 1.6f);
        Engine.Run(0.1f);
        Assert.Equal(1, uses);
        Player.position = new Vector3(0f, 1f, 0f);
        Engine.Run(0.1f);
        Player.position = new Vector3(0f, 1f, 1.6f);
        Engine.Run(0.1f);
        Assert.Equal(2, uses);
    }

    // The leaf swings to the side away from the player, for every facing and side.
    [Theory]
    [InlineData(0f, 1f)]
    [InlineData(0f, -1f)]
    [InlineData(90f, 1f)]
    [InlineData(90f, -1f)]
    [InlineData(180f, 1f)]
    [InlineData(180f, -1f)]
    [InlineData(270f, 1f)]
    [InlineData(270f, -1f)]
    public void DoorsOpenAwayFromThePlayer(float yaw, float side)
    {
        StartLevel(false);
        objDoor door = SceneBuilder.Door(Objects, "Gate", new Vector3(10f, 1f, 10f), yaw, "");
        Engine.Frame();
        // The player stands 2 units in front of or behind the door along its forward axis. The
        // open leaf's right axis must then point away from the player, with a dot product below
        // -0.9.
        Player.position = door.transform.position + door.transform.forward * 2f * side;

        door.Action();
        Engine.Run(1.5f);

        Vector3 leaf = door.transform.right;
        Assert.True(Vector3.Dot(leaf, Player.position - door.transform.position) < -0.9f);
        // A second Action closes it: doorStatus is 0 and the yaw is back to where it started.
        door.Action();
        Engine.Run(1.5f);
        Assert.Equal(0, door.doorStatus);
        Assert.Equal(yaw, door.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void DoorsOpenAndCloseByUseAndACollisionDoorClosesBehindThePlayer()
    {
        StartLevel(false);
        objDoor door = Find<objDoor>("Objects/Door");
        Player.position = new Vector3(0f, 1f, 2.5f);
        Aim(0f, 0f);
        Fire();
        // Used from z 2.5, the hall door reads doorStatus 2 and after 1 s stands at 270 degrees.
        // Aiming at the open leaf from z 3.2 and firing closes it.
        Assert.Equal(2, door.doorStatus);
        Engine.Run(1f);
        Assert.Equal(270f, door.transform.localEulerAngles.y, 1);
        Player.position = new Vector3(0f, 1f, 3.2f);
        Aim(23.3f, -21f);
        Fire();
        Assert.Equal(0, door.doorStatus);

        // The collision door at (-10.5,1,4) opens (status 2) when the player enters at z 3.6. It
        // stays open at z 5 and closes once the player is past at z 6.
        objDoor auto = SceneBuilder.Door(Objects, "Swing", new Vector3(-10.5f, 1f, 4f), 0f, "");
        auto.GetComponent<Interactable>().interactOnCollision = true;
        Engine.Frame();
        Player.position = new Vector3(-10f, 1f, 3.6f);
        Engine.Run(0.2f);
        Assert.Equal(2, auto.doorStatus);
        Player.position = new Vector3(-10f, 1f, 5f);
        Engine.Run(0.3f);
        Assert.Equal(2, auto.doorStatus);
        Player.position = new Vector3(-10f, 1f, 6f);
        Engine.Run(0.3f);
        Assert.Equal(0, auto.doorStatus);
        NoErrors();
    }

    [Fact]
    public void OneWayZUpLockedAndManualDoors()
    {
        StartLevel(false);
        objDoor oneWay = SceneBuilder.Door(Objects, "OneWay", new Vector3(10f, 1f, 0f), 0f, "");
        // _OnlyOneWay always opens to 90 degrees. Z_Axis_Up turns the hatch about z, to 270.
        oneWay._OnlyOneWay = true;
        objDoor hatch = SceneBuilder.Door(Objects, "Hatch", new Vector3(20f, 1f, 0f), 0f, "");
        hatch.rotationOrientation = objDoor.rotOrient.Z_Axis_Up;
        Engine.Frame();

        oneWay.Action();
        Engine.Run(1f);
        Assert.Equal(90f, oneWay.transform.localEulerAngles.y, 1);
        hatch.Action();
        Engine.Run(1f);
        Assert.Equal(270f, hatch.transform.localEulerAngles.z, 1);

        objDoor door = Find<objDoor>("Objects/Door");
        // While locked, the Interactable's Action leaves the door shut; after UnlockDoor it opens
        // to 2. Action2 closes it, and OpenDoorManual opens it to status 1 at 90 degrees.
        door.LockDoor();
        door.GetComponent<Interactable>().Action();
        Assert.Equal(0, door.doorStatus);
        door.UnlockDoor();
        door.GetComponent<Interactable>().Action();
        Assert.Equal(2, door.doorStatus);
        door.Action2();
        Assert.Equal(0, door.doorStatus);
        door.OpenDoorManual();
        Engine.Run(1f);
        Assert.Equal(1, door.doorStatus);
        Assert.Equal(90f, door.transform.localEulerAngles.y, 1);
    }

    [Fact]
    public void DrawersSlideOutAndBackIgnoringUseWhileMoving()
    {
        StartLevel(false);
        objDrawer drawer = Find<objDrawer>("Objects/Drawer");
        Transform model = Find("Objects/Drawer/DrawerModel").transform;
        Aim(0f, 45f);

        Fire();
        Engine.Frame();
        // This Fire comes one frame after the first, while the drawer is still moving, so it is
        // ignored and _State stays true.
        Fire();
        Assert.True(drawer._State);
        Engine.Run(1.5f);
        // Fully open, the model sits at local z -0.6. Yaw 63.4 aims at the moved-out drawer so it
        // can be closed.
        Assert.Equal(-0.6f, model.localPosition.z, 1);
        Aim(0f, 63.4f);
        Fire();
        Engine.Run(1.5f);
        Assert.False(drawer._State);
        Assert.Equal(0f, model.localPosition.z, 1);
    }

    [Fact]
    public void ADrawerStopsWhenItBumpsThePlayer()
    {
        StartLevel(false);
        objDrawer drawer = Find<objDrawer>("Objects/Drawer");
        Transform model = Find("Objects/Drawer/DrawerModel").transform;
        // Standing at (1.2,1,0.3), in the drawer's path, stops the model at world z 0.84 to 0.9
        // instead of fully out. Closing still returns it to 0.
        Player.position = new Vector3(1.2f, 1f, 0.3f);
        Engine.Frame();

        drawer.Action();
        Engine.Run(1.5f);

        Assert.InRange(model.position.z, 0.84f, 0.9f);
        drawer.Action();
        Engine.Run(1.5f);
        Assert.Equal(0f, model.localPosition.z, 1);
    }

    [Fact]
    public void ItemsGoToTheEmptyTrayOnTheLayerOfTheMode()
    {
        StartLevel(true, s => s.useVR = false);
        Engine.Frame();
        Find<Interactable>("Objects/Key").Action();
        Engine.Run(1.5f);
        GameObject key = Find(Camera + "/ItemTray/Key");
        // Outside VR the taken key ends on layer 5 at the tray's origin; in VR the same key is
        // placed on layer 2.
        Assert.Equal(5, key.layer);
        AssertNear(Vector3.zero, key.transform.localPosition);

        GameObject spare = SceneBuilder.Interactable(Objects, "Spare", new Vector3(0f, 1.6f, -1.2f), new Vector3(0.2f, 0.1f, 0.2f));
        spare.GetComponent<Interactable>().actionEvent.AddListener(spare.AddComponent<objItem>().Action);
        spare.AddComponent<Renderer>();
        Engine.Frame();
        // With the Key already in the tray, a second item is refused: the log says the ItemTray is
        // busy and Spare stays under Objects.
        spare.GetComponent<Interactable>().Action();
        Assert.Contains("ItemTray is busy", Log);
        Assert.Same(Objects.transform, spare.transform.parent);

        Restart();
        StartLevel(true, s => s.useVR = true);
        Engine.Frame();
        Find<Interactable>("Objects/Key").Action();
        Assert.Equal(2, Find(Camera + "/ItemTray/Key").layer);
    }

    [Fact]
    public void ASocketTakesTheItemIntoPlace()
    {
        StartLevel(false);
        GameObject socket = SceneBuilder.Interactable(Objects, "Altar", new Vector3(0f, 5f, 0f), new Vector3(0.3f, 0.3f, 0.3f));
        socket.GetComponent<Interactable>().itemName = "Key";
        socket.AddComponent<objItemPlacement>().placePosition = new Vector3(0f, 0.2f, 0f);
        Engine.Frame();
        TakeKey();

        // The socket wants the Key and places it at local (0,0.2,0). After 4 s the key is its
        // child on layer 0 without objItem, and the socket's Interactable is gone.
        socket.GetComponent<Interactable>().Action();
        Engine.Run(4f);

        Transform key = Find("Objects/Altar/Key").transform;
        AssertNear(new Vector3(0f, 0.2f, 0f), key.localPosition);
        Assert.Equal(0, key.gameObject.layer);
        Assert.Null(key.GetComponent<objItem>());
        Assert.Null(socket.GetComponent<Interactable>());
    }

    [Fact]
    public void WeaponsArmTheHandAndLeaveTheTrayRemoveablesDropAndEnablersEnableTheirObject()
    {
        StartLevel(false);
        Aim(0f, 90f);
        // Yaw 90 faces the Pistol. It moves to layer 5 at once, is gone by 0.6 s and arms the
        // right hand. It never fills the tray, so the Key can still be taken.
        Fire();
        Assert.Equal(5, Find("Player/Pistol").layer);
        Engine.Run(0.6f);
        Assert.Null(Find("Player/Pistol"));
        Assert.True(Find<RightHand>("Player/Body/UpperBody/RightArm/RightHand").armed);
        TakeKey();
        Assert.NotNull(Find(Camera + "/ItemTray/Key"));

        GameObject plank = SceneBuilder.Make("Plank", Objects, new Vector3(0f, 3f, 0f));
        plank.AddComponent<Rigidbody>().isKinematic = true;
        SceneBuilder.Box(plank, new Vector3(1f, 0.1f, 0.2f));
        objRemoveable removeable = plank.AddComponent<objRemoveable>();
        GameObject lamp = SceneBuilder.Make("Lamp", Find("Player"), Vector3.zero, false);
        GameObject switcher = SceneBuilder.Make("LampSwitch", Objects, new Vector3(0f, 6f, 0f));
        switcher.AddComponent<Renderer>();
        SceneBuilder.Box(switcher, Vector3.one);
        switcher.AddComponent<AudioSource>();
        objEnabler enabler = switcher.AddComponent<objEnabler>();
        enabler.gameobjectName = "Lamp";
        enabler.pickupSound = SceneBuilder.Clip("Click", 0.2f);
        Engine.Frame();

        // The kinematic plank drops below y 2.5 within 0.5 s and is deactivated by 1.6 s. The
        // enabler activates the inactive Lamp it names and removes its own switch.
        removeable.Action();
        enabler.Action();
        Engine.Run(0.5f);
        Assert.True(plank.transform.position.y < 2.5f);
        Assert.True(lamp.activeSelf);
        Assert.Null(Find("Objects/LampSwitch"));
        Engine.Run(1.1f);
        Assert.False(plank.activeSelf);
        NoErrors();
    }

    [Fact]
    public void AWatchedObjectComesCloseTurnsAndGoesBackAfterTheDropDelay()
    {
        StartLevel(false);
        Transform book = Find("Objects/Book").transform;
        // Using the Book at yaw -90 logs LookUp. Within 0.3 s the book sits at carrySpot and the
        // controller is locked. A Fire in that state is ignored, and the book keeps turning.
        Aim(0f, -90f);
        Fire();
        Assert.Contains("Interactions:LookUp", Log);
        Engine.Run(0.3f);
        Assert.Equal("carrySpot", book.parent.name);
        AssertNear(Vector3.zero, book.localPosition);
        Assert.False(Find<RBCharacterController>("Player").active);
        Fire();
        Assert.Equal("carrySpot", book.parent.name);
        Engine.Run(0.5f);
        Quaternion turned = book.localRotation;
        Engine.Frame();
        Assert.NotEqual(turned, book.localRotation);

        // The next Fire returns the book under Objects at (-1.5,1.6,0) on layer 0 and frees the
        // controller.
        Fire();
        Engine.Run(1f);
        Assert.Same(Objects.transform, book.parent);
        AssertNear(new Vector3(-1.5f, 1.6f, 0f), book.position);
        Assert.Equal(0, book.gameObject.layer);
        Assert.True(Find<RBCharacterController>("Player").active);

        // A watchable part whose Interactable sits on its parent is watched without errors.
        GameObject shelf = SceneBuilder.Interactable(Objects, "Shelf", new Vector3(0f, 1.6f, -1.5f), Vector3.zero);
        GameObject note = SceneBuilder.Make("Note", shelf);
        note.tag = "Interactable";
        SceneBuilder.Box(note, new Vector3(0.3f, 0.3f, 0.3f));
        note.AddComponent<objWatchable>();
        Aim(0f, 180f);
        Fire();
        Engine.Run(0.3f);
        Assert.Equal("carrySpot", note.transform.parent.name);
        NoErrors();
    }

    [Fact]
    public void APickupIsCarriedAndDroppedOnlyWithAClearLineAndNoOverlap()
    {
        StartLevel(false);
        GameObject cup = SceneBuilder.Interactable(Objects, "Cup", new Vector3(0f, 1.6f, -1.2f), new Vector3(0.1f, 0.1f, 0.1f));
        cup.AddComponent<Rigidbody>().isKinematic = true;
        cup.AddComponent<Renderer>();
        cup.AddComponent<objPickup>();
        Engine.Frame();
        Aim(0f, 180f);
        Fire();
        // A carried cup sits in PickupSlot with its collider turned into a trigger.
        Assert.Equal("PickupSlot", cup.transform.parent.name);
        Assert.True(cup.GetComponent<Collider>().isTrigger);

        Vector3 eye = Find(Camera).transform.position;
        GameObject wall = SceneBuilder.Make("Screen", Objects);
        // A tiny box halfway between the eye and the cup blocks the line, so Fire keeps carrying.
        // Moved onto the cup and grown to 0.3, it overlaps the cup, and Fire refuses again. Only
        // at z 30 is the drop allowed: the cup goes under Pickupables as a solid collider on layer
        // 12.
        wall.transform.position = (eye + cup.transform.position) * 0.5f;
        SceneBuilder.Box(wall, new Vector3(0.02f, 0.02f, 0.02f));
        Engine.Frame();
        Fire();
        Assert.Equal("PickupSlot", cup.transform.parent.name);

        wall.transform.position = cup.transform.position;
        wall.GetComponent<Collider>().size = new Vector3(0.3f, 0.3f, 0.3f);
        Engine.Frame();
        Fire();
        Assert.Equal("PickupSlot", cup.transform.parent.name);

        wall.transform.position = new Vector3(0f, 1f, 30f);
        Engine.Frame();
        Fire();
        Assert.Equal("Pickupables", cup.transform.parent.name);
        Assert.False(cup.GetComponent<Collider>().isTrigger);
        Assert.Equal(12, cup.layer);
    }

    [Fact]
    public void CameraSpotsCrouchingTeleportersAndSpriteButtons()
    {
        StartLevel(false);
        Transform head = Find("Player/Body/UpperBody/Head").transform;
        GameObject monitor = SceneBuilder.Interactable(Objects, "Monitor", new Vector3(0f, 1.6f, -1.2f), new Vector3(0.2f, 0.2f, 0.2f));
        Transform spot = SceneBuilder.Make("Spot", Objects, new Vector3(0f, 1.6f, -2.5f)).transform;
        monitor.AddComponent<objCameraMove>()._CamTransform = spot;
        Engine.Frame();
        Aim(0f, 180f);
        // The monitor moves the head to Spot and locks the controller. A Fire one frame later
        // returns the head to local (0,0.6,0) facing 180 and frees the controller.
        Fire();
        AssertNear(new Vector3(0f, 1.6f, -2.5f), head.position);
        Assert.Equal(0f, head.localEulerAngles.y, 1);
        Assert.False(Find<RBCharacterController>("Player").active);
        Engine.Frame();
        Fire();
        AssertNear(new Vector3(0f, 0.6f, 0f), head.localPosition);
        Assert.Equal(180f, head.localEulerAngles.y, 1);
        Assert.True(Find<RBCharacterController>("Player").active);

        GameObject portal = SceneBuilder.Interactable(Objects, "Portal", new Vector3(-1.2f, 1.6f, 0.6f), new Vector3(0.2f, 0.2f, 0.2f));
        portal.AddComponent<objTeleporter>().targetPosition = new Vector3(5f, 9f, 5f);
        int pressed = 0;
        objSpriteBtn button = portal.AddComponent<objSpriteBtn>();
        button.myEvent.AddListener(() => pressed++);
        portal.GetComponent<Interactable>().actionEvent.AddListener(button.Action);
        Engine.Frame();
        // Yaw -63.4 faces the Portal at x -1.2, z 0.6. Using it moves the player to x 5 while
        // staying below y 1.1, not the target's y 9, and presses the sprite button once.
        Aim(0f, -63.4f);
        Fire();
        Assert.Equal(5f, Player.position.x, 3);
        Assert.True(Player.position.y < 1.1f);
        Assert.Equal(1, pressed);
        Player.position = new Vector3(0f, 1f, 0f);
        GameObject vent = SceneBuilder.Interactable(Objects, "Vent", new Vector3(1.2f, 1.6f, -1.2f), new Vector3(0.2f, 0.2f, 0.2f));
        objCrouch crouch = vent.AddComponent<objCrouch>();
        crouch.StandPosition = SceneBuilder.Make("Out", Objects, new Vector3(0f, 1f, -3f)).transform;
        crouch.CrouchPosition = SceneBuilder.Make("In", Objects, new Vector3(-3f, 5f, -3f)).transform;
        Engine.Frame();
        Aim(0f, 135f);
        // The vent fades the screen out first. After 1.1 s the controller height and the head's
        // local y are 0.4, and the player is at the crouch spot's x -3 but not at its height of 5.
        Fire();
        Assert.False(Find<OVRScreenFade>(Camera).isOpen);
        Engine.Run(1.1f);
        Assert.Equal(0.4f, Find<CharacterController>("Player").height, 3);
        Assert.Equal(0.4f, head.localPosition.y, 3);
        Assert.Equal(-3f, Player.position.x, 3);
        Assert.True(Player.position.y < 1.1f);
    }
}
