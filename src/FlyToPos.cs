/*
 * Moves and rotates this transform in a straight line, at constant speed, from its current pose to
 * a target pose. Action or CustomAction records the start pose, the target and the duration.
 * FixedUpdate then interpolates by elapsed time until the fraction reaches one. Stop only clears
 * _isLerping, leaving the transform wherever it has got to.
 */
using UnityEngine;

public class FlyToPos : MonoBehaviour
{
    private float lerpSpeed = 1.7f, _timeStartedLerping, timeTakenDuringLerp = 1;
    [HideInInspector]
    public bool _isLerping;
    private Vector3 _startPosition;
    private Vector3 _endPosition;
    private Vector3 _startRotation;
    private Vector3 _endRotation;
    /// <summary>
    /// Read by Action in the space chosen by its useLocal argument, local or world.
    /// </summary>
    public Vector3 _TargetPosition;
    public Vector3 _TargetRotation;
    public float _Speed = 1.7f;
    private bool Local;

    void FixedUpdate()
    {
        if (_isLerping)
        {
            // Elapsed time divided by duration gives the fraction; Vector3.Lerp clamps it to one,
            // so a late frame lands exactly on the end pose.
            float timeSinceStarted = Time.time - _timeStartedLerping;
            // A move of zero distance, such as a turn in place, has no duration and completes at
            // once.
            float percentageComplete = timeTakenDuringLerp > 0 ? timeSinceStarted / timeTakenDuringLerp : 1f;

            // Positions are written in the space the start was read in.
            // Euler angles are interpolated per component, so a turn from 350 to 10 degrees goes
            // the long way round.
            if (Local)
            {
                transform.localPosition = Vector3.Lerp(_startPosition, _endPosition, percentageComplete);
                transform.localEulerAngles = Vector3.Lerp(_startRotation, _endRotation, percentageComplete);
            }
            else
            {
                transform.position = Vector3.Lerp(_startPosition, _endPosition, percentageComplete);
                transform.eulerAngles = Vector3.Lerp(_startRotation, _endRotation, percentageComplete);
            }

            if (percentageComplete >= 1.0f)
            {
                _isLerping = false;
            }
        }
    }

    /// <summary>
    /// Calling this during a move restarts from the current pose, so the new move replaces the
    /// running one.
    /// </summary>
    public void Action(bool useLocal)
    {
        Local = useLocal;

        _isLerping = true;

        lerpSpeed = _Speed;

        _timeStartedLerping = Time.time;

        if (Local)
        {
            _startPosition = transform.localPosition;
            _startRotation = transform.localEulerAngles;
        }
        else
        {
            _startPosition = transform.position;
            _startRotation = transform.eulerAngles;
        }

        _endPosition = _TargetPosition;
        _endRotation = _TargetRotation;



        // Duration is distance divided by speed and ignores rotation. For example, 3.4 units at
        // speed 1.7 take 2 seconds, and after 1 second the object is halfway.
        float distanceToTravel = Vector3.Distance(_startPosition, _endPosition);

        timeTakenDuringLerp = distanceToTravel / lerpSpeed;
    }

    /// <summary>
    /// Same as Action, but the target pose and speed are passed in, and _TargetPosition,
    /// _TargetRotation and _Speed are left untouched.
    /// </summary>
    public void CustomAction(bool useLocal, Vector3 _CustomTargetPosition, Vector3 _CustomTargetRotation, float _CustomSpeed)
    {
        Local = useLocal;

        _isLerping = true;

        lerpSpeed = _CustomSpeed;

        _timeStartedLerping = Time.time;

        if (Local)
        {
            _startPosition = transform.localPosition;
            _startRotation = transform.localEulerAngles;
        }
        else
        {
            _startPosition = transform.position;
            _startRotation = transform.eulerAngles;
        }

        _endPosition = _CustomTargetPosition;
        _endRotation = _CustomTargetRotation;



        float distanceToTravel = Vector3.Distance(_startPosition, _endPosition);

        timeTakenDuringLerp = distanceToTravel / lerpSpeed;
    }

    public void Stop()
    {
        _isLerping = false;
    }
}
