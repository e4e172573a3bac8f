/*
 * Casts a ray each frame from the centre of this object's camera and passes the hit to an
 * EventerRaycast. The EventerRaycast is activated while the ray rests on an object tagged
 * EventRaycast and deactivated when the ray leaves it. _Activated and _LastEventer keep the calls
 * paired, so each Activate sent to an EventerRaycast is followed by exactly one matching
 * Deactivate.
 */
using UnityEngine;

public class CamRaycastEvent : MonoBehaviour
{
    private RaycastHit _Hit;
    private Camera _Cam;

    private bool _Activated;
    private EventerRaycast _LastEventer;

    void Start()
    {
        _Cam = GetComponent<Camera>();
    }

    private void Update()
    {
        // Viewport point (0.5, 0.5) is the centre of the screen, and hits count only within 20
        // units.
        Ray ray = _Cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
        if (Physics.Raycast(ray, out _Hit, 20))
        {
            if(_Hit.transform.tag == "EventRaycast")
            {
                Activate(_Hit.transform);
            }
            else
            {
                Deactivate();
            }
        }
        else
        {
            Deactivate();
        }
    }

    void Activate(Transform _EventTransform)
    {
        // While already active, a hit on a different tagged object is ignored until the ray has
        // first left every tagged object.
        if (!_Activated)
        {
            _Activated = true;
            EventerRaycast _NewEventer = _EventTransform.GetComponent<EventerRaycast>();
            if (_NewEventer)
            {
                _LastEventer = _NewEventer;
                _NewEventer.Activate();
            }
        }
    }

    void Deactivate()
    {
        if (_Activated)
        {
            _Activated = false;
            if (_LastEventer)
            {
                _LastEventer.Deactivate();
                _LastEventer = null;
            }
        }
    }
}
