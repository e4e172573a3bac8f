using UnityEngine;

/// <summary>
/// Socket that takes an item, reparents it and glides it to a fixed local pose at a constant speed.
/// </summary>
public class objItemPlacement : MonoBehaviour {
    public Vector3 placePosition;
    public Vector3 placeRotation;

    bool _isLerping;
    
    Vector3 _startPosition;
    Vector3 _endPosition;
    Vector3 _startRotation;
    Vector3 _endRotation;

    float _timeStartedLerping;

    public float lerpSpeed = 1.7f;
    float timeTakenDuringLerp = 1f;

    Transform item;

    void FixedUpdate() {
        if (_isLerping && item != null) {
            // Progress is based on time, not deltaTime, so the move takes exactly
            // timeTakenDuringLerp regardless of frame rate.
            float timeSinceStarted = Time.time - _timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            item.localPosition = Vector3.Lerp(_startPosition, _endPosition, percentageComplete);
            // The rotation turns the short way, so 350 to 10 turns 20 degrees.
            item.localRotation = Quaternion.Slerp(Quaternion.Euler(_startRotation), Quaternion.Euler(_endRotation), percentageComplete);

            if (percentageComplete >= 1.0f) _isLerping = false;
        }
    }

    public void Action(Transform itemTransform) {
        item = itemTransform;

        item.SetParent(transform);

        item.gameObject.layer = 0;

        objItem theItem = item.GetComponent<objItem>();
        // Removing objItem and the socket's Interactable makes both the item and the socket
        // single-use.
        Destroy(theItem);

        Interactable socketInt = GetComponent<Interactable>();
        Destroy(socketInt);

        _isLerping = true;
        _timeStartedLerping = Time.time;

        // Get the distance from where the item is now to where the item should be placed.
        _startPosition = item.localPosition;
        _endPosition = placePosition;
        float dist = Vector3.Distance(_startPosition, _endPosition);

        // Now calculate the journey time if you want it to move at a constant "journeySpeed" over that distance.
        timeTakenDuringLerp = dist / lerpSpeed;

        _startRotation = item.localEulerAngles;
        _endRotation = placeRotation;
    }
}
