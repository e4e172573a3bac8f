using UnityEngine;

/// <summary>
/// Plays a clip on the object's own AudioSource; an Eventer waits for that source before hiding.
/// </summary>
public class Event_Audio : MonoBehaviour
{
    public AudioClip _AudioClip;

    public void Action()
    {
        GetComponent<AudioSource>().PlayOneShot(_AudioClip);
    }
}
