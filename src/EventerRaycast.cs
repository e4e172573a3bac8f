/*
 * Raycast counterpart of EventerCollision. CamRaycastEvent calls Activate and Deactivate as the
 * camera ray enters and leaves, and each Activate sets the parent Eventer's raycast flag and asks
 * it to fire.
 */
using UnityEngine;

public class EventerRaycast : MonoBehaviour
{
    private Eventer _Eventer;
    public bool _Activated;

    void Start()
    {
        _Eventer = GetComponentInParent<Eventer>();
        if (_Eventer != null)
        {
            _Eventer._UseRaycast = true;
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
            _Eventer._Raycast = true;
            _Eventer.Action();
        }
    }

    public void Deactivate()
    {
        if (_Activated)
        {
            _Activated = false;
            _Eventer._Raycast = false;
        }
    }
}
