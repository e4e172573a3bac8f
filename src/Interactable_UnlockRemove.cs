/*
 * Destroys one assigned object when its Interactable unlocks.
 */
using UnityEngine;

public class Interactable_UnlockRemove : MonoBehaviour
{
    public GameObject _GameObject;

    public void Action()
    {
        Destroy(_GameObject);
    }
}
