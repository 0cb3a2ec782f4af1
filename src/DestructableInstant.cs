/*
 * Any drop in health kills outright; any other set, even an equal value, restores full health.
 */
using UnityEngine;

[RequireComponent(typeof(Measure))]
public class DestructableInstant : Destructable
{
    public override float Health
    {
        set => base.Health = value < base.Health ? 0 : HealthMax;
    }
}
