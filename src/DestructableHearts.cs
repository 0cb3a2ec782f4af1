/*
 * Splits health into heartsMax equal hearts and lets each cooldown window take at most the heart
 * being hit. On the first decrease after the cooldown has run out, the floor HealthMin drops to
 * the start of that heart. Every later set, up or down, is clamped to that floor until another
 * decrease after the cooldown lowers it. Only the setter is overridden; reads use the base getter.
 */
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

[RequireComponent(typeof(Measure))]
public class DestructableHearts : Destructable
{
    private float healthMin;

    [Range(3, 5)]
    [SerializeField]
    private int heartsMax = 3;

    [SerializeField]
    [Range(0, 10)]
    private float heartCooldown = 3;
    
    /// <summary>
    /// Starting at -1 makes the very first decrease open a window, since the level time is never
    /// negative.
    /// </summary>
    private float healthMinTimeout = -1f;

    public readonly UnityEvent<float> onHealthMinChanged = new UnityEventFloat();
    
    public int FullHearts => HealthToFullHearts(health);
    /// <summary>
    /// Gives the filled part of the current heart: health 25 of 30 with 3 hearts gives 2.5, so 0.5.
    /// </summary>
    public float PartialHeartNormalized => Mathf.Repeat((heartsMax * health) / HealthMax, 1);

    private float healthPerHeart => HealthMax / heartsMax;
    
    public float HealthMin
    {
        get => healthMin;
        private set => onHealthMinChanged.Invoke(healthMin = value);
    }

    public override float Health
    {
        set
        {
            if (healthMinTimeout < Time.timeSinceLevelLoad && value < health)
            {
                healthMinTimeout = Time.timeSinceLevelLoad + heartCooldown;
                // The tiny offset counts health that sits exactly on a boundary as the heart
                // below: with max 30, 3 hearts and health 20, it floors to 1 heart, so the floor
                // is 10; without it, the floor would be 20 and the hit would do nothing.
                var fullHearts = HealthToFullHearts(health - 0.000001f * healthPerHeart);
                HealthMin = HeartsToHealth(fullHearts);
            }

            // On the last heart the floor is 0, so a fatal hit is possible; health 8 of 30 floors
            // to 0 hearts.
            value = Mathf.Clamp(value, HealthMin, HealthMax);
            base.Health = value;
        }
    }

    public int HealthToFullHearts(float health) => Mathf.FloorToInt((heartsMax * health) / HealthMax);
    public float HeartsToHealth(int hearts) => (HealthMax * hearts) / heartsMax;
}
