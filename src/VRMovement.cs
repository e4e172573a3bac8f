/*
 * Drives a character controller from the main camera's pitch. Without the touch button, looking
 * down between 15 and 70 degrees starts forward movement and leaving that band stops it, while
 * Action toggles movement directly. A separate walk or run mode fades the speed: running between
 * 35 and 70 degrees, walking between 15 and 35.
 */
using UnityEngine;

public class VRMovement : MonoBehaviour {
    
    private bool _Walkmode;
    private RBCharacterController _RBCC;
    private Interactions _Interactions;

    [HideInInspector]
    public bool allowMovement = true;

    [HideInInspector]
    public bool moveForward = false;

  
    private const int MaxRunAngle = 70;   
    private const int MinRunAngle = 35; //the angle the player has to look down to update speed
    [Tooltip("This has to be an angle from 0° to 90°")]
    private const int MinWalkAngle = 15;

    [Tooltip("Activate this checkbox if the player shall move when Button is pressed. Otherwise will move on lookdown.")]
    public bool UseTouchButton = false;

    void Start () {


        _RBCC = GetComponent<RBCharacterController>();
        _RBCC.SetSpeed(0);
        _Walkmode = true;
        _Interactions = GetComponentInChildren<Interactions>();
    }


    void Update () {



        if (allowMovement) {

            Transform LookDirection = Camera.main.transform;



            if (!UseTouchButton && !moveForward)
            {
                // eulerAngles.x grows as the camera tilts down and wraps to near 360 when looking
                // up, so looking up falls outside the band and stops movement.
                if (LookDirection.eulerAngles.x >= MinWalkAngle && LookDirection.eulerAngles.x <= MaxRunAngle)
                {
                    SetMove(true);
                }
            }
            else if (!UseTouchButton && moveForward)
            {
                if (LookDirection.eulerAngles.x <= MinWalkAngle || LookDirection.eulerAngles.x >= MaxRunAngle)
                {
                    SetMove(false);
                }
            }


            if (_Walkmode)
            {
                // For example, a pitch of 50 lies in both bands, so movement starts and the mode
                // switches to running; at 20 the mode goes back to walking.
                if (LookDirection.eulerAngles.x >= MinRunAngle && LookDirection.eulerAngles.x <= MaxRunAngle)
                {
                    
                        _Walkmode = false;
                        _RBCC.FadeToSpeed(false, 0.8f);
                        Debug.Log("RunMode");
                    
                }
            }
            else
            {
                if (LookDirection.eulerAngles.x <= MinRunAngle && LookDirection.eulerAngles.x >= MinWalkAngle)
                {
                    _Walkmode = true;
                    _RBCC.FadeToSpeed(true, 0.8f);
                    Debug.Log("WalkMode");
                }
            }



            if (moveForward)
            {
                // The sideways component is dropped and the vertical one negated, while the z
                // component is passed to Move unchanged.
                Vector3 _Direction = Camera.main.transform.TransformDirection(Vector3.forward);

                _Direction.x = 0;
                _Direction.y = -_Direction.y;
                _RBCC.Move(_Direction);
            }
            else
            {
                _RBCC.Move(Vector3.zero);
            }
        }
        else
        {
            _RBCC.Move(Vector3.zero);
        }
    }




    public void AllowMovement(bool status){

        allowMovement = status;
    }

     public void Action()
    {
        if (moveForward)
        {
            SetMove(false);
        }
        else
        {
            SetMove(true);
        }

    }

    public void SetMove(bool newState)
    {
        moveForward = newState;
        if (!moveForward)
        {
            // Stopping sets the speed to zero directly instead of fading it.
            _RBCC.SetSpeed(0);
        }
        else
        {
            // Starting again restores the speed of the current walk or run mode.
            _RBCC.FadeToSpeed(_Walkmode, 0.8f);
        }
    }

}
