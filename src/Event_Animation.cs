using UnityEngine;

/// <summary>
/// Plays a clip on a linked object, adding an Animation component there if none exists.
/// </summary>
public class Event_Animation : MonoBehaviour
{
    public GameObject _AnimationObject;
    public AnimationClip _AnimationClip;

    private Animation _Animation;

    private void Awake()
    {
        _Animation = _AnimationObject.GetComponent<Animation>();
        if (_Animation == null)
        {
            _Animation = _AnimationObject.AddComponent<Animation>();
        }

        _Animation.AddClip(_AnimationClip, _AnimationClip.name);
    }

    public void Action()
    {
        _Animation.Play(_AnimationClip.name);
    }
}
