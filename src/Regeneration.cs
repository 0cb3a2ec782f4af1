/*
 * Heals its Destructable steadily after a cooldown that restarts whenever health drops.
 */
using UnityEngine;

[RequireComponent(typeof(Destructable))]
public class Regeneration : MonoBehaviour
{
    private Destructable destructable;

    [Range(0, 1)]
    [SerializeField]
    private float rate = 0.1f;

    [SerializeField, Range(0, 10)]
    private float cooldown = 5;

    private float time;

    private float oldHealth;

    private void Awake()
    {
        destructable = GetComponent<Destructable>();
        destructable.onHealthChanged.AddListener(OnHealthChanged);
    }

    private void FixedUpdate()
    {
        // time holds the moment the cooldown ends. Before any damage it is 0, so healing starts at
        // once.
        if (time < Time.timeSinceLevelLoad)
        {
            // Heals a share of max health per second. With rate 0.1 and max 100 that is 10 per
            // second.
            destructable.Health += destructable.HealthMax * rate * Time.fixedDeltaTime;
        }
    }

    private void OnHealthChanged(float health)
    {
        // Only decreases restart the cooldown. Its own healing also raises this event but does
        // not.
        if (health < oldHealth)
        {
            time = Time.timeSinceLevelLoad + cooldown;
        }

        oldHealth = health;
    }
}
