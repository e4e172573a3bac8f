using UnityEngine;

/// <summary>
/// Feeds player trigger enter and exit into the parent Eventer's collision state.
/// </summary>
public class EventerCollision : MonoBehaviour
{
    private Eventer _Event;
    public bool _Activated;

    void Start()
    {
        _Event = GetComponentInParent<Eventer>();
        if (_Event != null)
        {
            _Event._UseCollision = true;
        }
        else
        {
            // Without a parent Eventer there is nothing to report to, so the object switches
            // itself off.
            gameObject.SetActive(false);
        }
    }

    void Activate()
    {
        if (!_Activated)
        {
            _Activated = true;
            _Event._Collision = true;
            _Event.Action();
        }
    }

    void Deactivate()
    {
        if (_Activated)
        {
            _Activated = false;
            _Event._Collision = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Playr")
        {
            Activate();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.tag == "Playr")
        {
            Deactivate();
        }
    }
}
