/*
 * Base for damage sources. Value tracks the owner's Measure times balance.measureToDamage, capped
 * at damageMax. ApplyDamage lowers a target's Health and then fires onDamage or onKill. Awake
 * subscribes to measure changes and applies the current value once, so an override must call
 * base.Awake before Value is used.
 */
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

[RequireComponent(typeof(Measure))]
public abstract class Damage : MonoBehaviour
{
    private class UnityEventDestructable : UnityEvent<Destructable> {}
    
    public readonly UnityEvent<float> onValueChanged = new UnityEventFloat();
    
    private BalanceInfo balance;
    private Measure measure;

    [SerializeField]
    private float value = 1;
    
    public readonly UnityEvent<Destructable> onKill = new UnityEventDestructable();
    public readonly UnityEvent<Destructable> onDamage = new UnityEventDestructable();

    public float Value
    {
        get => value;
        set => onValueChanged.Invoke(this.value = value);
    }

    private void OnMeasureChange(float value)
    {
        Value = Mathf.Min(value * balance.measureToDamage, balance.damageMax);
    }

    protected void ApplyDamage(Destructable target, bool instant = false)
    {
        if (!target.enabled)
        {
            return;
        }
        // Targets too large relative to this object are immune; with threshold 2, a target measure
        // of 5 against our 2 gives 2.5 and is skipped.
        if (target.Measure.Value / measure.Value > balance.damageMeasureThreshold)
        {
            return;
        }
        // Instant-kill targets use their own, separate size ratio limit.
        if (target is DestructableInstant && target.Measure.Value / measure.Value > balance.damageMeasureThresholdInstant)
        {
            return;
        }
        
        if (instant)
        {
            target.Health -= Value;
        }
        else
        {
            // Without `instant`, Value acts as damage per second for callers that run every frame.
            target.Health -= Value * Time.deltaTime;
        }

        // Alive is checked after the hit, so a hit that empties health fires onKill instead of
        // onDamage.
        if (target.IsAlive)
        {
            onDamage.Invoke(target);
        }
        else
        {
            onKill.Invoke(target);
        }
    }

    protected virtual void Awake()
    {
        balance = SingletonScriptableObject<BalanceInfo>.Instance;
        measure = GetComponent<Measure>();
        measure.onValueChanged.AddListener(OnMeasureChange);
        OnMeasureChange(measure.Value);
    }
}
