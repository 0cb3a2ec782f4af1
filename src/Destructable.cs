/*
 * Holds health whose maximum follows the attached Measure times balance.measureToHealth, keeping
 * the same health fraction when the measure changes. Setting Health clamps it to [0, HealthMax],
 * fires onHealthChanged, and then fires onDie when health crosses to zero or onAlive when it rises
 * above zero. The object destroys itself on death through an onDie listener, toggled by
 * DestroyOnDie. Start fills health after the Awake calls.
 */
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

[RequireComponent(typeof(Measure))]
public class Destructable : MonoBehaviour
{
    private bool destroyOnDie;

    [SerializeField]
    private float healthMax = 1;

    [SerializeField]
    protected float health = 1;
    
    public readonly UnityEvent<float> onHealthChanged = new UnityEventFloat();
    public readonly UnityEvent<float> onHealthMaxChanged = new UnityEventFloat();
    public readonly UnityEvent onDie = new UnityEvent();
    public readonly UnityEvent onAlive = new UnityEvent();

    public float HealthMax
    {
        get => healthMax;
        // Changing the maximum does not clamp the current health.
        set => onHealthMaxChanged.Invoke(healthMax = value);
    }
    
    public virtual float Health
    {
        get => health;
        set
        {
            // Both flags come from the old value, before clamping; 3 to -5 reports one death, and
            // setting 0 when already at 0 fires neither event.
            var died = health > 0 && value <= 0;
            var revived = health <= 0 && value > 0;
            health = Mathf.Clamp(value, 0f, healthMax);
            onHealthChanged.Invoke(health);
            if (died)
            {
                onDie.Invoke();
            }
            else if (revived)
            {
                onAlive.Invoke();
            }
        }
    }

    public float HealthNormalized
    {
        // A healthMax of zero makes this float division give NaN or infinity.
        get => health / healthMax;
        set => Health = value * healthMax;
    }
    
    public bool IsAlive
    {
        get => Health > 0;
        set => Health = value ? HealthMax : 0;
    }

    public Measure Measure { get; private set; }
    
    public bool DestroyOnDie
    {
        get => destroyOnDie;
        set
        {
            // This guard stops DestroySelf from being added as a listener twice.
            if (destroyOnDie == value)
            {
                return;
            }
            // The assignment stores the new flag and tests it in the same step.
            if (destroyOnDie = value)
            {
                onDie.AddListener(DestroySelf);
            }
            else
            {
                onDie.RemoveListener(DestroySelf);
            }
        }
    }

    private void OnMeasureChange(float value)
    {
        // The fraction is kept: 5 of 10, with the max becoming 20, restores health to 10, and it
        // goes through the virtual Health setter, so subclass rules apply.
        var healthNormalized = HealthNormalized;
        HealthMax = value * BalanceInfo.Instance.measureToHealth;
        HealthNormalized = healthNormalized;
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }

    private void Awake()
    {
        Measure = GetComponent<Measure>();
        Measure.onValueChanged.AddListener(OnMeasureChange);
        OnMeasureChange(Measure.Value);
        // Other components can switch this off later; FXBuildingGoToHell does so in Start.
        DestroyOnDie = true;
    }

    private void Start()
    {
        Health = HealthMax;
    }
}
