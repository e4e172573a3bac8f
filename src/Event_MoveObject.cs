using UnityEngine;

/// <summary>
/// Moves a linked object to a target position and rotation at a constant speed.
/// </summary>
public class Event_MoveObject : MonoBehaviour
{
    public FlyToPos _Object;
    public bool _Local = true;
    public Vector3 _TargetPosition;
    public Vector3 _TargetRotation;
    public float _Speed = 1.7f;

    public void Action()
    {
        _Object.CustomAction(_Local, _TargetPosition, _TargetRotation, _Speed);
    }
}
