using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Forwards Action to whatever is wired to myEvent.
/// </summary>
public class objSpriteBtn : MonoBehaviour {
    public UnityEvent myEvent;

    // Start is called before the first frame update
    void Start() {

    }

    public void Action() {
        myEvent.Invoke();
    }
}
