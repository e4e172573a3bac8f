using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds what each story stage runs, one event per stage number, and the death sequence. Sits
/// beside Management on the object tagged Management.
/// </summary>
public class Stages : MonoBehaviour
{
    public UnityEvent[] _StageEvents;
    public float _DeathMenuDelay = 2f;

    public void NextStage(int stage)
    {
        Debug.Log("Stage " + stage);

        // A stage without an event holds nothing to run.
        if (stage >= 0 && stage < _StageEvents.Length && _StageEvents[stage] != null)
        {
            _StageEvents[stage].Invoke();
        }
    }

    /// <summary>
    /// Started by Player.GetHit at 0 HP: waits for the death animation, then opens the death menu.
    /// </summary>
    public IEnumerator Death()
    {
        yield return new WaitForSeconds(_DeathMenuDelay);

        TouchMenu _TouchMenu = GameObject.FindWithTag("Playr").GetComponentInChildren<TouchMenu>();
        if (_TouchMenu)
        {
            _TouchMenu.LoadDeathMenu();
        }
        yield return null;
    }
}
