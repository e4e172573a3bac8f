/*
 * Each frame a ray from the centre of the view picks the object in focus: one tagged Interactable
 * within rayDistance, or one tagged Enemy within enemyDistance. Recognize and Recognition set the
 * reticle, underline text, hands and touch mode for that target, and Deselect undoes all of them
 * when focus leaves. Input chosen by InputMode, or a VR auto-click coroutine, calls Action. Action
 * dispatches on the focused object's components: interact, watch up close, pick up or drop, fixed
 * camera, crouch, teleport, ammo or shoot. Watching and carrying share carriedObject, and raycast
 * recognition stays suspended until DropLookObjectRoutine clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SleekRender;
public class Interactions : MonoBehaviour {

    //REF
    Camera cam;
    Underline myUnderline; //Reference to Underline.
    [HideInInspector] public GameObject lastRecognized;
    ReticleSprite _ReticleSprite;
    Reticle _Reticle;
    VRMovement myAutoWalk; //Reference to VRMovement.

    public KeyCode btnFire1 = KeyCode.F;

    //VR AUTOCLICK
    bool VRAutoClick = false;
    /// <summary>
    /// Handle of the pending auto-click, kept so Deselect can stop it before it fires when focus
    /// moves away.
    /// </summary>
    Coroutine CRAutoClick;

    int layerMasks;
    bool gotItem = false;
    Transform _ItemTray;
    [HideInInspector] public bool _Watching;
    bool _Pickup;
    Transform _WatchSlot, _PickupSlot;
    /// <summary>
    /// The object being watched up close. While set, Update skips recognition and calls Deselect
    /// every frame.
    /// </summary>
    Transform carriedObject;
    /// <summary>
    /// The object held in the right hand's pickup slot. It is tracked apart from carriedObject, so
    /// a held pickup and a watched object can coexist.
    /// </summary>
    Transform _PickupObject;
    objPickup _objPickup;
    bool _LookObjDropable = false;
    bool rotateOnPickup;
    public float throwForce = 10f;
    RaycastHit hit;
    Transform _WatchOriginalParent, _PickupParent;
    /// <summary>
    /// Local pose of the watched object under its original parent. FixedUpdate eases it back to
    /// this pose after the drop.
    /// </summary>
    Vector3 origPickPos;
    Quaternion origPickRot;
    Coroutine _DropLookObjectRoutine;

    public bool VRMode = false;
    [Range(1f, 5f)] public float rayDistance = 1.85f;
    [Range(1f, 50f)] public float enemyDistance = 15f;
    public float VRAutoClickWait = 1.3f;
    Player _Player;

    bool fixedCam = false;
    Vector3 _HeadPosition;
    Quaternion _HeadRotation;
    /// <summary>
    /// Divisor for the auto-click waits. The pause methods multiply and divide it by one million,
    /// so their calls must pair.
    /// </summary>
    float speed = 1f;

    Interactable _LastRecognizedInteractable;

    Color _OriginalPickupObjectColor;
    SleekRenderPostProcess _SRPostProcessing;

    RightHand _RightHand;
    LeftHand _LeftHand;
    Management _Management;
    TouchControls _TouchControls;

    Settings _Settings;
    public int InputMode = 0;
    // 0 - Keyboard + Mouse
    // 1 - Keyboard Normal
    // 2 - VR
    // 3 - Touch Phone
    // 4 - TouchPad
    // 5 - Oculus Remote


    void Start() {



        // Everything below depends on the main camera, so without one the component destroys
        // itself and Start stops.
        cam = Camera.main;
        if (cam == null) {
            Debug.LogError("Main camera tag not found in scene!");
            Destroy(gameObject);
            return;
        }

        _Player = GetComponentInParent<Player>();
        // The Body/UpperBody/RightArm/RightHand/PickupSlot chain must exist. Transform.Find
        // returns null for a missing name, and the next Find would then throw.
        Transform _Body = _Player.transform.Find("Body").Find("UpperBody");

        _PickupSlot = _Body.Find("RightArm").Find("RightHand").Find("PickupSlot");

        _RightHand = _Body.GetComponentInChildren<RightHand>();
        _LeftHand = _Body.GetComponentInChildren<LeftHand>();

        _ReticleSprite = GetComponentInChildren<ReticleSprite>();
        _Reticle = GetComponentInChildren<Reticle>();
        myUnderline = GetComponentInChildren<Underline>();

        myAutoWalk = GetComponentInParent<VRMovement>();

        // The raycast only hits these layers. ModForPauseExit restores exactly this set.
        layerMasks = LayerMask.GetMask("Default", "Enemies", "Tool", "Ignore Player");

        _ItemTray = GameObject.FindWithTag("ItemTray").transform;

        _SRPostProcessing = cam.GetComponent<SleekRenderPostProcess>();

        _TouchControls = _Player.GetComponentInChildren<TouchControls>();
        if (_TouchControls)
            _TouchControls.Mode_Standard();

        GameObject pickupables = GameObject.FindWithTag("Pickupables");
        if (pickupables)
            _PickupParent = pickupables.transform;

        // _WatchSlot has not been assigned by this point, so the slot is always resolved here.
        // CarryArm/carrySpot is used if present, otherwise a slot is built under the camera 0.7
        // ahead and 0.17 below it, tilted 10 degrees down.
        if (_WatchSlot == null || !_WatchSlot.gameObject.activeInHierarchy) {
            Transform carrySpot = transform.parent.Find("CarryArm").Find("carrySpot");
            if (carrySpot) {
                _WatchSlot = carrySpot;
            } else {
                GameObject newSlot = new GameObject();
                newSlot.transform.SetParent(cam.transform);
                newSlot.transform.localPosition = new Vector3(0f, -0.17f, 0.7f);
                newSlot.transform.rotation = Quaternion.identity;
                newSlot.transform.localEulerAngles = new Vector3(10f, 0f, 0f);
                newSlot.name = "carrySpot";
                _WatchSlot = newSlot.transform;
            }
        }

        _Management = GameObject.FindWithTag("Management").GetComponent<Management>();

        // Settings is optional. Without it btnFire1 keeps its inspector value and Recognition
        // treats VR as off.
        GameObject _SettingsObj = GameObject.FindGameObjectWithTag("Settings");
        if(_SettingsObj != null)
        {
            _Settings = _SettingsObj.GetComponent<Settings>();
            btnFire1 = _Settings.btnFire1;
        }
    }



    void Update() {

        // The ray starts at the viewport centre and reaches 100 units. The per-tag distance limits
        // are applied after the hit.
        Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        // A non-null carriedObject fails this check, so while an object is watched or draining
        // after its drop, focus is cleared each frame.
        if (Physics.Raycast(ray, out hit, 100f, layerMasks) && carriedObject == false) {
            // For example, with rayDistance 1.85 an Interactable at 1.5 is focused but one at 2.0
            // is deselected. An Enemy at 10 is focused while enemyDistance is 15.
            if (hit.transform.tag == "Interactable" && hit.distance <= rayDistance) {
                if (lastRecognized == null || lastRecognized.transform != hit.transform) {
                    Recognize(hit.transform);
                } else if (_ReticleSprite._Status == ReticleSprite.ReticleState.Idle) {
                    Recognize(hit.transform);
                }
            } else if (hit.transform.tag == "Enemy" && hit.distance <= enemyDistance) {
                if (lastRecognized == null || lastRecognized.transform != hit.transform) {
                    Recognize(hit.transform);
                }
            } else {
                Deselect();
            }
        } else {
            Deselect();
        }

        // Modes 0, 1 and 4 all fire on btnFire1, mode 3 fires on mouse button 0, and mode 5 fires
        // on the Oculus index trigger.
        if (InputMode == 0) { //Keyboard + Mouse
            if (Input.GetKeyDown(btnFire1)) {
                Action();
            }
        } else if (InputMode == 1) { //Keyboard Normal
            if (Input.GetKeyDown(btnFire1)) {
                Action();
            }
        } else if (InputMode == 2) { //VR
            // In VR no button is read. This flag makes Recognize and Recognition start timed
            // auto-clicks, and nothing in this class sets it back to false.
            VRAutoClick = true;
        } else if (InputMode == 3) { //TouchPhone
            if (Input.GetMouseButtonDown(0)) {
                Action();
            }
        } else if (InputMode == 4) { //TouchPad
            if (Input.GetKeyDown(btnFire1)) {
                Action();
            }
        } else if (InputMode == 5) { //Oculus Remote
            if (OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger)) {
                Action();
            }
        }

        // Spinning starts only after the 0.7-second Delay and only for watchables that asked for
        // rotation.
        if (carriedObject && _LookObjDropable && rotateOnPickup) {
            RotateLookObject();
        }
    }

    void FixedUpdate() {
        if (_Watching) {
            // GetComponentInChildren also searches the slot itself and returns null if no
            // Interactable is found, e.g. when the watched object's Interactable sits on its parent.
            Interactable _WatchedInteractable = _WatchSlot.GetComponentInChildren<Interactable>();
            if (_WatchedInteractable != null) {
                _WatchedInteractable.transform.localPosition = Vector3.Slerp(_WatchedInteractable.transform.localPosition, Vector3.zero, Time.deltaTime * 40);
            }
        } else if (carriedObject) {
            // This branch runs during the drop delay, after the object is back under its original
            // parent. With the default fixed step of 0.02, the Slerp factor is 0.8, so each step
            // covers 80% of the remaining offset.
            carriedObject.localPosition = Vector3.Slerp(carriedObject.localPosition, origPickPos, Time.deltaTime * 40);
            carriedObject.localRotation = Quaternion.Slerp(carriedObject.localRotation, origPickRot, Time.deltaTime * 40);
        }
    }

    /// <summary>
    /// Re-parents the watch slot to the camera, 0.9 ahead and 0.1 below it, with world rotation
    /// reset.
    /// </summary>
    void ResetWatchSlotPosition() {
        _WatchSlot.SetParent(cam.transform);
        _WatchSlot.localPosition = new Vector3(0f, -0.1f, 0.9f);
        _WatchSlot.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Waits, then acts as if the fire button were pressed. With VRAutoClickWait 1.3, fast mode
    /// waits about 0.37 seconds and normal mode waits 1.3; during pause, speed is one million, so
    /// the wait is about a microsecond.
    /// </summary>
    IEnumerator AutoClick(bool FastMode, bool _deselect) {

        if (FastMode == true) {
            float VRAutoClickWaitFast = VRAutoClickWait/3.55f;
            yield return new WaitForSeconds(VRAutoClickWaitFast / speed);
        } else {
            yield return new WaitForSeconds(VRAutoClickWait / speed);
        }
        Debug.Log("AutoClick!");
        Action();
        // For enemies the focus is cleared, so the next Update's raycast recognizes the same enemy
        // again and starts another fast auto-click. This repeats shots while the enemy stays in
        // view.
        if(_deselect == true) {
            Deselect();
        }
        yield return null;
    }


    void Recognize(Transform trans) {

        // Deselect runs first so the previous target's auto-click is stopped and its focus is
        // released before the new target is stored.
        if (lastRecognized != null) {
            Deselect();
        }


        lastRecognized = trans.gameObject;
        Interactable _Interactable = lastRecognized.GetComponent<Interactable>();

        //Search for Interactable in parent object structures
        if (_Interactable == null && lastRecognized.transform.parent != null) {
            _Interactable = lastRecognized.transform.parent.GetComponent<Interactable>();
        }

        if (_Interactable != null) {
            objWatchable objWatchableComponent = _Interactable.GetComponent<objWatchable>();
            // In VR auto-click mode, watchables get no focus feedback and no auto-click.
            if (objWatchableComponent && VRAutoClick) {
                //Do Nothing
            } else {
                Recognition(_Interactable);
            }
        } else {
            if (lastRecognized.tag == "Enemy") {
                // An armed player aims at the enemy with a negative-looking reticle, gets a fast
                // auto-click that deselects after firing, and auto-walk stops. An unarmed player
                // only gets the positive reticle, without the interact touch mode.
                if (_RightHand.armed == true) {
                    ReticleEnemy(true);
                    _RightHand.AimEnemy();
                    _RightHand.ShowHand();
                    if(VRAutoClick) {
                        CRAutoClick = StartCoroutine(AutoClick(true, true));
                    }
                    if(myAutoWalk != null) {
                        myAutoWalk.allowMovement = false;
                        if (myAutoWalk.moveForward == true) {
                            myAutoWalk.SetMove(false);
                        }
                    }

                } else {
                    ReticlePositive(false);
                }
            }
        }
    }


    /// <summary>
    /// Stored so Action and Deselect can reach the Interactable even when it sits on the hit
    /// object's parent.
    /// </summary>
    void Recognition(Interactable _Interactable) {
        _LastRecognizedInteractable = _Interactable;
        _LastRecognizedInteractable.ReticleFocus();

        bool useVR = false;
        if(_Settings) {
            useVR = _Settings.useVR;
        }

        //VR Autoclick
        if (useVR == true) {
            if (VRAutoClick == true) {
                CRAutoClick = StartCoroutine(AutoClick(false, false));
            }

            //VR Disable Autowalk during interaction
            if (myAutoWalk != null && _Interactable.interactOnCollision == false) {
                myAutoWalk.allowMovement = false;
                if(myAutoWalk.moveForward == true) {
                    myAutoWalk.SetMove(false);
                }
            }
        }

        // if interactable is locked
        if (_Interactable.locked) {
            //if it depends on an item
            if (_Interactable.dependOnItem) {
                //if player has the item
                gotItem = CheckInvForItem(_Interactable.itemName);
                if (gotItem) {
                    if (myUnderline) {
                        myUnderline.UpdateText(_Interactable._UnlockText); //Update Underline text
                    }
                    ReticlePositive(true);
                    if (_LeftHand) {
                        _LeftHand.Animation_Push();
                        _LeftHand.ShowHand();
                    }

                } else {
                    if (myUnderline) {
                        myUnderline.UpdateText(_Interactable._Name); //Update Underline text
                    }
                    ReticleNegative();
                }
            } else if (_Interactable.stageNumber == _Management.Stage) {
                if (myUnderline) {
                    myUnderline.UpdateText(_Interactable._UnlockText); //Update Underline text
                }
                ReticlePositive(true);
                if (_LeftHand) {
                    _LeftHand.Animation_Push();
                    _LeftHand.ShowHand();
                }
            } else {
                if (myUnderline) {
                    myUnderline.UpdateText(_Interactable._Name); //Update Underline text
                }
                ReticleNegative();
            }

            // if interactable is unlocked
        } else {
            if (myUnderline) {
                myUnderline.UpdateText(_Interactable._Name); //Update Underline text
            }
            // Objects that interact on collision show the positive reticle without the push
            // animation or the interact touch mode.
            if (_Interactable.interactOnCollision == false) {
                ReticlePositive(true);
                if (_LeftHand) {
                    _LeftHand.Animation_Push();
                    _LeftHand.ShowHand();
                }
            } else {
                ReticlePositive(false);
            }
        }

        if (myUnderline) {
            myUnderline.ShowText();
        }
    }

    /// <summary>
    /// Transform.Find matches a direct child of the tray by exact name, or a path if the name
    /// contains '/'. Holding an item therefore means having a child with that name under the tray.
    /// </summary>
    bool CheckInvForItem(string UnlockItem) {
        Transform itemFind = _ItemTray.Find(UnlockItem);
        if (itemFind != null) {
            return true;
        } else {
            return false;
        }
    }

    void ReticleNegative() {
        if (_ReticleSprite != null) {
            _ReticleSprite.NegativeReticle();
        }
    }
    void ReticlePositive(bool _ShowHand) {
        if (_ReticleSprite != null) {
            _ReticleSprite.PositiveReticle();
        }
        if(_ShowHand && _TouchControls)
            _TouchControls.Mode_Interact();
    }

    /// <summary>
    /// Uses the negative reticle look but still switches touch controls to interact mode, unlike
    /// ReticleNegative.
    /// </summary>
    void ReticleEnemy(bool _ShowHand) {
        if (_ReticleSprite != null) {
            _ReticleSprite.NegativeReticle();
        }
        if (_ShowHand && _TouchControls)
            _TouchControls.Mode_Interact();
    }

    void ReticleIdle() {
        if (_ReticleSprite != null) {
            _ReticleSprite.IdleReticle();
        }

        if (_LeftHand)
            _LeftHand.HideHand();
        _RightHand.HideHand();

        // While watching, the touch controls stay in watching mode instead of returning to
        // standard.
        if(_TouchControls && !_Watching)
            _TouchControls.Mode_Standard();
    }

    void ReticleHighlight() {
        if (_ReticleSprite != null) {
            _ReticleSprite.IdleReticle();
        }
    }

    /// <summary>
    /// Switches touch controls to watching mode as well as hiding the sprite.
    /// </summary>
    void ReticleHide() {
        if (_ReticleSprite != null) {
            _ReticleSprite.HideReticle();
        }
        if(_TouchControls)
            _TouchControls.Mode_Watching();
    }

    void ReticleShow() {
        if (_ReticleSprite != null) {
            _ReticleSprite.ShowReticle();
        }
    }

    /// <summary>
    /// Makes auto-click waits effectively zero and limits the raycast to the Tool and Ignore Player
    /// layers while paused.
    /// </summary>
    public void ModForPauseEnter() {
        speed *= 1000000f;
        _ReticleSprite.ModReticleVRPause();
        layerMasks = LayerMask.GetMask("Tool", "Ignore Player");
    }

    public void ModForPauseExit() {
        speed /= 1000000f;
        _ReticleSprite.ModReticleVRNormal();
        layerMasks = LayerMask.GetMask("Default", "Enemies", "Tool", "Ignore Player");
    }

    /// <summary>
    /// Cleanup runs only if something was recognized. The underline is hidden in every case.
    /// </summary>
    void Deselect() {
        if (lastRecognized) {
            if(CRAutoClick != null) {
                StopCoroutine(CRAutoClick);
            }
            
            if (_LastRecognizedInteractable) {
                _LastRecognizedInteractable.ReticleDeFocus();
                _LastRecognizedInteractable = null;
            }

            lastRecognized = null;
            ReticleIdle();

            if (myAutoWalk != null) {
                myAutoWalk.allowMovement = true;
            }
        }

        if (myUnderline != null) {
            myUnderline.HideText();
        }
    }


    public void DisableMovement() {
        _Player.DisableControls(false);
    }

    public void EnableMovement() {
        _Player.EnableControls();
    }


    /// <summary>
    /// Moves the camera's parent to the target's world position and turns it 180 degrees about its
    /// local y axis. For example, a local yaw of 30 becomes 210. The prior local pose is saved for
    /// FixedCamOff, and any held pickup is hidden.
    /// </summary>
    public void FixedCam(Transform _nextTransform) {
        Debug.Log("FixedCam");
        DisableMovement();

        if(_objPickup)
            _objPickup.Hide();

        Vector3 _TargetPosition = _nextTransform.position;

        Transform _TransParent = Camera.main.transform.parent;
        // The head's local position and rotation are saved so FixedCamOff can restore them.
        _HeadPosition = _TransParent.transform.localPosition;
        _HeadRotation = _TransParent.transform.localRotation;

        _TransParent.transform.position = _TargetPosition;
        Vector3 euler = _TransParent.transform.localEulerAngles;
        euler.y += 180f;
        _TransParent.transform.localEulerAngles = euler;

        fixedCam = true;
    }

    /// <summary>
    /// Restores the saved local pose of the camera's parent, shows the held pickup again and
    /// re-enables movement. Clearing fixedCam makes the next Action on a camera-move object enter
    /// again.
    /// </summary>
    public void FixedCamOff() {
        Debug.Log("ExitFixedCam");

        Transform _TransParent = Camera.main.transform.parent;
        _TransParent.transform.localPosition = _HeadPosition;
        _TransParent.transform.localRotation = _HeadRotation;

        if (_objPickup)
            _objPickup.Show();

        EnableMovement();
        fixedCam = false;
    }


    void RotateLookObject() {
        // Spins the object about its own up axis at 35 degrees per second.
        carriedObject.transform.RotateAround(carriedObject.transform.position, carriedObject.transform.up, Time.deltaTime * 35f);
    }

    /// <summary>
    /// Freezes the player, hides both reticles and moves the object into the watch slot. Its
    /// original parent and local pose are saved so DropLookObject and FixedUpdate can put it back.
    /// </summary>
    void LookAtObject(Transform trans) {

        _Player.DisableControls(false);

        _Reticle.HideReticle();
        ReticleHide();

        _Watching = true;
        carriedObject = trans;


        _WatchOriginalParent = trans.parent;
        origPickPos = trans.localPosition;
        origPickRot = trans.localRotation;


        carriedObject.SetParent(_WatchSlot);

        // Reading Renderer.material gives this renderer its own material instance. Only the first
        // renderer found is tinted and later restored.
        Renderer _Renderer = carriedObject.GetComponentInChildren<Renderer>();
        if (_Renderer) {
            _OriginalPickupObjectColor = _Renderer.material.color;
            _Renderer.material.color = new Color32(240, 240, 240, 255);
        }

        // Layer 5 is Unity's built-in UI layer. The foreach covers direct children only:
        // InteractionHint children have their renderer hidden instead, and deeper descendants keep
        // their layers.
        carriedObject.gameObject.layer = 5;
        foreach (Transform child in carriedObject) {
            if(child.tag != "InteractionHint") {
                child.gameObject.layer = 5;
            } else {
                Renderer _TransRend = child.gameObject.GetComponentInChildren<Renderer>();
                if (_TransRend) {
                    _TransRend.enabled = false;
                }
            }
        }

        carriedObject.localRotation = Quaternion.identity;

        // Narrows the vignette while watching. For example, a begin radius of 0.166 becomes 0.0166
        // and an expand radius of 1.34 becomes about 1.21.
        if(_SRPostProcessing) {
            _SRPostProcessing.settings.vignetteBeginRadius = _SRPostProcessing.settings.vignetteBeginRadius /10;
            _SRPostProcessing.settings.vignetteExpandRadius = _SRPostProcessing.settings.vignetteExpandRadius * 0.9f;
        }

        // Starts the delay that keeps Action from dropping the object during its first 0.7
        // seconds.
        StartCoroutine(Delay());
    }

    /// <summary>
    /// Returns the object to its original parent and restores its colour, controls and reticle. The
    /// vignette is set to fixed values.
    /// </summary>
    void DropLookObject() {
        rotateOnPickup = false;

        carriedObject.SetParent(_WatchOriginalParent);

        Renderer _Renderer = carriedObject.GetComponentInChildren<Renderer>();
        if (_Renderer) {
            _Renderer.material.color = _OriginalPickupObjectColor;
        }

        _Player.EnableControls();

        if (_TouchControls)
            _TouchControls.Mode_Standard();

        _Reticle.ShowReticle();

        // A running drop routine is stopped before a new one starts, so only one restores layers
        // and clears carriedObject.
        if (_DropLookObjectRoutine != null)
            StopCoroutine(_DropLookObjectRoutine);

        _DropLookObjectRoutine = StartCoroutine(DropLookObjectRoutine());

        if (_SRPostProcessing) {
            _SRPostProcessing.settings.vignetteBeginRadius = 0.166f;
            _SRPostProcessing.settings.vignetteExpandRadius = 1.34f;
        }
    }


    IEnumerator DropLookObjectRoutine() {
        // Clearing _Watching right away lets FixedUpdate ease the object back. Action does nothing
        // during the wait, because carriedObject is still set but _Watching is false.
        _Watching = false;
        Deselect();
        yield return new WaitForSeconds(0.7f);
        // Layer 0 is Default. The direct children are reverted the same way LookAtObject changed
        // them, and clearing carriedObject lets recognition resume.
        carriedObject.gameObject.layer = 0;
        foreach (Transform child in carriedObject) {
            if (child.tag != "InteractionHint") {
                child.gameObject.layer = 0;
            } else {
                Renderer _TransRend = child.gameObject.GetComponentInChildren<Renderer>();
                if (_TransRend) {
                    _TransRend.enabled = true;
                }
            }
        }
        carriedObject = null;
        yield return null;
    }


    IEnumerator Delay() {
        _LookObjDropable = false;
        yield return new WaitForSeconds(0.7f);
        _LookObjDropable = true;
        yield return null;
    }


    /// <summary>
    /// The object must carry objPickup, which is used without a null check. It is snapped to the
    /// slot's origin with the given local angles.
    /// </summary>
    void PickupObject(Transform trans, Vector3 _EulerAngles) {
        _Pickup = true;

        _PickupObject = trans;
        _PickupObject.SetParent(_PickupSlot);

        _objPickup = _PickupObject.GetComponent<objPickup>();
        _objPickup.SetLayerUI();
        _objPickup.EnableIsTrigger();

        _PickupObject.localPosition = Vector3.zero;
        _PickupObject.localEulerAngles = _EulerAngles;
    }

    void DropObject() {

        // The drop only happens when no Default or Door collider lies between the camera and the
        // object and the object overlaps nothing. Otherwise it stays held without feedback.
        LayerMask mask = LayerMask.GetMask("Default", "Door");
        bool _lineBlocked = Physics.Linecast(cam.transform.position, _objPickup.transform.position, mask);
        if(_lineBlocked == false && _objPickup._CollisionCount == 0) {
            // If no Pickupables object was found, _PickupParent is null and the object moves to
            // the scene root.
            _PickupObject.SetParent(_PickupParent);
            _objPickup.DisableIsTrigger();
            _objPickup.SetLayerStandard();

            _PickupObject = null;
            _objPickup = null;
            _Pickup = false;
        }
    }

    public void Action() {
        // A watched object takes priority, and the click only drops it after the 0.7-second delay.
        if (carriedObject != null) {
            if(_LookObjDropable && _Watching) {
                DropLookObject();
            }
        } else if (lastRecognized != null) {
            // The component checks below are independent. An object carrying several components
            // triggers each of them in this order.
            Interactable _Interactable = _LastRecognizedInteractable;
            if (_Interactable) {
                if (_Interactable.interactOnCollision == false) {
                    Debug.Log("Interactions:Interact");
                    _Interactable.Action();
                }
            }

            // Watchable, pickup and the later components are looked up only on the hit object
            // itself, not on its parent.
            objWatchable _TransformObjWatchable = lastRecognized.GetComponent<objWatchable>();
            if (_TransformObjWatchable) {
                Debug.Log("Interactions:LookUp");
                LookAtObject(_TransformObjWatchable.transform);
                rotateOnPickup = _TransformObjWatchable.rotateOnPickup;
            }

            objPickup _TransformPickup = lastRecognized.GetComponent<objPickup>();
            if (_TransformPickup) {
                // While something is already held, clicking another pickupable drops the held
                // object instead of taking the new one.
                if(_Pickup == false) {
                    Debug.Log("Interactions:PickUp");
                    PickupObject(_TransformPickup.transform, _TransformPickup._PickupEulerAngles);
                } else {
                    DropObject();
                }
            }

            objCameraMove _TransformCameraMove = lastRecognized.GetComponent<objCameraMove>();
            if (_TransformCameraMove) {
                if(fixedCam == false) {
                    FixedCam(_TransformCameraMove._CamTransform);
                } else {
                    FixedCamOff();
                }
                
            }

            objCrouch _TransCrouch = lastRecognized.GetComponent<objCrouch>();
            if (_TransCrouch) {
                _Player.CrouchTeleport(_TransCrouch.StandPosition.position, _TransCrouch.CrouchPosition.position, _TransCrouch.modifyYPositionForStand, _TransCrouch.modifyYPositionForCrouch);
            }

            objTeleporter _TransTeleporter = lastRecognized.GetComponent<objTeleporter>();
            if (_TransTeleporter) {
                _Player.SetNewPosition(_TransTeleporter.targetPosition, _TransTeleporter.modifyYPosition);
            }

            objAmmo _TransAmmo = lastRecognized.GetComponent<objAmmo>();
            if (_TransAmmo) {
                _RightHand.AddAmmo(_TransAmmo._AmmunitionAmount);
                _RightHand.Animation_Reload();
            }

            Enemy _Enemy = lastRecognized.GetComponent<Enemy>();
            if (_Enemy) {
                // A hit removes 1 from the enemy.
                bool _Hit = _RightHand.Shoot(_Enemy);
                if (_Hit)
                    _Enemy.GetHit(1);
            }
        } else if (_PickupObject != null) {
            if (_Pickup)
                DropObject();
        }
    }
}
