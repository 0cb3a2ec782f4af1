/*
 * Feeds animator parameters from the parent's body, size and damage events. Speed comes from the
 * Rigidbody velocity. Radius follows the Measure component. Dolor counts the time spent in the
 * current moving or still state. Action is set briefly after damage and cleared on the following
 * physics step.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PlayerView : MonoBehaviour
{
    [SerializeField, Range(0.1f, 100)]
    private float movementSpeedThreshold = 1;

    [SerializeField]
    private int actionsCount = 3;

    private readonly int paramRadiusId = Animator.StringToHash("Radius");
    private readonly int paramSpeedId = Animator.StringToHash("Speed");
    private readonly int paramActionId = Animator.StringToHash("Action");
    private readonly int paramDolorId = Animator.StringToHash("Dolor");

    private bool dolorMovement;
    private bool paramActionJustSet;

    private Animator animator;
    private Rigidbody body;

    private Damage damage;

    private float paramRadius
    {
        set => animator.SetFloat(paramRadiusId, value);
    }

    private float paramSpeed
    {
        set => animator.SetFloat(paramSpeedId, value);
    }

    private int paramAction
    {
        set => animator.SetInteger(paramActionId, value);
    }

    private float paramDolor
    {
        get => animator.GetFloat(paramDolorId);
        set => animator.SetFloat(paramDolorId, value);
    }

    private void OnDamage(Destructable target)
    {
        // Random.Range with ints excludes the top value, so actionsCount 3 gives 1, 2 or 3. Zero
        // means no action.
        paramAction = 1 + UnityEngine.Random.Range(0, actionsCount);
        // Protects the new action from being cleared by the next FixedUpdate.
        paramActionJustSet = true;
    }

    private void Awake()
    {
        if (transform.parent == null)
        {
            // Removes only this component, because it relies on parent components.
            Destroy(this);
            return;
        }

        animator = GetComponent<Animator>();

        body = GetComponentInParent<Rigidbody>();

        Measure measure = GetComponentInParent<Measure>();
        if (measure)
        {
            // Converts each new measure value to a radius so later changes keep the animator in
            // step.
            measure.onValueChanged.AddListener(value => paramRadius = Measure.ToRadius(value));
            paramRadius = measure.Radius;
        }

        Damage damage = GetComponentInParent<Damage>();
        if (damage)
        {
            damage.onDamage.AddListener(OnDamage);
        }
    }

    private void FixedUpdate()
    {
        float speed = body.velocity.magnitude;
        paramSpeed = speed;

        // For example, with threshold 1 a speed of 0.5 counts as still.
        bool movement = speed > movementSpeedThreshold;
        if (dolorMovement == movement)
        {
            // Long time in same movement state
            paramDolor += Time.deltaTime;
        }
        else
        {
            // Changed movement state
            paramDolor = 0;
            // The new state is stored so the next step compares against it.
            dolorMovement = movement;
        }

        if (paramActionJustSet)
        {
            // The action set by damage survives one FixedUpdate, then drops back to 0.
            paramActionJustSet = false;
        }
        else
        {
            paramAction = 0;
        }
    }
}
