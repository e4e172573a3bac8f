using UnityEngine;

/// <summary>
/// Toggles the on-screen stick and buttons for each input mode.
/// </summary>
public class TouchControls : MonoBehaviour {
    GameObject _LeftStick;
    GameObject _Fire1;
    GameObject _Fire2;

    private void Awake() {
        // Relies on child order: stick at 0, Fire1 at 2, Fire2 at 3; child 1 is left alone.
        _LeftStick = transform.GetChild(0).gameObject;
        _Fire1 = transform.GetChild(2).gameObject;
        _Fire2 = transform.GetChild(3).gameObject;
    }

    // Standard mode is just using the LeftStick for movement, and the right button for rotating the player.
    public void Mode_Standard() {
        _LeftStick.SetActive(true);
        _Fire2.SetActive(true);
        _Fire1.SetActive(false);
    }

    // Interact Mode allows the player to move and interact.
    public void Mode_Interact() {
        _LeftStick.SetActive(true);
        _Fire2.SetActive(true);
        _Fire1.SetActive(true);
    }

    /// <summary>
    /// Watching allows only Fire1, with no movement or rotation.
    /// </summary>
    public void Mode_Watching() {
        _LeftStick.SetActive(false);
        _Fire2.SetActive(false);
        _Fire1.SetActive(true);
    }
}
