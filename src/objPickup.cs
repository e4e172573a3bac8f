/*
 * Helper for a carried physics object. It counts overlaps with other objects, switches its
 * colliders between trigger and solid, shows or hides its renderer, and moves it between layers.
 */
using UnityEngine;

public class objPickup : MonoBehaviour {
    public Vector3 _PickupEulerAngles;
    Collider[] _Colliders;
    [HideInInspector]
    public int _CollisionCount;

    Rigidbody _Rigidbody;
    Renderer _Renderer;

    void Awake() {
        _Colliders = GetComponents<Collider>();
        _Rigidbody = GetComponent<Rigidbody>();
        _Renderer = GetComponent<Renderer>();
    }

    /// <summary>
    /// Overlaps with objects tagged AvCollider, Playr or InteractionHint are skipped. Enter adds
    /// one and exit subtracts one, so a value above zero means something else still overlaps.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.tag != "AvCollider" && other.tag != "Playr" && other.tag != "InteractionHint") {
            _CollisionCount++;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.tag != "AvCollider" && other.tag != "Playr" && other.tag != "InteractionHint") {
            _CollisionCount--;
        }
    }

    public void Hide() {
        _Renderer.enabled = false;
    }

    public void Show() {
        _Renderer.enabled = true;
    }

    public void EnableIsTrigger() {
        // Clearing gravity and velocity together keeps the object from drifting while its
        // colliders are triggers.
        _Rigidbody.useGravity = false;
        _Rigidbody.velocity = Vector3.zero;

        foreach (Collider col in _Colliders)
            col.isTrigger = true;
    }

    public void DisableIsTrigger() {
        _Rigidbody.useGravity = true;
        _Rigidbody.velocity = Vector3.zero;

        foreach (Collider col in _Colliders)
            col.isTrigger = false;
    }

    public void SetLayerStandard() {
        gameObject.layer = 12;
        // Iterating a Transform visits direct children only, so grandchildren keep their layer.
        foreach (Transform t in transform)
            t.gameObject.layer = 12;
    }

    public void SetLayerUI() {
        gameObject.layer = 5;
        foreach (Transform t in transform)
            t.gameObject.layer = 5;
    }
}
