/*
 * Sets the text of a UI Text on the same object and toggles its visibility; calls need Start to
 * have run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Underline : MonoBehaviour {


    Text tex;
    void Start () {

        tex = GetComponent<Text>();

    }


    public void UpdateText(string newtext)
    {

        tex.text = newtext;

    }

    public void ShowText()
    {

        tex.enabled = true; 

    }

    public void HideText()
    {

        tex.enabled = false; 
    }

}
