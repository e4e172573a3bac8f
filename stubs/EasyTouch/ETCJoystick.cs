// Stand-in for the EasyTouch on-screen stick: while shown, it hands the host's Horizontal and
// Vertical axes to its onMove listeners each frame.
using UnityEngine;
using UnityEngine.Events;

public class ETCJoystick : MonoBehaviour
{
    public UnityEvent<Vector2> onMove = new UnityEvent<Vector2>();

    void Update()
    {
        Vector2 axis = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        if (axis.x != 0f || axis.y != 0f)
        {
            onMove.Invoke(axis);
        }
    }
}
