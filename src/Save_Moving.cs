using UnityEngine;

/// <summary>
/// Empty placeholder with no behaviour yet.
/// </summary>
public class Save_Moving : MonoBehaviour {
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
