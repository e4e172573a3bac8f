using UnityEngine;

/// <summary>
/// Opens or closes a linked door.
/// </summary>
public class Event_Door : MonoBehaviour
{
    public objDoor _Door;
    public bool _Open = true;

    public void Action()
    {
        if (_Open)
        {
            _Door.OpenDoorManual();
        }
        else
        {
            _Door.Action2();
        }
    }
}
