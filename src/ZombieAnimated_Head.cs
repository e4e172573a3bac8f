/*
 * Turns a head toward the player while following is switched on, and otherwise back to a fixed,
 * downward-tilted rest rotation. Zombie_LookAtPlayer switches it on and off through FollowPlayer
 * and StopFollow.
 */
using UnityEngine;

public class ZombieAnimated_Head : MonoBehaviour
{

    Transform _PlayerTransform;
    bool LookAtPlayer = false;
    Quaternion _LookRotation;
    Quaternion _LookIdleRotation;

    float _Speed = 36.0f;

    // Use this for initialization
    void Start()
    {
        GameObject _GameObjectPlayer = GameObject.FindWithTag("Playr");

        if (_GameObjectPlayer)
        {
            _PlayerTransform = _GameObjectPlayer.transform;
        }

        if (!_PlayerTransform)
        {
            Debug.Log("Cant Grab Player on Zombie_Lookatplayer");
            Destroy(this);
        }

        // The rest rotation is the starting facing with 0.8 taken off its y, so it is fixed at
        // Start and points downward.
        Vector3 idleLookDirection = transform.forward;
        idleLookDirection.y -= 0.8f;
        _LookIdleRotation = Quaternion.LookRotation(idleLookDirection);

    }

    // Update is called once per frame
    void Update()
    {
        if (LookAtPlayer)
        {
            Vector3 _AimOrigin = transform.position;
            _AimOrigin.y -= 0.5f;

            Vector3 _DirectionVector = _PlayerTransform.position - _AimOrigin;

            // Aims at the player from half a unit below the head and turns at most fixedDeltaTime
            // × 36 degrees per Update frame, which is 0.72 degrees with a 0.02 step; returning to
            // rest uses half that rate.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(_DirectionVector), Time.fixedDeltaTime * _Speed);
        }
        else if (_LookIdleRotation != transform.rotation)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, _LookIdleRotation, Time.fixedDeltaTime * _Speed / 2.0f);
        }

    }

    public void FollowPlayer()
    {
        LookAtPlayer = true;
    }

    public void StopFollow()
    {
        LookAtPlayer = false;
    }

}
