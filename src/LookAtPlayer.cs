/*
 * Turns this object each frame to face the Playr-tagged object horizontally, keeping its own
 * height so that it only yaws.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    private Transform _PlayerTransform;

    private void Start()
    {
        _PlayerTransform = GameObject.FindGameObjectWithTag("Playr").transform;
    }

    private void Update()
    {
        Vector3 pos = _PlayerTransform.position;
        pos.y = transform.position.y;
        transform.LookAt(pos);
    }
}
