// The engine's part at start: builds the persistent Settings object and, when a scene is loaded,
// the objects, names, tags, layers and links that the scripts look up in it.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class SceneBuilder
{
    /// <summary>
    /// Default (0) and IgnoreRaycast (2) follow Unity's built-in layer numbers, and Player and
    /// Enemies are the first two user layers. These numbers are set on objects directly, while the
    /// ground mask and the Tool layer below are looked up by name.
    /// </summary>
    const int Default = 0, IgnoreRaycast = 2, Player = 8, Enemies = 9;

    // Builds each scene the scripts load when sceneLoaded names it.
    public static void Register()
    {
        // Each call adds one more handler, so calling Register twice would build every scene
        // twice. The load mode is ignored, so an additive load builds its scene as well.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Console.WriteLine("Scene " + scene.name);
            // Only these three exact, case-sensitive names get objects from this builder; any
            // other scene is only logged.
            switch (scene.name)
            {
                case "MainMenu":
                    BuildMainMenu();
                    break;
                case "Level_1":
                    BuildLevel();
                    break;
                case "Oculus_MainMenu":
                    BuildOculusMainMenu();
                    break;
                default:
                    Console.WriteLine("Scene " + scene.name + " is not part of this build.");
                    break;
            }
        };
    }

    // The persistent Settings object, as the first scene holds it.
    public static Settings CreateSettings(bool oculusVR = false)
    {
        GameObject go = Make("Settings");
        go.tag = "Settings";
        // The object stays inactive while its components and Canvas child are added and OculusVR
        // is set. In Unity, components on an inactive object run Awake and OnEnable only when it
        // is activated, so at SetActive(true) they already see the flag and the child.
        go.SetActive(false);
        Settings settings = go.AddComponent<Settings>();
        settings.OculusVR = oculusVR;
        go.AddComponent<AdService>();
        go.AddComponent<GDPRDialogue>();
        Make("Canvas", go);
        go.SetActive(true);
        return settings;
    }

    /// <summary>
    /// Makes a named object, under parent when one is given, at localPosition (the parent's origin
    /// by default). SetParent with worldPositionStays false keeps the new object's identity local
    /// rotation and scale. With active false, the object and every child later made under it stay
    /// inactive in the hierarchy until it is activated.
    /// </summary>
    public static GameObject Make(string name, GameObject parent = null, Vector3 localPosition = default(Vector3), bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = localPosition;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Adds a Collider of the given full size, centred on the object. It returns the collider so
    /// callers can move its center, as Enemy and Door do.
    /// </summary>
    public static Collider Box(GameObject go, Vector3 size, bool trigger = false)
    {
        Collider collider = go.AddComponent<Collider>();
        collider.size = size;
        collider.isTrigger = trigger;
        return collider;
    }

    /// <summary>
    /// Makes a mono 44100 Hz clip of seconds × 44100 samples, truncated: 0.1 s gives 4410 samples
    /// and the default 0.5 s gives 22050. No sample data is written, so a clip carries only its
    /// name and its length.
    /// </summary>
    public static AudioClip Clip(string name, float seconds = 0.5f)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// Makes a named child of parent and returns only the T added to it.
    /// </summary>
    static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Adds GraphicsPanel and DifficultyPanel, each with one text child: TextMesh when textMesh is
    /// true (the Oculus and VR menus) and UI Text otherwise. It returns the parent it was given, so
    /// a caller can build that parent inline and keep adding to it.
    /// </summary>
    static GameObject SettingsPanels(GameObject parent, bool textMesh)
    {
        GameObject graphics = Make("GraphicsPanel", parent);
        GameObject difficulty = Make("DifficultyPanel", parent);
        if (textMesh)
        {
            Child<TextMesh>(graphics, "GraphicsText");
            Child<TextMesh>(difficulty, "DifficultyText");
        }
        else
        {
            Child<Text>(graphics, "GraphicsText");
            Child<Text>(difficulty, "DifficultyText");
        }
        return parent;
    }

    /// <summary>
    /// Only StartMenu starts shown; the other menus are made inactive under the same Canvas. Names
    /// repeat under different parents, such as the two Buttons objects, so a name identifies an
    /// object only together with its parent.
    /// </summary>
    public static void BuildMainMenu()
    {
        GameObject root = Make("MainMenu");
        MainMenu menu = root.AddComponent<MainMenu>();
        menu._ClickSound = Clip("Click", 0.1f);
        AudioSource music = Make("MusicSource", root).AddComponent<AudioSource>();
        music.clip = Clip("MenuMusic", 60f);
        music.volume = 0f;
        music.Play();
        Make("FXSource", root).AddComponent<AudioSource>();

        GameObject canvas = Make("Canvas", root);
        GameObject start = Make("StartMenu", canvas);
        Make("UltimateText", start);
        GameObject startButtons = Make("Buttons", start);
        Make("Ultimate", startButtons);
        Make("DisableAds", startButtons);

        GameObject saves = Make("SavegameMenu", canvas, default(Vector3), false);
        GameObject saveButtons = Make("Buttons", saves);
        // Slots 1 to 3 each get a New and a Load block, for example GameBlock_2_New and
        // GameBlock_2_Load. Only the Load block gets the date and time texts.
        for (int slot = 1; slot <= 3; slot++)
        {
            Make("GameBlock_" + slot + "_New", saveButtons);
            GameObject load = Make("GameBlock_" + slot + "_Load", saveButtons);
            Child<Text>(load, "GameDateTxt");
            Child<Text>(load, "GameTimeTxt");
        }
        Make("ConfirmDelete", saves, default(Vector3), false);

        Make("SelectMenu", canvas, default(Vector3), false);
        Make("VRMenu", canvas, default(Vector3), false);
        // SettingsPanels returns the Buttons object of the inactive SettingsMenu, so
        // RestorePurchase lands beside the two panels.
        GameObject settingsButtons = SettingsPanels(Make("Buttons", Make("SettingsMenu", canvas, default(Vector3), false)), false);
        Make("RestorePurchase", settingsButtons, default(Vector3), false);

        GameObject gamepad = Make("VRGamepad", canvas, default(Vector3), false);
        gamepad.AddComponent<Gamepad>();
        Child<Text>(gamepad, "Description");
        Child<Image>(gamepad, "GamepadImage");
        Make("Loading", canvas, default(Vector3), false);

        GameObject lights = Make("MenuLights");
        lights.tag = "MenuLights";
        for (int i = 1; i <= 4; i++)
        {
            Make("FlickerLight_" + i, lights).AddComponent<Light>();
        }
    }

    /// <summary>
    /// Order matters here. BuildManagement comes first so its Stages events exist. BuildPlayer must
    /// run before the pistol and the demo end, whose listeners go to the rig. Door must run before
    /// the stage-2 listener that opens it.
    /// </summary>
    public static void BuildLevel()
    {
        Management management = BuildManagement(true, 1);
        Make("Pickupables").tag = "Pickupables";
        GameObject objects = Make("Objects");
        objects.tag = "Objects";
        // The floor is 1 thick and centred at y −0.5, so its top is at y 0. The player's
        // controller, 2 high and centred on a root at y 1, and the enemy's feet both stand on it.
        Box(Make("Floor", objects, new Vector3(0f, -0.5f, 0f)), new Vector3(60f, 1f, 60f));
        PlayerRig rig = BuildPlayer(new Vector3(0f, 1f, 0f));

        // Around the player at head height: the key ahead left (look 0 -45), the drawer ahead right
        // (0 45), the pistol right (0 90), the book left (0 -90), ammunition behind left (0 -135).
        GameObject key = Interactable(objects, "Key", new Vector3(-1.2f, 1.6f, 1.2f), new Vector3(0.2f, 0.1f, 0.2f));
        objItem item = key.AddComponent<objItem>();
        key.AddComponent<FlyToPos>();
        key.AddComponent<Renderer>();
        key.GetComponent<Interactable>().actionEvent.AddListener(item.Action);

        // A zero size makes Interactable add no collider to the drawer itself. The drawer's 0.5 ×
        // 0.2 × 0.5 box is on the DrawerModel child instead.
        GameObject drawer = Interactable(objects, "Drawer", new Vector3(1.2f, 1.6f, 1.2f), Vector3.zero);
        drawer.AddComponent<Rigidbody>().isKinematic = true;
        drawer.AddComponent<AudioSource>();
        objDrawer drawerScript = drawer.AddComponent<objDrawer>();
        Box(Make("DrawerModel", drawer), new Vector3(0.5f, 0.2f, 0.5f));
        drawer.GetComponent<Interactable>().actionEvent.AddListener(drawerScript.Action);

        GameObject pistol = Interactable(objects, "Pistol", new Vector3(1.5f, 1.6f, 0f), new Vector3(0.1f, 0.2f, 0.3f));
        pistol.AddComponent<Renderer>();
        objWeapon weapon = pistol.AddComponent<objWeapon>();
        // UnityEvent calls listeners in the order they were added, so DestroyThisItem runs after
        // objWeapon.Action and the rig's RightHand.Armed.
        pistol.GetComponent<Interactable>().actionEvent.AddListener(weapon.Action);
        pistol.GetComponent<Interactable>().actionEvent.AddListener(rig.RightHand.Armed);
        pistol.GetComponent<Interactable>().actionEvent.AddListener(weapon.DestroyThisItem);

        GameObject book = Interactable(objects, "Book", new Vector3(-1.5f, 1.6f, 0f), new Vector3(0.3f, 0.3f, 0.3f));
        book.AddComponent<objWatchable>();
        book.AddComponent<Renderer>();
        GameObject hint = Make("InteractionHint", book);
        // Ignore Raycast keeps default raycasts from stopping on this large trigger. The 8 × 8 × 8
        // box reaches 4 units each way from the book at (−1.5, 1.6, 0), so the player at (0, 1, 0)
        // starts inside it.
        hint.layer = IgnoreRaycast;
        hint.tag = "InteractionHint";
        hint.AddComponent<InteractionHint>();
        Box(hint, new Vector3(8f, 8f, 8f), true);
        Make("Icon", hint).AddComponent<SpriteRenderer>();

        GameObject ammo = Interactable(objects, "Ammo", new Vector3(-1.1f, 1.6f, -1.1f), new Vector3(0.2f, 0.2f, 0.2f));
        ammo.AddComponent<objAmmo>()._AmmunitionAmount = 8;
        ammo.GetComponent<Interactable>()._DestroyAfter = true;

        // Four ahead a door hinged on its left; two ahead and four right a cellar door that the key
        // opens.
        objDoor door = Door(objects, "Door", new Vector3(-0.5f, 1f, 4f), 0f, "");
        // Yaw 90 turns local +x to world −z, so this leaf runs from z 2.5 to 1.5 along x 4. Its
        // itemName "Key" is the same string as the key's _Name.
        Door(objects, "CellarDoor", new Vector3(4f, 1f, 2.5f), 90f, "Key");

        // Through the door, further on: the enemy.
        Enemy(objects, "Enemy", new Vector3(0f, 0f, 12f));

        // Past the cellar door a story event: walking in moves the story on to stage 2.
        GameObject eventer = Make("Eventer", objects, new Vector3(6f, 1f, 2f));
        eventer.AddComponent<AudioSource>();
        Eventer eventerScript = eventer.AddComponent<Eventer>();
        eventerScript.atStage = 1;
        eventerScript.goToNextStage = true;
        eventer.AddComponent<Event_Audio>()._AudioClip = Clip("Whisper", 1f);
        // The 2 × 2 × 2 trigger is centred on the Eventer at (6, 1, 2). It covers x 5 to 7 and z 1
        // to 3, beyond the cellar door at x 4.
        EventerTrigger(eventer, Vector3.zero, new Vector3(2f, 2f, 2f));

        // Stage 2 opens the front door and is a checkpoint.
        management.GetComponent<Stages>()._StageEvents[2].AddListener(door.OpenDoorManual);
        // _StageEvents[2] exists only because BuildManagement makes three events. The door opens
        // before Save runs, because the listeners were added in that order.
        management.GetComponent<Stages>()._StageEvents[2].AddListener(management.Save);

        GameObject barrier = Make("DemoBarrier", objects, new Vector3(0f, 1f, 20f));
        Box(barrier, new Vector3(4f, 2f, 0.2f));
        barrier.AddComponent<DemoBarrier>();

        // Just before the barrier, in the demo, the demo-end menu opens.
        Eventer demoEnd = Make("DemoEnd", barrier).AddComponent<Eventer>();
        // GetComponentInChildren finds the TouchMenu that BuildPlayer placed under the player's
        // active Interface object.
        demoEnd._Action.AddListener(rig.Root.GetComponentInChildren<TouchMenu>().LoadDemoEndMenu);
        // The trigger is centred 0.8 before the barrier at z 20 and is 1 deep, so it covers z 18.7
        // to 19.7. The player enters it before reaching the wall's face at z 19.9.
        EventerTrigger(demoEnd.gameObject, new Vector3(0f, 0f, -0.8f), new Vector3(4f, 2f, 1f));
    }

    // A trigger box under an Eventer that reports the player walking in.
    public static void EventerTrigger(GameObject eventer, Vector3 localPosition, Vector3 size)
    {
        GameObject trigger = Make("Trigger", eventer, localPosition);
        trigger.layer = IgnoreRaycast;
        trigger.AddComponent<EventerCollision>();
        Box(trigger, size, true);
    }

    // An enemy stands on its feet, facing the start, with its three audio sources.
    public static Enemy Enemy(GameObject parent, string name, Vector3 feet)
    {
        GameObject enemy = Make(name, parent, feet);
        enemy.tag = "Enemy";
        enemy.layer = Enemies;
        // Yaw 180 turns the enemy's forward from +z to −z, towards the start at the origin.
        enemy.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        // The 2-high box is raised by 1, so it spans from the feet at y 0 to y 2.
        Box(enemy, new Vector3(0.6f, 2f, 0.6f)).center = new Vector3(0f, 1f, 0f);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<NavMeshAgent>();
        foreach (string source in new[] { "FXAudio", "IdleAudio", "WalkAudio" })
        {
            Make(source, enemy).AddComponent<AudioSource>();
        }
        // The Enemy script is added after its Animator, NavMeshAgent and audio children. In Unity,
        // AddComponent on an active object runs Awake at once, so those components exist when
        // Awake runs, but the clips set below do not yet.
        Enemy enemyScript = enemy.AddComponent<Enemy>();
        enemyScript.idleSnd = Clip("ZombieIdle", 3f);
        enemyScript.walkSnd = Clip("ZombieWalk", 1f);
        enemyScript.attackSnd1 = Clip("ZombieAttack1");
        enemyScript.attackSnd2 = Clip("ZombieAttack2");
        enemyScript.attackSnd3 = Clip("ZombieAttack3");
        enemyScript.damageSnd1 = Clip("ZombieDamage1");
        enemyScript.damageSnd2 = Clip("ZombieDamage2");
        enemyScript.deathSnd = Clip("ZombieDeath", 1f);
        return enemyScript;
    }

    /// <summary>
    /// Unlike the main menu, the Oculus menus sit directly under the root with TextMesh texts, and
    /// the save slots have no Buttons level. A small world follows: Management, an empty Objects
    /// group, a 20 × 20 floor and the player.
    /// </summary>
    public static void BuildOculusMainMenu()
    {
        GameObject root = Make("OculusMainMenu");
        root.AddComponent<OculusMainMenu>()._ClickSound = Clip("Click", 0.1f);
        Make("FXSource", root).AddComponent<AudioSource>();
        Make("StartMenu", root);
        GameObject saves = Make("SavegameMenu", root, default(Vector3), false);
        for (int slot = 1; slot <= 3; slot++)
        {
            Make("GameBlock_" + slot + "_New", saves);
            GameObject load = Make("GameBlock_" + slot + "_Load", saves);
            Child<TextMesh>(load, "GameDateTxt");
            Child<TextMesh>(load, "GameTimeTxt");
        }
        SettingsPanels(Make("SettingsMenu", root, default(Vector3), false), true);
        Make("DeleteSavegameMenu", root, default(Vector3), false);
        GameObject remoteHint = Make("RemoteHint", root, default(Vector3), false);
        remoteHint.AddComponent<TextMesh>().text = "Connect the remote";
        root.AddComponent<OculusGamepadCheck>()._Text = remoteHint;

        BuildManagement(false, 0);
        Make("Objects").tag = "Objects";
        Box(Make("Floor", null, new Vector3(0f, -0.5f, 0f)), new Vector3(20f, 1f, 20f));
        BuildPlayer(new Vector3(0f, 1f, 0f));
    }

    /// <summary>
    /// The Stages component holds exactly three empty UnityEvents, indices 0 to 2. Indexing stage 3
    /// or higher throws IndexOutOfRangeException.
    /// </summary>
    static Management BuildManagement(bool loadableStage, int stage)
    {
        GameObject go = Make("Management");
        go.tag = "Management";
        Management management = go.AddComponent<Management>();
        management.loadableStage = loadableStage;
        management.Stage = stage;
        Stages stages = go.AddComponent<Stages>();
        stages._StageEvents = new[] { new UnityEvent(), new UnityEvent(), new UnityEvent() };
        return management;
    }

    /// <summary>
    /// The object is put on the Default layer, and its Interactable's _Name is the object's name. A
    /// zero size skips the box, so the caller must add a collider. A caller that needs another
    /// layer must set it after this returns.
    /// </summary>
    public static GameObject Interactable(GameObject parent, string name, Vector3 position, Vector3 size)
    {
        GameObject go = Make(name, parent, position);
        go.layer = Default;
        if (size != Vector3.zero)
        {
            Box(go, size);
        }
        Interactable interactable = go.AddComponent<Interactable>();
        interactable._Name = name;
        return go;
    }

    // A door turns on its hinge, its leaf one unit wide beside it.
    public static objDoor Door(GameObject parent, string name, Vector3 hinge, float yaw, string keyName)
    {
        GameObject go = Interactable(parent, name, hinge, new Vector3(1f, 2f, 0.1f));
        go.transform.localEulerAngles = new Vector3(0f, yaw, 0f);
        // Centring the 1 × 2 × 0.1 box 0.5 along local x makes the leaf span x 0 to 1 from the
        // hinge and, with the hinge at y 1, y 0 to 2. GetComponent finds this box only because the
        // size passed is non-zero.
        go.GetComponent<Collider>().center = new Vector3(0.5f, 0f, 0f);
        go.AddComponent<AudioSource>();
        objDoor door = go.AddComponent<objDoor>();
        door.doorOpenSound = Clip("DoorOpen");
        door.doorCloseSound = Clip("DoorClose");
        Interactable interactable = go.GetComponent<Interactable>();
        interactable.itemName = keyName;
        // This is true exactly when keyName is not empty: false for the front door, true for the
        // cellar door.
        interactable._UseUpItem = keyName != "";
        interactable.actionEvent.AddListener(door.Action);
        return door;
    }

    /// <summary>
    /// These are the handles that scene code wires to: Root for searches such as the TouchMenu, and
    /// RightHand for the pistol's Armed listener.
    /// </summary>
    public class PlayerRig
    {
        public GameObject Root;
        public Transform Head;
        public RightHand RightHand;
    }

    // The player prefab: body, head and camera, hands, interface and the movement components,
    // which start disabled until Management picks the input mode.
    public static PlayerRig BuildPlayer(Vector3 position)
    {
        GameObject root = Make("Player", null, position);
        root.tag = "Playr";
        root.layer = Player;
        CharacterController controller = root.AddComponent<CharacterController>();
        controller.height = 2f;
        controller.radius = 0.3f;
        RBCharacterController body = root.AddComponent<RBCharacterController>();
        // GetMask("Default") is the mask of layer 0, which holds the floor and every Interactable.
        body.Ground = LayerMask.GetMask("Default");

        Player player = root.AddComponent<Player>();
        player._Voice = Make("Voice", root).AddComponent<AudioSource>();
        player._Heartbeat = Make("Heartbeat", root).AddComponent<AudioSource>();
        player._Heartbeat.clip = Clip("Heartbeat", 1f);
        player.DeathSound = Clip("Death", 1f);
        player.HitSound1 = Clip("Hit1");
        player.HitSound2 = Clip("Hit2");
        player.HitSound3 = Clip("Hit3");

        ControllerMovement keys = root.AddComponent<ControllerMovement>();
        keys.btnUp = KeyCode.W;
        keys.btnDown = KeyCode.S;
        keys.btnLeft = KeyCode.A;
        keys.btnRight = KeyCode.D;
        keys.btnFire1 = KeyCode.F;
        keys.btnFire2 = KeyCode.LeftShift;
        keys.enabled = false;
        TouchMovement touch = root.AddComponent<TouchMovement>();
        touch.enabled = false;
        root.AddComponent<VRMovement>().enabled = false;
        root.AddComponent<OculusMovement>().enabled = false;
        Footsteps footsteps = root.AddComponent<Footsteps>();
        footsteps._Footsteps = Make("Footsteps", root).AddComponent<AudioSource>();
        footsteps.footStepClip1 = Clip("Step1", 0.3f);
        footsteps.footStepClip2 = Clip("Step2", 0.3f);
        footsteps.footStepClip3 = Clip("Step3", 0.3f);
        footsteps.footStepClip4 = Clip("Step4", 0.3f);
        root.AddComponent<PushRigidbodys>();

        GameObject avatar = Make("AvCollider", root);
        avatar.tag = "AvCollider";
        avatar.layer = IgnoreRaycast;
        Box(avatar, new Vector3(0.8f, 2f, 0.8f), true);
        // In Unity a trigger reports overlaps only if one of the two colliders has a Rigidbody.
        // This kinematic one lets AvCollider meet the triggers that have none, such as
        // EventerTrigger's boxes and the book's hint.
        avatar.AddComponent<Rigidbody>().isKinematic = true;

        GameObject bodyObject = Make("Body", root);
        bodyObject.AddComponent<Animator>();
        GameObject upperBody = Make("UpperBody", bodyObject);
        upperBody.AddComponent<Animator>();
        // Body and UpperBody sit at the root, so the head is 0.6 above it. With the root at y 1
        // the head is at y 1.6, the height at which the level places its interactables.
        GameObject head = Make("Head", upperBody, new Vector3(0f, 0.6f, 0f));
        Make("carrySpot", Make("CarryArm", head), new Vector3(0f, -0.17f, 0.7f));

        GameObject cameraObject = Make("Camera", head);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<Animator>();
        cameraObject.AddComponent<OVRScreenFade>();
        cameraObject.AddComponent<SleekRender.SleekRenderPostProcess>();
        cameraObject.AddComponent<CamRaycastEvent>();
        cameraObject.AddComponent<Interactions>();
        GameObject fxCanvas = Make("FXCanvas", cameraObject);
        for (int i = 1; i <= 3; i++)
        {
            GameObject damage = Make("Damage" + i, fxCanvas);
            // Each damage image starts pure red at alpha 0, so it is fully transparent.
            damage.AddComponent<Image>().color = new Color(1f, 0f, 0f, 0f);
            damage.AddComponent<ImageFade>();
        }
        GameObject reticle = Make("Reticle", cameraObject, new Vector3(0f, 0f, 2f));
        reticle.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        reticle.AddComponent<Reticle>();
        GameObject reticleSprite = Make("ReticleSprite", reticle);
        reticleSprite.AddComponent<SpriteRenderer>();
        reticleSprite.AddComponent<ReticleSprite>();
        GameObject underline = Make("Underline", cameraObject);
        underline.AddComponent<Text>();
        underline.AddComponent<Underline>();
        Make("ItemTray", cameraObject, new Vector3(0.25f, -0.3f, 0.6f)).tag = "ItemTray";

        GameObject leftArm = Make("LeftArm", upperBody, new Vector3(-0.2f, 0.4f, 0f));
        leftArm.AddComponent<Arm>();
        GameObject leftHand = Make("LeftHand", leftArm, new Vector3(0f, 0f, 0.4f));
        leftHand.AddComponent<Animator>();
        leftHand.AddComponent<LeftHand>();
        Make("LeftHandModel", leftHand).AddComponent<SkinnedMeshRenderer>();

        GameObject rightArm = Make("RightArm", upperBody, new Vector3(0.2f, 0.4f, 0f));
        rightArm.AddComponent<Arm>();
        GameObject rightHandObject = Make("RightHand", rightArm, new Vector3(0f, 0f, 0.4f));
        rightHandObject.AddComponent<Animator>();
        RightHand rightHand = rightHandObject.AddComponent<RightHand>();
        Make("RightHandModel", rightHandObject).AddComponent<SkinnedMeshRenderer>();
        Make("PickupSlot", rightHandObject);
        GameObject gunObject = Make("Gun", rightHandObject);
        gunObject.AddComponent<Renderer>();
        gunObject.AddComponent<AudioSource>();
        Gun gun = gunObject.AddComponent<Gun>();
        gun._Shoot_1 = Clip("Shot1");
        gun._Shoot_2 = Clip("Shot2");
        gun._Shoot_3 = Clip("Shot3");
        gun._Empty = Clip("Empty", 0.2f);
        gun._Reload = Clip("Reload", 0.8f);
        gun._MuzzleFlash = Make("MuzzleFlash", gunObject).AddComponent<ParticleSystem>();
        // The pistol's Armed listener in BuildLevel reaches this hand through PlayerRig.
        rightHand._Gun = gun;

        GameObject ui = Make("Interface", root);
        // BuildTouchControls must run first: BuildTouchMenu finds TouchControls with
        // transform.Find. In the other order Find returns null, and reading gameObject throws.
        BuildTouchControls(ui, touch, cameraObject.GetComponent<Interactions>());
        BuildTouchMenu(ui, player);
        BuildVRMenu(ui);

        return new PlayerRig { Root = root, Head = head.transform, RightHand = rightHand };
    }

    /// <summary>
    /// The controls start inactive. The joystick is wired both ways: its onMove calls GrabSpeed,
    /// and TouchMovement keeps the joystick in myJoystick.
    /// </summary>
    static void BuildTouchControls(GameObject ui, TouchMovement touch, Interactions interactions)
    {
        GameObject controls = Make("TouchControls", ui, default(Vector3), false);
        controls.AddComponent<TouchControls>();
        ETCJoystick stick = Make("LeftStick", controls).AddComponent<ETCJoystick>();
        stick.onMove.AddListener(touch.GrabSpeed);
        touch.myJoystick = stick;
        Make("LookPad", controls);
        Make("Fire1", controls);
        Make("Fire2", controls);
    }

    /// <summary>
    /// Every menu is made inactive under an inactive Canvas and stored in its TouchMenu field.
    /// Within the demo-end buttons, BuyUltimate starts active and DemoContinue starts hidden.
    /// </summary>
    static void BuildTouchMenu(GameObject ui, Player player)
    {
        GameObject go = Make("TouchMenu", ui);
        TouchMenu menu = go.AddComponent<TouchMenu>();
        menu._AudioSource = go.AddComponent<AudioSource>();
        menu._ClickSound = Clip("Click", 0.1f);
        menu._TouchControls = ui.transform.Find("TouchControls").gameObject;
        menu._Canvas = Make("Canvas", go, default(Vector3), false);
        menu._PauseMenu = Make("PauseMenu", menu._Canvas, default(Vector3), false);
        menu._DeathMenu = Make("DeathMenu", menu._Canvas, default(Vector3), false);
        menu._DemoEndMenu = Make("DemoEndMenu", menu._Canvas, default(Vector3), false);
        GameObject demoButtons = Make("Buttons", menu._DemoEndMenu);
        Make("BuyUltimate", demoButtons);
        Make("DemoContinue", demoButtons, default(Vector3), false);
        menu._GameEndMenu = Make("GameEndMenu", menu._Canvas, default(Vector3), false);
        SettingsPanels(Make("Buttons", Make("SettingsMenu", menu._Canvas, default(Vector3), false)), false);
        menu._LoadingMenu = Make("LoadingMenu", menu._Canvas, default(Vector3), false);
    }

    // The VR pause menu; its pause button at the feet and continue button ahead are gazed at, so
    // they are interactables.
    static void BuildVRMenu(GameObject ui)
    {
        // With the player root at y 1, the menu is at y 1.6. The pause button is 0.95 below it, at
        // y 0.65, and 0.3 ahead.
        GameObject go = Make("VRMenu", ui, new Vector3(0f, 0.6f, 0f), false);
        go.AddComponent<AudioSource>();
        VRPauseMenu pauseMenu = go.AddComponent<VRPauseMenu>();
        pauseMenu._ClickSound = Clip("Click", 0.1f);
        GameObject pause = Interactable(go, "PauseButton", new Vector3(0f, -0.95f, 0.3f), new Vector3(0.3f, 0.1f, 0.3f));
        // The Tool layer is set after Interactable put the button on Default, and the collider
        // becomes a trigger after Box made it solid.
        pause.layer = LayerMask.NameToLayer("Tool");
        pause.GetComponent<Collider>().isTrigger = true;
        pause.GetComponent<Interactable>().actionEvent.AddListener(pauseMenu.Action);
        GameObject menu = Make("VRPauseMenu", go, new Vector3(0f, 0.6f, 1.5f), false);
        GameObject resume = Interactable(Make("PauseMenu", menu), "Continue", Vector3.zero, new Vector3(0.4f, 0.1f, 0.05f));
        resume.layer = LayerMask.NameToLayer("Tool");
        resume.GetComponent<Interactable>().actionEvent.AddListener(pauseMenu.PauseMenu_Continue);
        SettingsPanels(Make("SettingsMenu", menu, default(Vector3), false), true);
    }
}
