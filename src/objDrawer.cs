/*
 * Slides a drawer model, the first child, between its local origin and an open offset, toggled by
 * Action. It eases with a frame-rate-scaled Lerp and plays one of two clips in each direction. A
 * collision with the player during a slide stops the drawer where it is.
 */
using System.Collections;
using UnityEngine;

public class objDrawer : MonoBehaviour {
    /// <summary>
    /// True means open. Start places the model to match, and Action flips this value as soon as a
    /// move begins, before the move finishes.
    /// </summary>
    public bool _State;
    public AudioClip doorOpenSound;
    public AudioClip doorOpenSound2;
    public AudioClip doorCloseSound;
    public AudioClip doorCloseSound2;
    AudioSource audSource;

    bool _Moving;
    GameObject _GoPlayer;
    Coroutine _MoveRoutine;

    Vector3 _OpenPosition;
    Vector3 _ClosedPosition;

    Transform _DrawerModel;

    bool _Invert = false;

    /// <summary>
    /// Length of the open offset in units.
    /// </summary>
    [Range(0.1f, 0.65f)]
    public float _OpenDistance = 0.6f;

    [Range(1.0f, 15.0f)]
    public float speed = 7f;

    void Start() {
        _DrawerModel = transform.GetChild(0);    // First child is the drawer model.

        audSource = GetComponent<AudioSource>();

        // Choose the open position based on orientation.
        Vector3 dr = _DrawerModel.transform.forward;
        float x_mag = Mathf.Abs(dr.x);
        float z_mag = Mathf.Abs(dr.z);
        if (x_mag > z_mag) {
            // When forward lies mostly along x, the offset follows the model's right vector;
            // otherwise it follows forward. For example, forward (0,0,1) gives (0,0,0.6), which is
            // negated to (0,0,-0.6) because forward.z is positive.
            _OpenPosition = _DrawerModel.transform.right * _OpenDistance;
            if (dr.x < 0)
                _OpenPosition = -_OpenPosition;
        } else {
            _OpenPosition = _DrawerModel.transform.forward * _OpenDistance;
            if (dr.z > 0)
                _OpenPosition = -_OpenPosition;
        }

        // Closed position is simply the center. 
        _ClosedPosition = Vector3.zero;

        // Move to initial position
        if (_State) _DrawerModel.transform.localPosition = _OpenPosition;
        else _DrawerModel.transform.localPosition = _ClosedPosition;
    }

    public void Action() {
        // Calls made while a slide is under way are ignored, so a move always runs until it ends
        // or the player collides with the drawer.
        if (!_Moving) {
            if (!_State) {
                if (_MoveRoutine != null) StopCoroutine(_MoveRoutine);
                _MoveRoutine = StartCoroutine(MoveDrawer(_OpenPosition));
                _State = true;
                PlayOpenAudio();
            } else {
                if (_MoveRoutine != null) StopCoroutine(_MoveRoutine);
                _MoveRoutine = StartCoroutine(MoveDrawer(_ClosedPosition));
                _State = false;
                PlayCloseAudio();
            }
        }
    }

    IEnumerator MoveDrawer(Vector3 _NextPosition) {
        _Moving = true;
        // Stops within 0.01 units without snapping, so the model rests just short of the exact
        // target.
        while (Vector3.Distance(_DrawerModel.transform.localPosition,
                                _NextPosition) > 0.01f) {
            _DrawerModel.transform.localPosition = Vector3.Lerp(_DrawerModel.transform.localPosition,
                                                                       _NextPosition,
                                                                       Time.deltaTime * speed);
            yield return null;
        }
        _Moving = false;
        yield return null;
    }

    // Unlock the drawer
    public void UnlockDrawer() {
        GetComponent<Interactable>().locked = false;
    }

    // Lock the drawer
    public void LockDrawer() {
        GetComponent<Interactable>().locked = true;
    }

    private void PlayOpenAudio() {
        int _RNG = Random.Range(0, 2);

        if (_RNG < 1) {
            if (doorOpenSound != null) audSource.PlayOneShot(doorOpenSound);
        } else {
            if (doorOpenSound2 != null) audSource.PlayOneShot(doorOpenSound2);
        }
    }

    private void PlayCloseAudio() {
        int _RNG = Random.Range(0, 2);

        if (_RNG < 1) {
            if (doorCloseSound != null) audSource.PlayOneShot(doorCloseSound);
        } else {
            if (doorCloseSound2 != null) audSource.PlayOneShot(doorCloseSound2);
        }
    }

    /// <summary>
    /// Stopping the routine leaves the drawer partway. _State already holds the target, so the next
    /// Action heads the other way.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        Debug.Log("Collision");
        if (collision.transform.tag == "Playr") {
            if(_Moving) {
                if (_MoveRoutine != null) StopCoroutine(_MoveRoutine);
                _Moving = false;
            }
        }
    }
}
