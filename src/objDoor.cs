/*
 * Swings a hinged door between a closed rotation and two open rotations, one for each side, chosen
 * from where the player stands when Action is called. Start reads the door's facing into direct
 * and builds the three target rotations. Action, OpenDoorManual and Action2 each stop any running
 * motion, start moveDoor toward a target and record doorStatus. When the interactable opens on
 * collision, moveDoor also starts closeDoorAuto, which polls the player's distance and closes the
 * door through Action2. Opening and closing each play one of two clips at random.
 */
using System.Collections;
using UnityEngine;

public class objDoor : MonoBehaviour {
    public enum rotOrient {
        Y_Axis_Up = 0,
        Z_Axis_Up = 1
    };

    /// <summary>
    /// Picks which local Euler component the hinge turns: Y_Axis_Up rotates about y, while
    /// Z_Axis_Up writes the angles into z.
    /// </summary>
    public rotOrient rotationOrientation;
    float doorOpenAngle;
    float doorOpenAngle2;
    float doorClosedAngle;
    Quaternion doorOpen = Quaternion.identity;
    Quaternion doorOpen2 = Quaternion.identity;
    Quaternion doorClosed = Quaternion.identity;
    /// <summary>
    /// Lerp rate per second. Each frame closes about Time.deltaTime * speed of the remaining angle,
    /// so at 7 and 60 frames per second that is roughly 12 percent of what is left.
    /// </summary>
    [Range(1.0f, 15.0f)]
    public float speed = 7f;

    public AudioClip doorOpenSound;
    public AudioClip doorOpenSound2;
    public AudioClip doorCloseSound;
    public AudioClip doorCloseSound2;
    AudioSource audSource;

    /// <summary>
    /// 0 is closed, 1 is opened toward doorOpen and 2 is opened toward doorOpen2. Action reads this
    /// value to decide between opening and closing.
    /// </summary>
    public int doorStatus;

    Collider mycol;
    [HideInInspector]
    public bool avatarCol;
    GameObject _GoPlayer;

    bool moving;
    Coroutine moveRoutine;
    Coroutine waitForAvColRoutine;
    Coroutine closeDoorAutoRoutine;

    /// <summary>
    /// Set in Start from the forward axis. It is 4 or 3 when x dominates (3 if forward.x is
    /// negative), and 2 or 1 when z dominates (1 if forward.z is positive).
    /// </summary>
    private int direct = 0;

    /// <summary>
    /// Swaps which open target gets +90 degrees and which gets -90 degrees.
    /// </summary>
    public bool invertDoorOpen = false;

    private bool onCollision;
    /// <summary>
    /// Makes both open targets the same rotation, so the door swings the same way from either side.
    /// </summary>
    public bool _OnlyOneWay;

    void Start() {
        // Read once here, so an Interactable must be on the same object.
        onCollision = GetComponent<Interactable>().interactOnCollision;

        // Get the direction in forward of the door
        Vector3 dr = transform.forward;
        float x_mag = Mathf.Abs(dr.x);
        float z_mag = Mathf.Abs(dr.z);
        // A tie between the x and z magnitudes falls to the z branch, e.g. forward (0.707, 0,
        // 0.707) gives direct 2 or 1.
        if (x_mag > z_mag) {
            direct = 4;

            if (dr.x < 0)           // Pointing X
            {
                dr = -dr;
                direct = 3;
            }
        } else {
            direct = 2;

            if (dr.z > 0)           // Pointing Z
            {
                dr = -dr;
                direct = 1;
            }
        }

        // Rounded to a whole degree, e.g. 89.7 becomes 90, which gives open angles 180 and 0 when
        // the opening is not inverted.
        doorClosedAngle = Mathf.RoundToInt(transform.localEulerAngles.y);
        if (!invertDoorOpen) {
            doorOpenAngle = doorClosedAngle + 90;
            doorOpenAngle2 = doorClosedAngle - 90;
        } else {
            doorOpenAngle2 = doorClosedAngle + 90;
            doorOpenAngle = doorClosedAngle - 90;
        }

        if (_OnlyOneWay) doorOpenAngle2 = doorOpenAngle;

        mycol = GetComponent<Collider>();
        audSource = GetComponent<AudioSource>();

        // Action and closeDoorAuto both use this player reference, so an object tagged Playr has
        // to exist when Start runs.
        _GoPlayer = GameObject.FindWithTag("Playr");

        // In this branch the angles, which came from local Y above, are placed in the z component
        // while x and y keep their current values.
        if (rotationOrientation.Equals(rotOrient.Z_Axis_Up)) {
            doorOpen = Quaternion.Euler(transform.localEulerAngles.x,
                transform.localEulerAngles.y,
                doorOpenAngle);
            doorOpen2 = Quaternion.Euler(transform.localEulerAngles.x,
                transform.localEulerAngles.y,
                doorOpenAngle2);
            doorClosed = Quaternion.Euler(transform.localEulerAngles.x,
                transform.localEulerAngles.y,
                doorClosedAngle);
        } else {
            doorOpen = Quaternion.Euler(transform.localEulerAngles.x,
                doorOpenAngle,
                transform.localEulerAngles.z);
            doorOpen2 = Quaternion.Euler(transform.localEulerAngles.x,
                doorOpenAngle2,
                transform.localEulerAngles.z);
            doorClosed = Quaternion.Euler(transform.localEulerAngles.x,
                doorClosedAngle,
                transform.localEulerAngles.z);
        }
    }

