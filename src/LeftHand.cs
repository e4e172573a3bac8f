/*
 * Slides the left hand between its rest pose and a hidden pose 0.25 lower and 0.1 further back,
 * and plays gestures by cross-fading named Animator states. ShowHand and HideHand only change the
 * target pose. FixedUpdate eases toward that target every physics step. Hiding waits 0.4 seconds,
 * then turns the renderer off once the hand is within 0.02 of the hidden pose; ShowHand cancels a
 * pending hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeftHand : MonoBehaviour {
    Animator _Animator;
    SkinnedMeshRenderer _Renderer;

    Vector3 _OriginalPosition;
    Vector3 _HiddenPosition;
    public float speed = 9f;
    Vector3 _StartPosition, _TargetPosition;
    Coroutine HideHandRoutine;

    Arm _LeftArm;
    float origspeed, slowspeed;


    void Start() {
        _Animator = GetComponentInChildren<Animator>();
        _Renderer = GetComponentInChildren<SkinnedMeshRenderer>();

        _OriginalPosition = transform.localPosition;
        // For example, a rest pose of (0, -0.3, 0.4) gives a hidden pose of (0, -0.55, 0.3).
        _HiddenPosition = new Vector3(_OriginalPosition.x, _OriginalPosition.y - 0.25f, _OriginalPosition.z - 0.1f);
        _TargetPosition = _HiddenPosition;
        transform.localPosition = _HiddenPosition;

        _LeftArm = GetComponentInParent<Arm>();

        origspeed = speed;
        // With the default speed of 9, slowspeed is about 5.29.
        slowspeed = speed / 1.7f;

        HideHand();
        // A parent Arm is required.
        _LeftArm.UnlockArm();
    }

    void FixedUpdate() {
        // The step fraction is Time.deltaTime times speed. At a fixed step of 0.02 and speed 9,
        // each step covers 0.18 of the remaining distance.
        transform.localPosition = Vector3.Slerp(transform.localPosition, _TargetPosition, Time.deltaTime * speed);
    }

    public void Animation_Push() {
        _Animator.CrossFade("Hand_Push", 0.04f);
    }
    public void Animation_Grab() {
        _Animator.CrossFade("Hand_Grab", 0.03f);
    }
    public void Animation_Look() {
        _Animator.CrossFade("Hand_Look", 0.03f);
    }
    public void Animation_Show() {
        _Animator.CrossFade("Hand_Show", 0.03f);
    }
    public void Animation_Press() {
        _Animator.CrossFade("Hand_Press", 0.03f);
    }
    public void Animation_Hold() {
        _Animator.CrossFade("Hand_Hold", 0.1f);
    }
    public void Animation_Idle() {
        _Animator.CrossFade("Hand_Idle", 0.04f);
    }
    public void Animation_Shoot() {
        // The integer Random.Range excludes its upper bound, so each of the three shoot states has
        // an equal chance.
        int _Random = Random.Range(0, 3);
        if (_Random == 0)
            _Animator.CrossFade("Hand_Shoot1", 0.001f);
        else if (_Random == 1)
            _Animator.CrossFade("Hand_Shoot2", 0.001f);
        else
            _Animator.CrossFade("Hand_Shoot3", 0.001f);
    }
    public void Animation_Reload() {
        _Animator.CrossFade("Hand_Reload", 0.03f);
    }


    public void ShowHand() {
        speed = origspeed;
        _Renderer.enabled = true;
        _StartPosition = transform.localPosition;
        _TargetPosition = _OriginalPosition;

        // If a hide was pending or running, it is cancelled and the hand returns at slow speed to
        // avoid a snap. The handle is cleared, so later shows use the normal speed.
        if (HideHandRoutine != null) {
            StopCoroutine(HideHandRoutine);
            HideHandRoutine = null;
            speed = slowspeed;
        }

    }

    public void HideHand() {
        if (HideHandRoutine != null)
            StopCoroutine(HideHandRoutine);
        HideHandRoutine = StartCoroutine(HideHandCoroutine());
    }


    IEnumerator HideHandCoroutine() {
        // The slow speed applies during the 0.4-second wait and the retreat. The loop checks the
        // distance once per frame until it drops to 0.02.
        speed = slowspeed;
        yield return new WaitForSeconds(0.4f);
        _StartPosition = transform.localPosition;
        _TargetPosition = _HiddenPosition;
        float _Dis = Mathf.Abs(Vector3.Distance(transform.localPosition, _TargetPosition));
        while (_Dis > 0.02f) {
            _Dis = Mathf.Abs(Vector3.Distance(transform.localPosition, _TargetPosition));
            yield return null;
        }
        _Renderer.enabled = false;
        Animation_Idle();
        // Clearing the handle means a later ShowHand keeps the normal speed.
        HideHandRoutine = null;
        yield return null;
    }



}
