/*
 * Plays idle, action and locked clips on a chosen object through the legacy Animation component,
 * adding that component if the object lacks one. Interactable calls its Action and Locked methods.
 */
using UnityEngine;

public class Interactable_Animation : MonoBehaviour
{
    public GameObject _AnimationObject;

    public AnimationClip _AnimationIdle;
    public AnimationClip _AnimationAction;
    public AnimationClip _AnimationLocked;

    private Animation _Animation;

    /// <summary>
    /// Runs in Awake, so the clips are registered under their own names before any Start runs; the
    /// idle clip starts playing at once.
    /// </summary>
    private void Awake()
    {
        _Animation = _AnimationObject.GetComponent<Animation>();
        if (_Animation == null)
        {
            _Animation = _AnimationObject.AddComponent<Animation>();
        }

        if (_AnimationIdle)
        {
            _Animation.AddClip(_AnimationIdle, _AnimationIdle.name);
        }
        if (_AnimationAction)
        {
            _Animation.AddClip(_AnimationAction, _AnimationAction.name);
        }
        if (_AnimationLocked)
        {
            _Animation.AddClip(_AnimationLocked, _AnimationLocked.name);
        }

        if (_AnimationIdle != null)
        {
            _Animation.Play(_AnimationIdle.name);
        }
    }

    /// <summary>
    /// With no action clip, this stops whatever is playing instead; Locked does the same when the
    /// locked clip is missing.
    /// </summary>
    public void Action()
    {
        if (_AnimationAction != null)
        {
            _Animation.Play(_AnimationAction.name);
        }
        else
        {
            _Animation.Stop();
        }
    }

    public void Locked()
    {
        if (_AnimationLocked != null)
        {
            _Animation.Play(_AnimationLocked.name);
        }
        else
        {
            _Animation.Stop();
        }
    }
}
