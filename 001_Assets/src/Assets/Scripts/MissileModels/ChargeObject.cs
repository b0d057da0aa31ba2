/*
 * Serializable pair linking an ability type to its GameObject for inspector lists.
 */
using UnityEngine;

[System.Serializable]
public class ChargeObject
{
    public AbilityType type;
    public GameObject ability;
}
