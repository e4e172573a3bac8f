/*
 * Turns the Oculus primary touchpad into movement for RBCharacterController. Each frame Update
 * reads touch and click, snaps the axis values and passes them to Move, which only stores them for
 * the controller's own Update. A click near the left or right edge starts a 45-degree snap turn of
 * the camera's parent, hidden behind Player's fast eye fade, and a centre click toggles between
 * run and walk speed. The wait flag, set by the turn coroutines, zeroes movement until the turn
 * finishes.
 */
using UnityEngine;
using System.Collections;

public class OculusMovement : MonoBehaviour
{
    // character control through the headset touchpad
    private RBCharacterController _RBCC;
    private Player _Player;

    [HideInInspector]
    public bool active=true;

    bool _isRunning = false;

    Coroutine _TurnLeftRoutine;
    Coroutine _TurnRightRoutine;

    bool wait;

    // movement direction
    Vector3 moveDirection = Vector3.zero;
    Vector2 _WaitPosition;

    void Start()
    {
        // get the controller and store it in _RBCC
        _RBCC = GetComponent<RBCharacterController>();
        _Player = GetComponent<Player>();
    }

    void Update() 
    {
        OVRInput.Update();

        // only check for input, when the controller is active
        if (_RBCC.active)
        {
            bool move = false;
            bool clicked = false;
            if (OVRInput.Get(OVRInput.Touch.PrimaryTouchpad))
            {
                move = true;
            }
            if (OVRInput.GetDown(OVRInput.Button.PrimaryTouchpad))
            {
                clicked = true;
            }

            // While a turn runs, or with no touch and no click, the else branch resets the
            // direction to zero so the character stops instead of keeping the last input.
            if ((active && move && !wait) || (active && clicked && !wait))
            {

                Vector2 Direction = OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad);

                // Values within ±0.1 become 0, values past ±0.55 become ±1, and the middle stays
                // as read. Example: (0.05, 0.7) becomes (0, 1), and (0.3, -0.6) becomes (0.3, -1).
                if (Direction.x < 0.1f && Direction.x > -0.1f)
                {
                    Direction.x = 0;
                }

                if (Direction.y < 0.1f && Direction.y > -0.1f)
                {
                    Direction.y = 0;
                }

                if (Direction.x > 0.55f)
                {
                    Direction.x = 1;
                }
                if (Direction.x < -0.55f)
                {
                    Direction.x = -1;
                }

                if (Direction.y > 0.55f)
                {
                    Direction.y = 1;
                }
                if (Direction.y < -0.55f)
                {
                    Direction.y = -1;
                }

                // Edge clicks have already been snapped to ±1, so x = -1 turns left and x = 1
                // turns right. Any other click flips _isRunning and the speed with it.
                if (clicked)
                {
                    if (Direction.x < -0.55f)
                    {
                        TurnLeft();
                    }
                    else if (Direction.x > 0.55f)
                    {
                        TurnRight();
                    }
                    else if (!_isRunning)
                    {
                        _RBCC.RunSpeed();
                        _isRunning = true;
                    }
                    else
                    {
                        _RBCC.WalkSpeed();
                        _isRunning = false;
                    }
                }

                // x is strafe and y is forward; RBCharacterController applies y along the
                // flattened camera forward.
                moveDirection.x = Direction.x ;
                moveDirection.y = Direction.y ;

            }
            else
            {
                moveDirection = Vector3.zero;
            }

            if (_RBCC.enabled)
                _RBCC.Move(moveDirection);
        }
    }

    void TurnLeft()
    {
        if (_TurnLeftRoutine == null)
        {
            StartCoroutine(TurnLeftCoroutine());
        }
    }

    void TurnRight()
    {
        if (_TurnRightRoutine == null)
        {
            StartCoroutine(TurnRightCoroutine());
        }
    }

    /// <summary>
    /// Sets wait, fades out over 0.1 s, subtracts 45 degrees from the camera parent's local y angle
    /// while the screen is dark, fades back in and clears wait 0.1 s later, so input is blocked for
    /// about 0.2 s.
    /// </summary>
    IEnumerator TurnLeftCoroutine()
    {
        wait = true;
        _Player.CloseEyesFast();
        yield return new WaitForSeconds(0.1f);
        Vector3 CamEul = Camera.main.transform.parent.localEulerAngles;
        CamEul.y -= 45f;
        Camera.main.transform.parent.localEulerAngles = CamEul;
        _Player.OpenEyesFast();
        yield return new WaitForSeconds(0.1f);
        wait = false;
        yield return null;
    }

    /// <summary>
    /// Mirror of TurnLeftCoroutine, adding 45 degrees instead.
    /// </summary>
    IEnumerator TurnRightCoroutine()
    {
        wait = true;
        _Player.CloseEyesFast();
        yield return new WaitForSeconds(0.1f);
        Vector3 CamEul = Camera.main.transform.parent.localEulerAngles;
        CamEul.y += 45f;
        Camera.main.transform.parent.localEulerAngles = CamEul;
        _Player.OpenEyesFast();
        yield return new WaitForSeconds(0.1f);
        wait = false;
        yield return null;
    }
}
