using UnityEngine;
using System.Collections;

public class RBCharacterController : MonoBehaviour
{
    // Speed values
    float _walkSpeed;
    float _runSpeed;
    float _actMaxSpeed;
    
    // acceleration the character can achieve
    public float _acceleration = 5.0f;
    // max speed the character can achieve
    public float _maxSpeed = 2.9f;
    // how much faster you can get, when you're running
    public float _addMaxSpeedRun = 0.7f;

    // distance to ground for isgrounded
    public float GroundDistance = 0.2f;

    // the direction the character is moved, set by the controller script
    Vector3 _MoveInput = Vector3.zero;

    // Layermask for indicating the ground
    public LayerMask Ground;
    // check if the character is on the ground
    [HideInInspector]
    public bool _isGrounded = true;
    // Gravity value
    public float _Gravity = -200f;

    // Charactercontroller
    CharacterController _CC;

    // External
    Vector3 _GroundCheckPosition;
    Player _Player;

    // platform vars
    public bool _onPlatform=false;

    // damping X movement
    public bool _dampXMovement=false; // only activate for roundabout

    // Active?
    public bool active = true;

    // Coroutines
    Coroutine FadeSpeedRoutine;

    void Awake()
    {
        _CC = GetComponent<CharacterController>();

        // setting the ground check position beneath the player's feet
        float _HalfHeight = _CC.height / 2;
        // The ground check point lies half the height minus 0.1 below the player's position, e.g.
        // 0.9 below for height 2; this offset is added to the current position each frame.
        _GroundCheckPosition = Vector3.zero;
        _GroundCheckPosition.y -= _HalfHeight - 0.1f;
        _Player = GetComponent<Player>();

        // Caps are taken from inspector values once: 2.9 walking and 2.9 + 0.7 = 3.6 running by
        // default.
        _walkSpeed = _maxSpeed;
        _runSpeed = _maxSpeed + _addMaxSpeedRun;

        SetSpeed(_walkSpeed);
    }

    void Update()
    {
        // only move if the controller is active
        if (active)
        {
            // checking, if the character is on the ground
            _isGrounded = Physics.CheckSphere(this.transform.position + _GroundCheckPosition, GroundDistance, Ground, QueryTriggerInteraction.Ignore);

            // calculating move force using the move direction with the acceleration
            Vector3 _MoveForce = Vector3.zero;
            _MoveForce.x = _MoveInput.x;
            _MoveForce.z = _MoveInput.y;
            // Full input gives 1 × 5 = 5, clamped to 2.9 walking or 3.6 running. Input 0.3 gives
            // 1.5, which stays under the cap.
            _MoveForce *= _acceleration;    

            // only reach max speed, don't go faster
            if (_MoveForce.magnitude > _actMaxSpeed)
            {
                _MoveForce = _MoveForce.normalized * _actMaxSpeed;
            }

            // Damping applies after the clamp: sideways halves and backward drops to a third, e.g.
            // -2.9 becomes about -0.97.
            if (_dampXMovement)
            {
                _MoveForce.x /= 2;
                if (_MoveForce.z < 0)
                    _MoveForce.z /= 3;
            }

            Camera _Cam = Camera.main;
            Vector3 _CamForward = _Cam.transform.forward;
            Vector3 _CamRight = _Cam.transform.right;

            // Flattening and renormalizing keeps ground speed the same when looking up or down.
            _CamForward.y = 0;
            _CamRight.y = 0;

            _CamForward.Normalize();
            _CamRight.Normalize();

            Vector3 _NextMove = (_CamForward * _MoveForce.z) + (_CamRight * _MoveForce.x);
                
            // adding gravity
            _NextMove.y += _Gravity;

            _CC.Move(_NextMove * Time.deltaTime);
        } else
        {
            _CC.Move(Vector3.zero);
        }
    }

    // function for using the controllerscript to set a movement
    public void Move(Vector3 _NewInput)
    {
        _MoveInput = _NewInput;
    }

    /// <summary>
    /// Stopping a running FadeSpeed keeps it from overwriting the new value.
    /// </summary>
    public void SetSpeed(float NewSpeed)
    {
        if (FadeSpeedRoutine != null)
            StopCoroutine(FadeSpeedRoutine);

        _actMaxSpeed = NewSpeed;
    }

    public void RunSpeed()
    {
        SetSpeed(_runSpeed);
    }

    public void WalkSpeed()
    {
        SetSpeed(_walkSpeed);
    }

    void OnTriggerStay(Collider other)
    {
        // Parents the player to a trigger tagged PlayerPlatform so it rides along. _onPlatform
        // prevents re-parenting each frame, and leaving sets the parent to null.
        if (other.tag == "PlayerPlatform" && !_onPlatform)
        {
            _onPlatform = true;
            this.transform.parent = other.transform;
            Debug.Log("OnPlatform");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "PlayerPlatform" && _onPlatform)
        {
            _onPlatform = false;
            this.transform.parent = null;
            Debug.Log("LeavePlatform");
        }
    }

    public void FadeToSpeed(bool walkSpeed, float aTime)
    {
        if (FadeSpeedRoutine != null)
            StopCoroutine(FadeSpeedRoutine);

        if (walkSpeed)
        {
            FadeSpeedRoutine = StartCoroutine(FadeSpeed(_walkSpeed, aTime));
        }
        else
        {
            FadeSpeedRoutine = StartCoroutine(FadeSpeed(_runSpeed, aTime));
        }
    }

    IEnumerator FadeSpeed(float aValue, float aTime)
    {
        float oldSpeed = _actMaxSpeed;

        // t reaches 1 after about aTime seconds, e.g. aTime 2 at 60 fps adds about 0.0083 per
        // frame.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            float _nextSpeed = Mathf.Lerp(oldSpeed, aValue, t);
            _actMaxSpeed = _nextSpeed;

            yield return null;
        }
        _actMaxSpeed = aValue;
    }

    public void Enable()
    {
        active = true;
    }

    public void Disable()
    {
        active = false;
    }
}
