using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the player to a target while the eyes are closed; _Active stays true until the eyes are
/// open and the controls are back.
/// </summary>
public class Event_Teleport : MonoBehaviour
{
    public Transform _Target;

    [HideInInspector]
    public bool _Active;

    public void Action()
    {
        _Active = true;
        StartCoroutine(Teleport());
    }

    IEnumerator Teleport()
    {
        Player _Player = GameObject.FindWithTag("Playr").GetComponent<Player>();

        _Player.DisableControls(false);
        _Player.CloseEyes();
        yield return new WaitForSeconds(1f);

        _Player.SetNewPosition(_Target.position, true);

        _Player.OpenEyes();
        yield return new WaitForSeconds(1f);

        _Player.EnableControls();
        _Active = false;
        yield return null;
    }
}
