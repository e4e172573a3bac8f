// Stand-in for the Oculus screen fade (a device's renderer): fades its alpha over fadeTime.
using System.Collections;
using UnityEngine;

public class OVRScreenFade : MonoBehaviour
{
    float _Alpha;
    bool _Fading;

    public float fadeTime = 2f;

    // Open once fully faded in.
    public bool isOpen
    {
        get { return !_Fading && _Alpha <= 0f; }
    }

    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(1f));
    }

    public void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0f));
    }

    IEnumerator Fade(float target)
    {
        _Fading = true;
        float start = _Alpha;
        for (float t = 0f; t < fadeTime; t += Time.deltaTime)
        {
            _Alpha = Mathf.Lerp(start, target, t / fadeTime);
            yield return null;
        }
        _Alpha = target;
        _Fading = false;
    }
}
