/*
 * Moves an item into the ItemTray when the tray is empty, puts it on a layer chosen from the VR
 * setting and hands the motion to FlyToPos. It can later fade the item out and destroy it. Start
 * resolves the renderer and collider and keeps the starting colour for the fade.
 */
using System.Collections;
using UnityEngine;

public class objItem : MonoBehaviour {
    Renderer _Renderer;
    Collider _Collider;
    Color origCol;

    Vector3 _endPosition;
    Vector3 _endRotation;

    FlyToPos _FlyToPosition;
    Settings _Settings;

    void Start()
    {
        _Renderer = GetComponent<Renderer>();
        _FlyToPosition = GetComponent<FlyToPos>();

        // Falls back to children so that items whose mesh sits on a child object still work.
        if (_Renderer == null)
            _Renderer = GetComponentInChildren<Renderer>();

        _Collider = GetComponent<Collider>();
        if (_Collider == null)
            _Collider = GetComponentInChildren<Collider>();

        if (_Renderer == null || _Collider == null)
        {
            Debug.Log("Renderer or Collider is missing on Item!");
            Destroy(this);
            return;
        }

        origCol = _Renderer.material.color;

        GameObject _SettingsHolder = GameObject.FindGameObjectWithTag("Settings");
        if (_SettingsHolder != null)
        {
            _Settings = _SettingsHolder.GetComponent<Settings>();
        }
    }

    public void Action()
    {
        Transform itemTray = GameObject.FindWithTag("ItemTray").transform;

        // The tray holds one item at a time. While it has any child, this item stays where it is.
        if (itemTray.childCount == 0)
        {
            _Collider.enabled = false;
            transform.SetParent(itemTray);

            // Layer 5, Unity's UI layer, applies only when Settings was found and VR is off. With
            // no Settings object, or in VR, the Ignore Raycast layer 2 is used.
            if (_Settings && !_Settings.useVR)
            {
                gameObject.layer = 5;
                // Without includeInactive, this covers the item itself and its active children
                // only.
                Transform[] ts = GetComponentsInChildren<Transform>();
                foreach (Transform t in ts)
                    t.gameObject.layer = 5;
            }
            else
            {
                gameObject.layer = 2;
                Transform[] ts = GetComponentsInChildren<Transform>();
                foreach (Transform t in ts)
                    t.gameObject.layer = 2;
            }

            if (_FlyToPosition)
            {
                _FlyToPosition.Action(true);
            }
        }
        else
        {
            Debug.Log("ItemTray is busy");
        }

        // Runs whether or not the tray was free, so the hint disappears even when the pickup did
        // not happen.
        InteractionHint ih = GetComponentInChildren<InteractionHint>();
        if (ih)
            Destroy(ih.gameObject);
    }

    public void DestroyThisItem() {
        StartCoroutine(DestroyItem());
    }

    IEnumerator DestroyItem()
    {
        if (_FlyToPosition)
            _FlyToPosition.Stop();

        // Started alongside the 0.5 second wait so that the fade and the destroy line up.
        StartCoroutine(FadeToAlpha(0f, 0.5f));

        yield return new WaitForSeconds(0.5f);

        Destroy(gameObject);

        yield return null;
    }

    IEnumerator FadeToAlpha(float aValue, float aTime)
    {
        float alpha = _Renderer.material.color.a;
        
        // t advances by Time.deltaTime / aTime. With aTime 0.5 at 60 frames per second that is
        // about 0.033 per frame, or roughly 30 frames. The colour keeps origCol's RGB and only the
        // alpha changes.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(origCol.r, origCol.g, origCol.b, Mathf.Lerp(alpha, aValue, t));
            _Renderer.material.color = newColor;
            yield return null;
        }
    }
}
