/*
 * Holds an ammunition amount that is set from code and hidden from the inspector.
 */
using UnityEngine;

public class objAmmo : MonoBehaviour
{
    [HideInInspector]
    public int _AmmunitionAmount;
}
