/*
 * Each frame while active, casts a ray through the centre of the main camera's view and moves the
 * reticle along its local z to the hit distance, scaled with that distance. When nothing is hit it
 * returns to its start position. The child ReticleSprite is shown or hidden to match, and
 * HideReticle stops this tracking until ShowReticle turns it back on.
 */
using UnityEngine;

public class Reticle : MonoBehaviour 
{
    private ReticleSprite _ReticleSprite;
    private RaycastHit _Hit;
    private Vector3 _OriginalPosition;
    private Vector3 _IdleScale;

    private LayerMask _LayerMask;
    private float _MinRayDistance;
    private float _MaxRayDistance;

    private bool _active;
	
    private void Awake()
    {
        _OriginalPosition = transform.localPosition;
        // The starting local z doubles as the ray length, so nothing farther than where the
        // reticle begins can be hit.
        _MaxRayDistance = _OriginalPosition.z;
        _MinRayDistance = 0.5f;
        _ReticleSprite = GetComponentInChildren<ReticleSprite>();
        _IdleScale = transform.localScale;
        _LayerMask = LayerMask.GetMask("Default", "Enemies", "Tool", "UI");
        _active = true;
    }
    private void Update()
    {
        if (_active)
        {
            Ray _ScreenRay = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
            if (Physics.Raycast(_ScreenRay, out _Hit, _MaxRayDistance, _LayerMask))
            {
                if (_Hit.distance > _MinRayDistance)
                {
                    Vector3 _TargetPosition = Vector3.zero;
                    _TargetPosition.z = _Hit.distance;
                    transform.localPosition = _TargetPosition;

                    // Scale grows in proportion to distance: an idle scale of 0.01 and a hit at 4
                    // give 0.04, the same factor used for the fallback at the maximum distance.
                    Vector3 _NewScale = _IdleScale * _Hit.distance;
                    transform.localScale = _NewScale;
                    _ReticleSprite.ShowReticle();
                }
                else
                {
                    _ReticleSprite.HideReticle();
                }
            }
            else
            {
                transform.localPosition = _OriginalPosition;
                transform.localScale = _IdleScale * _MaxRayDistance;
                _ReticleSprite.ShowReticle();
            }
        }
    }

    public void ShowReticle()
    {
        _active = true;
    }

    public void HideReticle()
    {
        _active = false;
        _ReticleSprite.HideReticle();
    }
}
