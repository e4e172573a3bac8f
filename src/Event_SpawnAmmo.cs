using UnityEngine;

/// <summary>
/// Makes a linked ammunition pickup appear with the given amount.
/// </summary>
public class Event_SpawnAmmo : MonoBehaviour
{
    public objAmmo _Ammo;
    public int _AmmunitionAmount;

    public void Action()
    {
        _Ammo._AmmunitionAmount = _AmmunitionAmount;
        _Ammo.gameObject.SetActive(true);
    }
}
