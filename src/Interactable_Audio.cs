/*
 * Plays one-shot clips for action, unlock and locked feedback through this object's AudioSource,
 * adding one if none exists.
 */
using UnityEngine;

public class Interactable_Audio : MonoBehaviour
{
    public AudioClip _ActionClip;
    public AudioClip _UnlockClip;
    public AudioClip _LockedClip;

    private AudioSource _AudioSource;

    [Range(0.0f, 1.0f)]
    public float _Volume = 1;

    private void Start()
    {
        _AudioSource = GetComponent<AudioSource>();
        if (_AudioSource == null)
        {
            _AudioSource = gameObject.AddComponent<AudioSource>();
        }
        // Volume is set once here on the source, so it also applies to anything else played
        // through it. PlayOneShot lets clips overlap instead of cutting each other off.
        _AudioSource.volume = _Volume;
    }

    public void Action()
    {
        if (_AudioSource != null && _ActionClip != null)
        {
            _AudioSource.PlayOneShot(_ActionClip);
        }
    }

    public void Locked()
    {
        if (_AudioSource != null && _LockedClip != null)
        {
            _AudioSource.PlayOneShot(_LockedClip);
        }
    }

    public void Unlocked()
    {
        if (_AudioSource != null && _UnlockClip != null)
        {
            _AudioSource.PlayOneShot(_UnlockClip);
        }
    }
}
