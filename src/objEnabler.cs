/*
 * A pickup that, when Action is called, hides itself, switches on a scene object found by name,
 * and removes itself once its pickup clip has finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class objEnabler : MonoBehaviour {
    public AudioClip pickupSound;
    AudioSource audSource;

    public string gameobjectName;

    private GameObject goToEnable;

    Renderer myRen;
    Collider myCol;

    void Start() {
        myRen = GetComponent<Renderer>();
        myCol = GetComponent<Collider>();
        audSource = GetComponent<AudioSource>();

        // Destroy(this) removes only this component, and Start carries on with the name lookup
        // below.
        if (myRen == null || myCol == null) {
            Debug.Log("Renderer or Collider is missing on Item!");
            Destroy(this);
        }

        // The object to enable is normally inactive, so it is looked up among all of the scene's
        // objects, inactive ones included.
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
                // There is no break, so when several objects share the name the last one visited
                // wins. With no match, goToEnable stays null.
                if (t.name == gameobjectName) goToEnable = t.gameObject;
            }
        }
    }

    public void Action() {
        if (pickupSound != null) audSource.PlayOneShot(pickupSound);
        myRen.enabled = false;
        myCol.enabled = false;

        // goToEnable is the object gameobjectName names, found at Start.
        goToEnable.SetActive(true);

        StartCoroutine(Destroy());
    }

    IEnumerator Destroy() {
        // Checks every frame. With a pickup clip it waits until the audio source is silent;
        // without one it destroys the object straight away.
        while (true) {
            if (pickupSound != null) {
                if (!audSource.isPlaying) {
                    Destroy(gameObject);
                }

                yield return null;
            }
            else {
                Destroy(gameObject);
            }

            yield return null;
        }
    }
}
