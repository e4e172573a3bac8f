/*
 * Data only: a single flag, rotateOnPickup, which is true by default.
 */
using UnityEngine;

public class objWatchable : MonoBehaviour {
    public bool rotateOnPickup = true;
}
