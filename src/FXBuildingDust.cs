/*
 * Emits building dust from child transforms tagged FxTemporaire whenever the Destructable loses
 * health, in proportion to the normalized loss. After death it starts a routine that emits from
 * those points in turn every frame. The previous normalized health is kept between calls to
 * measure each loss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Destructable))]
public class FXBuildingDust : MonoBehaviour
{
    private const float dustRate = 250;

    private Destructable destructable;
    private float oldHealthNormalized;
    private List<Transform> dustSpawnPoints = new List<Transform>();
    
    private void Awake()
    {
        destructable = GetComponent<Destructable>();
        destructable.onHealthChanged.AddListener(OnHealthChanged);
        oldHealthNormalized = destructable.HealthNormalized;
        
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.CompareTag("FxTemporaire"))
            {
                dustSpawnPoints.Add(child);
            }
        }
    }

    private void OnHealthChanged(float health)
    {
        var healthNormalized = destructable.HealthNormalized;
        if (healthNormalized < oldHealthNormalized)
        {
            var damageAmountNormalized = oldHealthNormalized - healthNormalized;
            var fx = FXController.Instance;
            if (fx)
            {
                for (int i = 0; i < dustSpawnPoints.Count; i++)
                {
                    // A loss of 0.1 requests round(0.1 * 250) = 25 particles per point;
                    // FXController caps this per frame.
                    fx.EmitBuildingDust(dustSpawnPoints[i], Mathf.RoundToInt(damageAmountNormalized * dustRate));
                }
            }
        }

        if (!destructable.IsAlive)
        {
            // The routine only stops when the GameObject is deactivated or destroyed.
            StartCoroutine(SpawnDustRoutine());
        }
        
        oldHealthNormalized = healthNormalized;
    }

    private IEnumerator SpawnDustRoutine()
    {
        var fx = FXController.Instance;
        if (fx == null || dustSpawnPoints.Count == 0)
        {
            yield break;
        }
        
        // This endless loop yields once per frame, and `i % Count` cycles through the spawn
        // points.
        for (int i = 0; ; i++)
        {
            fx.EmitBuildingDust(dustSpawnPoints[i % dustSpawnPoints.Count], Mathf.RoundToInt(dustRate));
            yield return null;
        }
    }
}
