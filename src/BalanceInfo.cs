using UnityEngine;

[CreateAssetMenu(fileName = "BalanceInfo", menuName = "BalanceInfo")]
public class BalanceInfo : DordeVel.SingletonScriptableObject<BalanceInfo>
{
    // Damage per second for each unit of the attacker's Measure, and its cap.
    public float measureToDamage = 1;
    public float damageMax = 10000;

    // The biggest target, as a share of the attacker's Measure, that it can damage; and for targets that die at once.
    public float damageMeasureThreshold = 4;
    public float damageMeasureThresholdInstant = 1;

    // Health for each unit of Measure.
    public float measureToHealth = 1;
}
