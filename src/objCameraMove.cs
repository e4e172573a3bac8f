/*
 * Holds a single camera transform reference, set in the inspector.
 */
using UnityEngine;

public class objCameraMove : MonoBehaviour
{
    public Transform _CamTransform;
}