    public void Action() {
        // Get relative position of player to door
        Vector3 avPos = _GoPlayer.transform.position;
        Vector3 doorPos = transform.position;
        Vector3 doorAvDiff = avPos - doorPos;

        // When the door is closed, the side is chosen by the sign of the player's offset on the
        // door's dominant axis. For example, with direct 1 a player whose z is greater than the
        // door's gets doorOpen and status 1.
        if (doorStatus == 0) {
            if (moveRoutine != null) StopCoroutine(moveRoutine);
            if (waitForAvColRoutine != null) StopCoroutine(waitForAvColRoutine);
            if (closeDoorAutoRoutine != null) StopCoroutine(closeDoorAutoRoutine);
            PlayOpenAudio();
            if (direct == 1) {
                if (doorAvDiff.z > 0) {
                    moveRoutine = StartCoroutine(moveDoor(doorOpen, speed, onCollision));
                    doorStatus = 1;
                } else {
                    moveRoutine = StartCoroutine(moveDoor(doorOpen2, speed, onCollision));
                    doorStatus = 2;
                }
            } else if (direct == 2) {
                if (doorAvDiff.z < 0) {
                    moveRoutine = StartCoroutine(moveDoor(doorOpen, speed, onCollision));
                    doorStatus = 1;
                } else {
                    moveRoutine = StartCoroutine(moveDoor(doorOpen2, speed, onCollision));
                    doorStatus = 2;
                }

            } else if (direct == 3) {
                if (doorAvDiff.x < 0) {
                    moveRoutine = StartCoroutine(moveDoor(doorOpen, speed, onCollision));
                    doorStatus = 1;
                } else {
                    moveRoutine = StartCoroutine(moveDoor(doorOpen2, speed, onCollision));
                    doorStatus = 2;
                }

            } else if (direct == 4) {
                if (doorAvDiff.x > 0) {
                    moveRoutine = StartCoroutine(moveDoor(doorOpen, speed, onCollision));
                    doorStatus = 1;
                } else {
                    moveRoutine = StartCoroutine(moveDoor(doorOpen2, speed, onCollision));
                    doorStatus = 2;
                }
            }

        } else if (doorStatus != 0 && onCollision == false) {
            // This branch is reached only for an open door that is not collision-opened. With
            // onCollision true a second Action is ignored and closing is left to closeDoorAuto.
            if (moveRoutine != null) StopCoroutine(moveRoutine);
            if (waitForAvColRoutine != null) StopCoroutine(waitForAvColRoutine);
            if (closeDoorAutoRoutine != null) StopCoroutine(closeDoorAutoRoutine);
            PlayCloseAudio();
            moveRoutine = StartCoroutine(moveDoor(doorClosed, speed, onCollision));
            doorStatus = 0;
        }
    }

