/*
 * Trigger volume that tells the child head to face the player while an object tagged Playr is
 * inside it, and to stop when that object leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Zombie_LookAtPlayer : MonoBehaviour
{

    ZombieAnimated_Head _ZombieHead;

    // Use this for initialization
    void Start()
    {
        _ZombieHead = GetComponentInChildren<ZombieAnimated_Head>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Playr")
        {
            _ZombieHead.FollowPlayer();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Playr")
        {
            _ZombieHead.StopFollow();
        }
    }
}
