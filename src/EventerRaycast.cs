using UnityEngine;

/// <summary>
/// Holds the parent Eventer's raycast state; driven from outside by CamRaycastEvent.
/// </summary>
public class EventerRaycast : MonoBehaviour
{
    private Eventer _Event;
    public bool _Activated;

    /// <summary>
    /// Registering in Start marks raycast as required before any Action call is allowed to pass.
    /// </summary>
    void Start()
    {
        _Event = GetComponentInParent<Eventer>();
        if (_Event != null)
        {
            _Event._UseRaycast = true;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Activate()
    {
        if (!_Activated)
        {
            _Activated = true;
            _Event._Raycast = true;
            _Event.Action();
        }
    }

    public void Deactivate()
    {
        if (_Activated)
        {
            _Activated = false;
            _Event._Raycast = false;
        }
    }
}
