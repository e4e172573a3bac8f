/*
 * Data only: a target position and the modifyYPosition flag, with no behaviour here.
 */
using UnityEngine;

public class objTeleporter : MonoBehaviour {
    public Vector3 targetPosition;

    public bool modifyYPosition;
}
