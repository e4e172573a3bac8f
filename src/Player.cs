/*
 * Holds the player's health, stance and presentation state. GetHit scales damage by difficulty,
 * lowers HP, and layers three damage overlays and a heartbeat. HealthRegain, started once in
 * Awake, restores one HP every 10 seconds and removes those layers in reverse, and reaching zero
 * HP triggers death through the Stages component. Screen fades, crouching, teleports and switching
 * RBCharacterController on and off are exposed for other scripts, and one InitControls method
 * selects the input mode and its movement component. Awake finds children by fixed names, so the
 * Body, UpperBody, Interface and FXCanvas hierarchy must exist.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    RBCharacterController _RBCC;
    CharacterController _CC;
    GameObject _Interface;

    // healthpoints
    public int HP = 4;
    // alive
    private bool alive = true;

    // death sounds **
    public AudioClip DeathSound;
    /// <summary>
    /// One of these three clips is picked at random for each non-fatal hit.
    /// </summary>
    public AudioClip HitSound1;
    public AudioClip HitSound2;
    public AudioClip HitSound3;
    public AudioSource _Voice;
    /// <summary>
    /// _Heartbeat starts on the first damage level and gains 0.2 volume per deeper level;
    /// HealthRegain takes it back down.
    /// </summary>
    public AudioSource _Heartbeat;


    /// <summary>
    /// These two are assigned only when a Settings object exists with useVR off, so in VR or
    /// without Settings they stay null and the code that uses them checks for that.
    /// </summary>
    private Animator playrAnimator;
    private Animator camAnimator;

    private Animator leftHandAnimator;
    private Animator rightHandAnimator;

    public bool isMoving = false;
    public bool headBobbing = false;
    // the camera
    private Camera cam;
    public Image scareImage;
    /// <summary>
    /// Touch-control root, assigned in the same non-VR branch of Awake as the body animators.
    /// </summary>
    private GameObject ETCgo;

    // is the player standing
    bool _IsStanding=true;
    /// <summary>
    /// Controller height while crouched; the head is moved to a fixed local y of 0.4 independently
    /// of this value.
    /// </summary>
    public float _CrouchHeight=0.4f;
    /// <summary>
    /// Captured in Awake, together with the head's initial local y, so Stand can restore both after
    /// Crouch.
    /// </summary>
    float _StandHeight;
    Transform _HeadTransform;
    float _InitialYHeadPosition;

    // extern
    Interactions _Interactions;
    Settings _Settings;

    private RaycastHit hit;
    ImageFade _DmgFX1;
    ImageFade _DmgFX2;
    ImageFade _DmgFX3;

    // stuff for OVR
    OVRScreenFade[] _ScreenFades;

    Reticle _Reticle;
    ReticleSprite _ReticleSprite;

    void Awake()
    {
        cam = Camera.main;
        // The camera's parent acts as the head: crouching moves it and OculusMovement rotates it
        // for snap turns.
        _HeadTransform = cam.transform.parent;
        Transform _Body = this.transform.Find("Body");
        Transform _UpperBody = _Body.Find("UpperBody");
        Transform _Head = _UpperBody.Find("Head");

        _Interface = this.transform.Find("Interface").gameObject;

        _CC = GetComponent<CharacterController>();
        _RBCC = GetComponent<RBCharacterController>();

        _InitialYHeadPosition = this._HeadTransform.transform.localPosition.y;
        _StandHeight = _CC.height;

        // setting fx for damage indication
        Transform _FXCanvas = cam.transform.Find("FXCanvas");
        _DmgFX1 = _FXCanvas.Find("Damage1").GetComponent<ImageFade>();
        _DmgFX2 = _FXCanvas.Find("Damage2").GetComponent<ImageFade>();
        _DmgFX3 = _FXCanvas.Find("Damage3").GetComponent<ImageFade>();

        _ScreenFades = GetComponentsInChildren<OVRScreenFade>();
        _Reticle = GetComponentInChildren<Reticle>();
        _ReticleSprite = _Reticle.GetComponentInChildren<ReticleSprite>();


        _Interactions = GetComponentInChildren<Interactions>();

        // Settings is optional here; without it GetHit skips difficulty scaling.
        GameObject SettingsGO = GameObject.FindGameObjectWithTag("Settings");
        if (SettingsGO != null)
            _Settings = SettingsGO.GetComponent<Settings>();

        if (_Settings && !_Settings.useVR)
        {
            playrAnimator = _Body.GetComponent<Animator>();
            camAnimator = _UpperBody.GetComponent<Animator>();
            ETCgo = this.transform.Find("Interface").Find("TouchControls").gameObject;
        }

        leftHandAnimator = _UpperBody.Find("LeftArm").Find("LeftHand").GetComponent<Animator>();
        rightHandAnimator = _UpperBody.Find("RightArm").Find("RightHand").GetComponent<Animator>();

        // Runs for the whole life of this component; see HealthRegain.
        StartCoroutine(HealthRegain()); // starting the health regaining
    }

    public void WakeEnd() // Touchcontrols appear after awake-event
    {
        ETCgo.SetActive(true);
    }

    void Update()
    {
        if (alive)
        {
            // Animation playback follows actual speed at half rate, e.g. 2.9 units per second
            // plays at 1.45.
            float _speed = _CC.velocity.magnitude;

            if (isMoving)
            {
                if (playrAnimator != null)
                    playrAnimator.speed = _speed / 2;
                if (camAnimator != null)
                    camAnimator.speed = _speed / 2;

                leftHandAnimator.speed = _speed / 2;
                rightHandAnimator.speed = _speed / 2;

            }
        }
    }


    public void StartMoving()
    {
        isMoving = true;

        // playrAnimator and camAnimator are assigned together in Awake, so checking one covers
        // both.
        if (playrAnimator)
        {
            playrAnimator.CrossFade("Motion", 0.06f);
            camAnimator.CrossFade("Motion", 0.06f);
        }
        leftHandAnimator.CrossFade("Motion", 0.06f);
        rightHandAnimator.CrossFade("Motion", 0.06f);

    }

    public void StopMoving()
    {
        isMoving = false;

        if (playrAnimator)
        {
            playrAnimator.CrossFade("Idle", 0.1f);
            camAnimator.CrossFade("Idle", 0.1f);
        }
        leftHandAnimator.CrossFade("Idle", 0.1f);
        rightHandAnimator.CrossFade("Idle", 0.1f);
    }

    /// <summary>
    /// Each fade sets fadeTime before starting: 1 s for CloseEyes and OpenEyes, 0.1 s for the Fast
    /// pair used by snap turns. Closing also hides the reticle and opening shows it.
    /// </summary>
    public void CloseEyes()
    {
        // For OVR
        foreach (OVRScreenFade _OVRScreenFade in _ScreenFades)
        {
            _OVRScreenFade.fadeTime = 1f;
            _OVRScreenFade.FadeOut();
        }
        _Reticle.HideReticle();
    }

    public void CloseEyesFast()
    {
        // For OVR
        foreach (OVRScreenFade _OVRScreenFade in _ScreenFades)
        {
            _OVRScreenFade.fadeTime = 0.1f;
            _OVRScreenFade.FadeOut();
        }
        _Reticle.HideReticle();
    }

    public void OpenEyes()
    {
        // For OVR
        foreach (OVRScreenFade _OVRScreenFade in _ScreenFades)
        {
            _OVRScreenFade.fadeTime = 1f;
            _OVRScreenFade.FadeIn();
        }

        _Reticle.ShowReticle();
    }

    public void OpenEyesFast()
    {
        // For OVR
        foreach (OVRScreenFade _OVRScreenFade in _ScreenFades)
        {
            _OVRScreenFade.fadeTime = 0.1f;
            _OVRScreenFade.FadeIn();
        }

        _Reticle.ShowReticle();
    }

    /// <summary>
    /// After the call _IsStanding describes the new stance, which CrouchTeleportRoutine reads to
    /// pick a target.
    /// </summary>
    public void SwitchStanding()
    {
        if (!_IsStanding)
        {
            Stand();
            _IsStanding = true;
            return;
        }

        Crouch();
        _IsStanding = false;
        
    }

    /// <summary>
    /// With _ModifyYPosition false only x and z change: from y 1.2, target (5, 0, 3) becomes (5,
    /// 1.2, 3).
    /// </summary>
    public void SetNewPosition(Vector3 _NextPosition, bool _ModifyYPosition)
    {
        if (_ModifyYPosition)
        {
            this.transform.position = _NextPosition;
        } else
        {
            _NextPosition.y = this.transform.position.y;
            this.transform.position = _NextPosition;
        }
    }

    void Crouch()
    {
        _HeadTransform.localPosition = new Vector3(0f, 0.4f, 0f);
        _CC.height = _CrouchHeight;
    }
    
    void Stand()
    {
        _HeadTransform.localPosition = new Vector3(0f, _InitialYHeadPosition, 0f);
        _CC.height = _StandHeight;
    }

    public void CrouchTeleport(Vector3 _StandPosition, Vector3 _CrouchPosition, bool _ModifyYForStand, bool _ModifyYForCrouch)
    {
        StartCoroutine(CrouchTeleportRoutine(_StandPosition, _CrouchPosition, _ModifyYForStand, _ModifyYForCrouch));
    }


    /// <summary>
    /// Controls are disabled with the interface left visible and the screen fades for 1 s. While it
    /// is dark the stance flips and the player moves to the position for the new stance; after a 1
    /// s fade in, controls return, so the sequence lasts about 2 s.
    /// </summary>
    IEnumerator CrouchTeleportRoutine(Vector3 _StandPosition, Vector3 _CrouchPosition, bool _ModifyYForStand, bool _ModifyYForCrouch)
    {
        DisableControls(false);
        CloseEyes();
        yield return new WaitForSeconds(1f);

        SwitchStanding();

        if (_IsStanding)
        {
            SetNewPosition(_StandPosition, _ModifyYForStand);
        } else
        {
            SetNewPosition(_CrouchPosition, _ModifyYForCrouch);
        }

        OpenEyes();
        yield return new WaitForSeconds(1f);

        EnableControls();
        yield return null;
    }

    public void GetHit(int _Strength)
    {
        if (alive)
        {
            if (_Settings)
            {
                // Hard adds 1 to every hit, while easy removes 1 only from hits above 1, so a hit
                // of 1 stays 1. Example: a hit of 2 deals 3 on hard and 1 on easy.
                if (_Settings.difficulty == 3) // hard
                {
                    _Strength += 1;
                }
                else if (_Settings.difficulty == 1 && _Strength > 1) // easy
                {
                    _Strength -= 1;
                }
            }

            HP = HP - _Strength;

            // Setting alive false makes later hits do nothing and keeps HealthRegain from starting
            // another wait. All overlays go fully opaque, the slow fade runs, and the Death
            // coroutine of the Stages component on the object tagged Management is started.
            if (HP <= 0)
            {
                alive = false;
                DisableControls(false);
                _Voice.PlayOneShot(DeathSound);
                _Heartbeat.Stop();

                if (_DmgFX1)
                    _DmgFX1.SetAlpha(1f);
                if (_DmgFX2)
                    _DmgFX2.SetAlpha(1f);
                if (_DmgFX3)
                    _DmgFX3.SetAlpha(1f);

                if (playrAnimator)
                {
                    playrAnimator.speed = 1.0f;
                    playrAnimator.CrossFade("CamDeath", 0.2f);
                }
                CloseEyes();

                StartCoroutine(GameObject.FindGameObjectWithTag("Management").GetComponent<Stages>().Death());
            }
            else
            {
                //PLAYHIT-SOUND
                int _RandomSound = Random.Range(0, 3);

                // Random.Range with int arguments excludes the upper bound, so 0, 1 and 2 are
                // equally likely.
                if (_RandomSound == 0)
                    _Voice.PlayOneShot(HitSound1);
                else if (_RandomSound == 1)
                    _Voice.PlayOneShot(HitSound2);
                else 
                    _Voice.PlayOneShot(HitSound3);

                // Each lower HP level adds an overlay and 0.2 heartbeat volume, and HealthRegain
                // removes them in reverse order. Every level the hit crossed runs, from the HP
                // before the hit down to the HP after it.
                if (HP <= 3 && HP + _Strength > 3)
                {
                    // A hit can pass several levels at once: from HP 4 a hit of 3 leaves HP 1,
                    // which enters this block and both below it, raising the heartbeat by 0.4 in
                    // total.
                    _DmgFX1.FadeIn();
                    _Heartbeat.Play();
                }
                if (HP <= 2 && HP + _Strength > 2)
                {
                    _DmgFX2.FadeIn();
                    _Heartbeat.volume = _Heartbeat.volume + 0.2f;
                }
                if (HP <= 1 && HP + _Strength > 1)
                {
                    _DmgFX3.FadeIn();
                    _Heartbeat.volume = _Heartbeat.volume + 0.2f;
                }
            }
        }

        
    }
    
    /// <summary>
    /// Polls every frame; when alive and HP is 3 or less it waits 10 s and adds one HP, then undoes
    /// the level just left. Reaching 2 removes overlay 3, reaching 3 removes overlay 2, and
    /// reaching 4 stops the heartbeat and removes overlay 1. From HP 1, full health returns after
    /// 30 s without further hits.
    /// </summary>
    IEnumerator HealthRegain()
    {
        while (true)
        {
            if (HP <= 3 && alive)
            {
                yield return new WaitForSeconds(10);
                
                HP += 1;
                //clear fx
                if (HP == 2)
                {
                    _Heartbeat.volume = _Heartbeat.volume - 0.2f;
                    //stop damage FX3!
                    if (_DmgFX3)
                        _DmgFX3.FadeOut();
                }
                if (HP == 3)
                {
                    _Heartbeat.volume = _Heartbeat.volume - 0.2f;
                    //stop damage FX2!
                    if (_DmgFX2)
                        _DmgFX2.FadeOut();
                }
                if (HP == 4)
                {
                    _Heartbeat.Stop();
                    //stop damage FX1!
                    if (_DmgFX1)
                        _DmgFX1.FadeOut();
                }
            }
            // Yields a frame on every pass so the endless loop never blocks when HP is above 3 or
            // the player is dead.
            yield return null;
        }
    }

    /// <summary>
    /// Sets isMoving without cross-fading, so Update resumes scaling animator speed from velocity.
    /// </summary>
    public void EnableControls()
    {      
        if (!_Interface.activeSelf)
        {
            _Interface.SetActive(true);
        }

        _RBCC.Enable();
        isMoving = true;
    }

    /// <summary>
    /// The interface is hidden only on request; StopMoving cross-fades every animator to Idle.
    /// </summary>
    public void DisableControls(bool _disableInterface)
    {
        if (_disableInterface)
        {
            _Interface.SetActive(false);
        }

        _RBCC.Disable();
        StopMoving();
    }

    /// <summary>
    /// Each InitControls method sets a distinct Interactions.InputMode from 0 to 5 and enables one
    /// movement component. Mode 0 uses ControllerMovement with EditorMouseLook added to the head.
    /// </summary>
    public void InitControlsDeveloper()
    {
        SleekRender.SleekRenderPostProcess _SRPostPro = GetComponentInChildren<SleekRender.SleekRenderPostProcess>();

        if (_SRPostPro)
            Destroy(_SRPostPro);

        _Interactions.InputMode = 0;
        ControllerMovement _ContrMov = GetComponent<ControllerMovement>();
        _ContrMov.enabled = true;
        _HeadTransform.gameObject.AddComponent<EditorMouseLook>();
    }
    
    public void InitControlsTouchscreen()
    {
        _Interactions.InputMode = 1;
        TouchMovement _TouchMov = GetComponent<TouchMovement>();
        _TouchMov.enabled = true;

        Transform _TouchControls = _Interface.transform.Find("TouchControls");

        if (_TouchControls)
        {
            _TouchControls.gameObject.SetActive(true);
        }
    }
    
    public void InitControlsVR()
    {
        SleekRender.SleekRenderPostProcess _SRPostPro = GetComponentInChildren<SleekRender.SleekRenderPostProcess>();

        if (_SRPostPro)
            Destroy(_SRPostPro);

        // Every VR mode destroys the camera's own Animator if present, so no Animator drives the
        // camera itself.
        Animator _CamAnimatorIdle = cam.GetComponent<Animator>();

        if (_CamAnimatorIdle)
            Destroy(_CamAnimatorIdle);


        _Interactions.InputMode = 2;
        VRMovement _VRMov = GetComponent<VRMovement>();
        _VRMov.enabled = true;
        _VRMov.UseTouchButton = false;

        // Only mode 2 slows the reticle sprite, dividing its speed by 3.5, e.g. 7 becomes 2.
        _ReticleSprite.speed /= 3.5f;

        Transform _VRMenu = _Interface.transform.Find("VRMenu");

        if (_VRMenu)
        {
            _VRMenu.gameObject.SetActive(true);
        }
    }

    public void InitControlsVRTouch()
    {
        SleekRender.SleekRenderPostProcess _SRPostPro = GetComponentInChildren<SleekRender.SleekRenderPostProcess>();

        if (_SRPostPro)
            Destroy(_SRPostPro);

        Animator _CamAnimatorIdle = cam.GetComponent<Animator>();

        if (_CamAnimatorIdle)
            Destroy(_CamAnimatorIdle);

        _Interactions.InputMode = 3;
        VRMovement _VRMov = GetComponent<VRMovement>();
        _VRMov.enabled = true;
        _VRMov.UseTouchButton = false;

        Transform _VRMenu = _Interface.transform.Find("VRMenu");

        if (_VRMenu)
        {
            _VRMenu.gameObject.SetActive(true);
        }
    }

    public void InitControlsVRGamepad()
    {
        SleekRender.SleekRenderPostProcess _SRPostPro = GetComponentInChildren<SleekRender.SleekRenderPostProcess>();

        if (_SRPostPro)
            Destroy(_SRPostPro);

        Animator _CamAnimatorIdle = cam.GetComponent<Animator>();

        if (_CamAnimatorIdle)
            Destroy(_CamAnimatorIdle);


        _Interactions.InputMode = 4;
        ControllerMovement _ContrMov = GetComponent<ControllerMovement>();
        _ContrMov.enabled = true;
        // With damping on, RBCharacterController halves sideways force and divides backward force
        // by 3.
        _RBCC._dampXMovement = true;

        // A configured yAxis selects analog axes with their inversion flags; otherwise the four
        // direction buttons are copied. Fire buttons are copied in both cases.
        if (_Settings.yAxis != null)
        {
            _ContrMov.useAxis = true;

            _ContrMov.xAxis = _Settings.xAxis;
            _ContrMov.xAxisInv = _Settings.xAxisInv;

            _ContrMov.yAxis = _Settings.yAxis;
            _ContrMov.yAxisInv = _Settings.yAxisInv;
        }
        else
        {
            _ContrMov.useAxis = false;

            _ContrMov.btnUp = _Settings.btnUp;
            _ContrMov.btnLeft = _Settings.btnLeft;
            _ContrMov.btnDown = _Settings.btnDown;
            _ContrMov.btnRight = _Settings.btnRight;

        }

        _ContrMov.btnFire1 = _Settings.btnFire1;
        _ContrMov.btnFire2 = _Settings.btnFire2;

        Transform _VRMenu = _Interface.transform.Find("VRMenu");

        if (_VRMenu)
        {
            _VRMenu.gameObject.SetActive(true);
        }
    }

    public void InitControlsOculusVR()
    {
        SleekRender.SleekRenderPostProcess _SRPostPro = GetComponentInChildren<SleekRender.SleekRenderPostProcess>();

        if (_SRPostPro)
            Destroy(_SRPostPro);

        Animator _CamAnimatorIdle = cam.GetComponent<Animator>();

        if (_CamAnimatorIdle)
            Destroy(_CamAnimatorIdle);


        _Interactions.InputMode = 5;
        OculusMovement _OculusMov = GetComponent<OculusMovement>();
        _OculusMov.enabled = true;
        // Oculus mode uses the same damping as the gamepad mode, with OculusMovement feeding the
        // input.
        _RBCC._dampXMovement = true;

        Transform _VRMenu = _Interface.transform.Find("VRMenu");

        if (_VRMenu)
        {
            _VRMenu.gameObject.SetActive(true);
        }
    }
}
