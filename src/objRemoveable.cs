/*
 * On Action, hands the object to physics with its collider turned off, then deactivates it after
 * 1.5 seconds rather than destroying it.
 */
using System.Collections;
using UnityEngine;

public class objRemoveable : MonoBehaviour {
    Collider myCol;
    Rigidbody myRB;

    void Start() {
        myCol = GetComponent<Collider>();
        myRB = GetComponent<Rigidbody>();

        if (myRB == null || myCol == null) {
            Debug.Log("Component is missing on Item!");
            Destroy(this);
        }
    }

    public void Action() {
        myRB.isKinematic = false;
        myCol.enabled = false;

        StartCoroutine(Destroy());
    }

    IEnumerator Destroy() {
        yield return new WaitForSeconds(1.5f);

        gameObject.SetActive(false);

        yield return null;
    }
}
