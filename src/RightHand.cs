/*
 * Moves a right-hand model between a shown position and a hidden one slightly lower and further
 * back, easing toward the current target each physics step. It plays hand animations by
 * crossfading named Animator states. HideHand waits, slides the hand away and locks the parent
 * Arm, then either holds the gun or hides the mesh depending on armed; ShowHand cancels that and
 * unlocks the arm. Shooting goes through the Gun only while armed.
 */
using UnityEngine;
using System.Collections;

public class RightHand : MonoBehaviour 
{
	private Animator _Animator;
    private SkinnedMeshRenderer _Renderer;

	private Vector3 _OriginalPosition;
	private Vector3 _HiddenPosition;

	private Vector3 _StartPosition;
	private Vector3 _TargetPosition;
    public float speed = 9f;

    private Coroutine HideHandRoutine;

    public Gun _Gun;
    private Arm _RightArm;
    private float origspeed;
    private float slowspeed;

    public bool armed;

	// Use this for initialization
	void Start () 
	{
        _Animator = GetComponentInChildren<Animator>();
        _Renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		_Renderer.enabled = false;
		_OriginalPosition = transform.localPosition;
		_HiddenPosition = new Vector3(_OriginalPosition.x, _OriginalPosition.y - 0.15f, _OriginalPosition.z - 0.1f);
		_TargetPosition = _HiddenPosition;
        transform.localPosition = _HiddenPosition;
        _RightArm = GetComponentInParent<Arm>();
        origspeed = speed;
        // Hiding moves at this reduced speed, about 5.3 with the default of 9, and ShowHand
        // restores the original.
        slowspeed = speed / 1.7f;

        if (!armed)
        {
            _Gun.Deactivate();
        }
        else
        {
            _Gun.Activate();
        }

        HideHand();
	}
    void FixedUpdate()
    {
        // Inside FixedUpdate deltaTime gives the fixed step, so the easing rate follows the
        // physics rate rather than the frame rate.
        transform.localPosition = Vector3.Slerp(transform.localPosition, _TargetPosition, Time.deltaTime * speed);
    }

	public void Animation_Push()
	{
        _Animator.CrossFade("Hand_Push", 0.04f);
	}

	public void Animation_Grab()
	{
        _Animator.CrossFade("Hand_Grab", 0.03f);
	}

	public void Animation_Look()
	{
        _Animator.CrossFade("Hand_Look", 0.03f);
	}

    public void Animation_Show()
	{
        _Animator.CrossFade("Hand_Show", 0.03f);
	}

	public void Animation_Press()
	{
        _Animator.CrossFade("Hand_Press", 0.03f);
	}
	
    public void Animation_Hold()
    {
        _Animator.CrossFade("Hand_Hold", 0.1f);
    }

	public void Animation_Idle()
	{
        _Animator.CrossFade("Hand_Idle", 0.04f);
	}

	public void Animation_Reload()
	{
        _Animator.CrossFade("Hand_Reload", 0.005f);
	}

	public void Animation_Shoot()
	{
        // The upper bound is exclusive for ints, so each of the three shoot states has the same
        // chance.
        int _Rand = Random.Range(0, 3);
        if(_Rand == 0)
        {
            _Animator.CrossFade("Hand_Shoot1", 0.001f);
        }
        else if (_Rand == 1)
        {
            _Animator.CrossFade("Hand_Shoot2", 0.001f);
        }
        else
        {
            _Animator.CrossFade("Hand_Shoot3", 0.001f);
        }
	}

	public void AimEnemy()
	{
        if (armed)
        {
            _Gun.Activate();
            Animation_Hold();
        }
	}

	public bool Shoot(Enemy _Enemy)
	{
		if(_Gun && armed)
		{
            // The animation plays only when the gun reports a successful shot, and that result is
            // passed back to the caller.
            if (_Gun.Shoot(_Enemy))
            {
                Animation_Shoot();
                return true;
            }
            else
            {
                return false;
            }
		}
        return false;
	}

	public void AddAmmo(int _Amount)
	{
		if(_Gun)
		{
			_Gun.AddAmmo(_Amount);
		}
	}

	public void ShowHand()
	{
        speed = origspeed;
        _Renderer.enabled = true;
		_StartPosition = transform.localPosition;
		_TargetPosition = _OriginalPosition;
        _RightArm.UnlockArm();
        // Cancels a pending hide so it cannot slide the hand away or lock the arm after the hand
        // has been shown.
        if (HideHandRoutine != null)
        {
            StopCoroutine(HideHandRoutine);
        }
	}

	public void HideHand()
	{
        if (HideHandRoutine != null)
        {
            StopCoroutine(HideHandRoutine);
        }
        HideHandRoutine = StartCoroutine(HideHandCoroutine());
	}

    IEnumerator HideHandCoroutine()
    {
        speed = slowspeed;

        // With the gun active the delay before hiding is 0.9 seconds in total, otherwise 0.4.
        if (_Gun._Active)
        {
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.4f);

        _StartPosition = transform.localPosition;
        _TargetPosition = _HiddenPosition;
        _RightArm.LockArm();
        float _Dis = Mathf.Abs(Vector3.Distance(transform.localPosition, _TargetPosition));
        // Waits until the FixedUpdate easing brings the hand within 0.02 of the hidden position
        // before choosing its final state.
        while (_Dis > 0.02f)
        {
            _Dis = Mathf.Abs(Vector3.Distance(transform.localPosition, _TargetPosition));
            yield return null;
        }
        if (armed)
        {
            Animation_Hold();
            _Gun.Activate();
        }
        else
        {
            _Renderer.enabled = false;
            Animation_Idle();
        }
        yield return null;
    }

    public void Armed()
    {
        armed = true;
        Animation_Hold();
        _Gun.Activate();
        // Play switches to the hold state immediately, so the hand does not appear mid-crossfade.
        _Animator.Play("Hand_Hold");
        _Renderer.enabled = true;
    }

    public void NotArmed()
    {
        armed = false;
    }
}
