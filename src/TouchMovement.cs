/*
 * Passes joystick input to the character controller each frame, but only while it is grounded and
 * active; otherwise it sends a zero move.
 */
using UnityEngine;

public class TouchMovement : MonoBehaviour
{

    [HideInInspector]
    public Vector2 axis;
    public ETCJoystick myJoystick;

    private RBCharacterController _RBCC;

    private Vector3 moveDirection = Vector3.zero;
    // Use this for initialization
    void Start()
    {
        _RBCC = GetComponent<RBCharacterController>();
    }

    public void GrabSpeed(Vector2 newAxis)
    {
        axis = newAxis;
    }

    [HideInInspector]
    public bool active = true;

    // Update is called once per frame
    void Update()
    {
        if (_RBCC._isGrounded && active)
        {
            moveDirection.x = axis.x;
            moveDirection.y = axis.y;

        }
        else
        {
            moveDirection = Vector3.zero;
        }
        _RBCC.Move(moveDirection);

        // The axis is cleared after each use, so GrabSpeed must be called every frame for movement
        // to continue.
        axis.x = 0;
        axis.y = 0;
    }

    public void StartRun()
    {
        _RBCC.RunSpeed();
    }

    public void StopRun()
    {
        _RBCC.WalkSpeed();
    }
}
