/*
 * Marks its parent Eventer as collision-gated and holds the Eventer's collision flag true while a
 * Playr-tagged object is inside this trigger. Each entry calls Eventer.Action once, and leaving
 * clears the flag again.
 */
using UnityEngine;

public class EventerCollision : MonoBehaviour
{
    private Eventer _Eventer;
    public bool _Activated;

    /// <summary>
    /// GetComponentInParent also checks this object itself; if no Eventer is found, the object is
    /// deactivated so its triggers never fire.
    /// </summary>
    void Start()
    {
        _Eventer = GetComponentInParent<Eventer>();
        if (_Eventer != null)
        {
            _Eventer._UseCollision = true;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Activate()
    {
        if (!_Activated)
        {
            _Activated = true;
            _Eventer._Collision = true;
            _Eventer.Action();
        }
    }

    void Deactivate()
    {
        if (_Activated)
        {
            _Activated = false;
            _Eventer._Collision = false;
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
