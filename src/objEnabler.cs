using System.Collections;
using UnityEngine;

/// <summary>
/// Pickup that hides itself, activates another object and then destroys itself once its sound
/// finishes.
/// </summary>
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

        if (myRen == null || myCol == null) {
            Debug.Log("Renderer or Collider is missing on Item!");
            Destroy(this);
        }
    }

    public void Action() {
        if (pickupSound != null) audSource.PlayOneShot(pickupSound);
        myRen.enabled = false;
        myCol.enabled = false;

        // goToEnable is never assigned in this class, so this needs it set before Action runs.
        goToEnable.SetActive(true);

        StartCoroutine(Destroy());
    }

    /// <summary>
    /// Polls each frame so the object is not destroyed while the pickup clip is still playing.
    /// </summary>
    IEnumerator Destroy() {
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
