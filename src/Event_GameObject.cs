using UnityEngine;

/// <summary>
/// Switches a linked object on or off.
/// </summary>
public class Event_GameObject : MonoBehaviour
{
    public GameObject _GameObject;
    public bool _Enable = true;

    public void Action()
    {
        _GameObject.SetActive(_Enable);
    }
}
