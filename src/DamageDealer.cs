/*
 * Marks an object as a damage source and holds its damage per hit.
 */
using UnityEngine;

public class DamageDealer : MonoBehaviour
{
    [SerializeField] private int damageValue;

    public int DamageValue { get { return damageValue; } set { damageValue = value; } }

    private float bonusTimer;
}
