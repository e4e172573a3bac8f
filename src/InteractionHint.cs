/*
 * Shows a child named Icon only while a Playr-tagged object is inside this trigger. Reticle focus
 * highlights the icon by turning it white and scaling it up. Start records the icon's original
 * colour and scale so Transparent can restore them. Without an icon, the hint logs an error and
 * disables itself.
 */
using UnityEngine;

public class InteractionHint : MonoBehaviour
{
    private GameObject _Icon;

    private bool _Active;

    private SpriteRenderer _IconRenderer;

    private Color _OriginalIconColor;

    private Vector3 _OriginalIconScale;

    private Color _OriginalTextColor;

    private void Start()
    {
        // Under a watchable object, the hint is switched off when the player's Interactions
        // InputMode is 2; the rest of Start still runs afterwards.
        Transform _ParentTransform = transform.parent;
        if (_ParentTransform)
        {
            objWatchable _parentWatchable = _ParentTransform.GetComponent<objWatchable>();
            if (_parentWatchable)
            {
                GameObject _Playr = GameObject.FindGameObjectWithTag("Playr");
                if (_Playr != null)
                {
                    Interactions _Interactions = _Playr.GetComponentInChildren<Interactions>();
                    if (_Interactions.InputMode == 2)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        Transform iconTransform = transform.Find("Icon");
        if (iconTransform != null)
        {
            _Icon = iconTransform.gameObject;
            _OriginalIconScale = _Icon.transform.localScale;

            _IconRenderer = _Icon.GetComponent<SpriteRenderer>();
            _OriginalIconColor = _IconRenderer.material.color;
        }


        // _Active is still false at this point, so the icon starts hidden until the player enters
        // the trigger.
        if (_Active)
        {
            if (_Icon != null) { _Icon.SetActive(true); }
        }
        else
        {
            if (_Icon != null) { _Icon.SetActive(false); }

        }


        if (!_Icon)
        {
            Debug.LogError("Icon & Text missing on: " + (_ParentTransform ? _ParentTransform.name + "/" : "") + transform.name);
            gameObject.SetActive(false);
        }
    }

    public void Visible()
    {
        if (_Icon)
        {
            _IconRenderer.material.color = Color.white;
            // An original scale of 1 becomes 1.1; Transparent restores the recorded value exactly
            // rather than dividing back.
            _Icon.transform.localScale = _OriginalIconScale * 1.1f;
        }
    }

    public void Transparent()
    {
        if (_Icon)
        {
            _IconRenderer.material.color = _OriginalIconColor;
            _Icon.transform.localScale = _OriginalIconScale;
        }
    }

    /// <summary>
    /// The _Active guard keeps repeated enter and exit messages from toggling the icon twice.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Playr")
        {
            if (!_Active)
            {
                _Active = true;

                if (_Icon != null) { _Icon.SetActive(true); }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Playr")
        {
            if (_Active)
            {
                _Active = false;

                if (_Icon != null) { _Icon.SetActive(false); }
            }
        }
    }
}
