/*
 * On Action, parents the object to the ItemTray if the tray is empty. FixedUpdate then eases its
 * local position and Euler angles to flytoPos and pickupRotation over a time set by the distance.
 * DestroyThisItem stops that motion, detaches the object from the tray and destroys it half a
 * second later.
 */
using System.Collections;
using UnityEngine;

public class objWeapon : MonoBehaviour {
    Renderer myRen;
    Collider myCol;

    bool flyToPlayer;

    public Vector3 flytoPos;

    public Vector3 pickupRotation;

    Color origCol;

    bool _isLerping;

    Vector3 _startPosition;
    Vector3 _endPosition;
    Vector3 _startRotation;
    Vector3 _endRotation;

    float _timeStartedLerping;

    public float lerpSpeed = 1.7f;
    float timeTakenDuringLerp = 1f;


    void Start() {
        myRen = GetComponent<Renderer>();
        myCol = GetComponent<Collider>();

        if (myRen == null || myCol == null) {
            Debug.Log("Renderer or Collider is missing on Item!");
            Destroy(this);
            return;
        }

        origCol = myRen.material.color;
    }

    void FixedUpdate() {
        if (_isLerping) {
            float timeSinceStarted = Time.time - _timeStartedLerping;
            // Vector3.Lerp clamps the fraction to 1, so the last step lands exactly on the targets
            // before _isLerping clears.
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            transform.localPosition = Vector3.Lerp(_startPosition, _endPosition, percentageComplete);
            // Euler angles are interpolated per component, so 350 to 10 turns through 340 degrees.
            transform.localEulerAngles = Vector3.Lerp(_startRotation, _endRotation, percentageComplete);

            if (percentageComplete >= 1.0f) _isLerping = false;
        }
    }

    public void Action() {
        StartCoroutine(FlyToPosition());
    }

    IEnumerator FlyToPosition() {
        Transform itemTray = GameObject.FindWithTag("ItemTray").transform;

        // With the tray occupied, nothing changes and the weapon stays where it was.
        if (itemTray.childCount == 0) {
            myCol.enabled = false;
            transform.SetParent(itemTray);
            // Only the root object moves to layer 5; its children keep their layers.
            gameObject.layer = 5;

            _isLerping = true;
            _timeStartedLerping = Time.time;

            // Get the distance from where the item is now to where the item should be placed.
            _startPosition = transform.localPosition;
            _endPosition = flytoPos;
            // The duration is distance divided by lerpSpeed, e.g. 0.85 units at 1.7 gives 0.5
            // seconds.
            float dist = Vector3.Distance(_startPosition, _endPosition);
            // Now calculate the journey time if you want it to move at a constant "journeySpeed" over that distance.
            timeTakenDuringLerp = dist / lerpSpeed;

            _startRotation = transform.localEulerAngles;
            _endRotation = pickupRotation;

            yield return null;
        }

        yield return null;
    }

    public void DestroyThisItem() {
        StartCoroutine(DestroyItem());
    }

    IEnumerator DestroyItem() {
        // Cleared first so that FixedUpdate stops writing the position while the object is
        // detached.
        _isLerping = false;
        // Reparenting under the hierarchy root takes the object out of the ItemTray, so the tray
        // counts as empty again straight away.
        transform.parent = transform.root;

        yield return new WaitForSeconds(0.5f);

        Destroy(gameObject);

        yield return null;
    }
}