    /// <summary>
    /// Always opens toward doorOpen and sets status 1 whatever the player's position. It passes
    /// false, so no automatic close is scheduled.
    /// </summary>
    public void OpenDoorManual() {
        if (moveRoutine != null) StopCoroutine(moveRoutine);
        if (waitForAvColRoutine != null) StopCoroutine(waitForAvColRoutine);
        if (closeDoorAutoRoutine != null) StopCoroutine(closeDoorAutoRoutine);

        moveRoutine = StartCoroutine(moveDoor(doorOpen, speed, false));
        doorStatus = 1;
        PlayOpenAudio();
    }

    /// <summary>
    /// Closes unconditionally, unlike Action, which is why closeDoorAuto calls it.
    /// </summary>
    public void Action2() {
        if (moveRoutine != null) StopCoroutine(moveRoutine);
        if (waitForAvColRoutine != null) StopCoroutine(waitForAvColRoutine);
        if (closeDoorAutoRoutine != null) StopCoroutine(closeDoorAutoRoutine);
        moveRoutine = StartCoroutine(moveDoor(doorClosed, speed, onCollision));
        doorStatus = 0;
        PlayCloseAudio();
    }

    IEnumerator moveDoor(Quaternion target, float newSpeed, bool closeAuto) {
        Animation knobAnim = GetComponentInChildren<Animation>();

        // The knob animation and its 0.4 second wait run only when no swing is marked as in
        // progress, so redirecting a swing mid-move skips them. A routine stopped before arriving
        // leaves moving true.
        if (knobAnim != null && !moving) {
            knobAnim.Play();

            yield return new WaitForSeconds(0.4f);
        }

        moving = true;

        // An exact quaternion comparison against the stored open rotations identifies an opening
        // move. Only then, and only if closeAuto is set, is the close watcher started.
        if (target == doorOpen || target == doorOpen2) {
            if (closeAuto) closeDoorAutoRoutine = StartCoroutine(closeDoorAuto());
        }

        // Eases in until within 0.03 degrees of the target, then snaps to the exact target
        // rotation.
        while (Quaternion.Angle(transform.localRotation, target) > 0.03f) {
            transform.localRotation = Quaternion.Lerp(transform.localRotation,
                                                      target,
                                                      Time.deltaTime * newSpeed);
            yield return null;
        }
        transform.localRotation = target;
        moving = false;

        yield return null;
    }

    IEnumerator closeDoorAuto() {
        bool closeDoor = false;
        while (!closeDoor) {
            // Checks about ten times a second rather than every frame.
            yield return new WaitForSeconds(0.1f);
            
            Vector3 avPos = _GoPlayer.transform.position;
            Vector3 doorPos = transform.position;

            // Flattening the player's height to the door's makes the distance test horizontal
            // only.
            avPos.y = doorPos.y;
            doorPos.x += 0.4f;

            float dis = Vector3.Distance(transform.position, avPos);
            // Closes once the player is more than 1.7 units from the door.
            if (dis > 1.7f) {
                closeDoor = true;
            }
            yield return null;
        }

        // Closing goes through Action2, which plays the close clip and resets doorStatus to 0.
        Action2();
        yield return null;
    }

    // Unlock the door
    public void UnlockDoor() {
        // Only sets the flag on the Interactable; this component never reads it.
        GetComponent<Interactable>().locked = false;
    }

    // Lock the door
    public void LockDoor() {
        GetComponent<Interactable>().locked = true;
    }

    private void PlayOpenAudio() {
        // Random.Range with int bounds excludes the upper one, so _RNG is 0 or 1, about even odds
        // of each clip.
        int _RNG = Random.Range(0, 2);

        if (_RNG < 1) {
            if (doorOpenSound != null) audSource.PlayOneShot(doorOpenSound);
        } else {
            if (doorOpenSound2 != null) audSource.PlayOneShot(doorOpenSound2);
        }
    }

    /// <summary>
    /// Uses the same even split between two clips as PlayOpenAudio. If the clip on the chosen side
    /// is missing, nothing plays, rather than falling back to the other clip.
    /// </summary>
    private void PlayCloseAudio() {
        int _RNG = Random.Range(0, 2);

        if (_RNG < 1) {
            if (doorCloseSound != null) audSource.PlayOneShot(doorCloseSound);
        } else {
            if (doorCloseSound2 != null) audSource.PlayOneShot(doorCloseSound2);
        }
    }
}
