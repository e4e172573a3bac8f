/*
 * Holds stand and crouch transforms, and flags for modifying their Y positions.
 */
using UnityEngine;

public class objCrouch : MonoBehaviour
{
    public Transform StandPosition;
    public Transform CrouchPosition;

    public bool modifyYPositionForStand;
    public bool modifyYPositionForCrouch;
}
