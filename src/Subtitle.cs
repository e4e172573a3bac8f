/*
 * Shows a line of text by fading its alpha up to 0.85 over 0.6 seconds, holding it for 3 more
 * seconds, then fading it out over 0.6 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class Subtitle : MonoBehaviour
{

    Text tex;

    void Start()
    {
        tex = GetComponent<Text>();
    }

    void Update()
    {

    }


    public void NewSubtitle(string newtext)
    {
        // Stopping every coroutine cancels the previous subtitle's timing and any running fade, so
        // an earlier line cannot hide the new one partway through.
        StopAllCoroutines();
        StartCoroutine(NextSubtitle(newtext));
    }

    public IEnumerator NextSubtitle(string newtext)
    {
        UpdateText(newtext);
        SetAlpha(0);
        ShowText();
        yield return new WaitForSeconds(0.6f);
        yield return new WaitForSeconds(3);
        HideText();
        yield return new WaitForSeconds(0.6f);
        SetAlpha(0);
        yield return null;
    }

    void UpdateText(string newtext)
    {

        tex.text = newtext;
    }


    void ShowText()
    {
        StartCoroutine(FadeTo(0.85f, 0.6f));
    }

    void HideText()
    {

        StartCoroutine(FadeTo(0.0f, 0.6f));


    }

    void SetAlpha(float newA)
    {

        Color color = new Color(255f, 255f, 255f, newA);
        tex.color = color;

    }

    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = tex.color.a;
        // t advances by the fraction of aTime elapsed each frame, so the fade takes about aTime
        // seconds from whatever alpha the text had.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {

            Color newColor = new Color(255, 255, 255, Mathf.Lerp(alpha, aValue, t));
            tex.color = newColor;
            yield return null;
        }

    }
}
