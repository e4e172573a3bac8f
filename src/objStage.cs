/*
 * Sends the Management object to a stage when Action is called: to nextStage if it is above zero,
 * otherwise to the following stage.
 */
using UnityEngine;

public class objStage : MonoBehaviour {
    public int nextStage;

    private Management myMan;

    void Start() {
        GameObject manObject = GameObject.Find("Management");
        myMan = manObject != null ? manObject.GetComponent<Management>() : null;

        if (myMan == null) {
            Debug.Log("Cant Find Management!");
            Destroy(this);
        }
    }

    public void Action() {
        if (nextStage > 0) {
            myMan.GoToStage(nextStage);
        } else {
            myMan.GoToNextStage();
        }
    }
}
