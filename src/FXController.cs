/*
 * Central effects hub, reached through the static Instance that each Awake overwrites. It creates
 * the dust, splinter and hit particle systems once as its children, then moves and reshapes them
 * on every request and emits from them. Fire and small explosions are instantiated anew per call.
 * Dust and splinters are skipped for points outside the main camera's view; hits and explosions
 * are not checked.
 */
using System;
using UnityEngine;
using DordeVel;

public class FXController : MonoBehaviour
{
    public static FXController Instance { get; private set; }

    [SerializeField]
    private ParticleSystem buildingDustPrefab;
    private Vector3[] buildingDustInitialScales;
    private ParticleSystem[] buildingDustParticles;
    
    [SerializeField]
    private ParticleSystem splinterPrefab;
    private ParticleSystem splinterParticles;
    
    [SerializeField]
    private ParticleSystem firePrefab;

    [SerializeField]
    private ParticleSystem hitPrefab;
    private ParticleSystem hitParticles;

    [SerializeField]
    private ParticleSystem explosionSmallPrefab;

    [Range(1, 1000)]
    [SerializeField]
    private int particlesPerSecMax = 60;

    [Range(1, 100)]
    [SerializeField]
    private int splinterCount = 10;
    private ParticleSystem.EmitParams splinterEmission;

    private void Awake()
    {
        Instance = this;

        // The dust prefab may hold several systems; each one's original shape scale is saved so
        // later scaling multiplies it instead of building on the last call.
        buildingDustParticles = Instantiate(buildingDustPrefab, Vector3.zero, Quaternion.identity, transform)
            .GetComponentsInChildren<ParticleSystem>();
        buildingDustInitialScales = new Vector3[buildingDustParticles.Length];
        for (int i = 0; i < buildingDustInitialScales.Length; i++)
        {
            buildingDustInitialScales[i] = buildingDustParticles[i].shape.scale;
        }

        splinterParticles = Instantiate(splinterPrefab, Vector3.zero, Quaternion.identity, transform);
        hitParticles = Instantiate(hitPrefab, Vector3.zero, Quaternion.identity, transform);
    }

    public void EmitBuildingDust(Transform place, int amount)
    {
        if (!IsVisible(place.position))
        {
            return;
        }
        
        // The per-second cap is shared across systems plus one; 60 per second at deltaTime 0.02
        // with 3 systems gives ceil(1.2 / 4) = 1 particle per system per call.
        var partMax = Mathf.CeilToInt(particlesPerSecMax * Time.deltaTime / (buildingDustParticles.Length + 1));
        for (int i = 0; i < buildingDustParticles.Length; i++)
        {
            var particles = buildingDustParticles[i];
            var particlesShape = particles.shape;
            particlesShape.position = place.position;
            particlesShape.rotation = place.eulerAngles;
            // The emitter takes the place's world scale times the system's original shape scale.
            var scale = place.lossyScale;
            scale.Scale(buildingDustInitialScales[i]);
            particlesShape.scale = scale;
            particles.Emit(Mathf.Min(amount, partMax));
        }
    }

    public void EmitSplinter(Bounds bounds, Color color)
    {
        if (!IsVisible(bounds.center))
        {
            return;
        }
        
        var particlesShape = splinterParticles.shape;
        particlesShape.position = bounds.center;
        particlesShape.scale = bounds.size;
        // The one reused EmitParams only overrides start colour; the other emit settings are left
        // as set.
        splinterEmission.startColor = color;
        splinterParticles.Emit(splinterEmission, splinterCount);
    }
    
    public void SpawnFire(Transform place, Vector3 position)
    {
        // Fire is parented to the place so it follows it; the small explosion below is left
        // unparented.
        Instantiate(firePrefab, position, Quaternion.identity, place);
    }
    
    public void SpawnHit(Vector3 position)
    {
        var particlesShape = hitParticles.shape;
        particlesShape.position = position;
        hitParticles.Emit(10);
    }

    public void SpawnExplosionSmall(Vector3 position)
    {
        Instantiate(explosionSmallPrefab, position, Quaternion.identity);
    }

    public static bool IsVisible(Vector3 point)
    {
        var gameCamera = Camera.main;
        // A scene with no main camera counts every point as visible.
        return !gameCamera || Const.UnitRect.Contains(gameCamera.WorldToViewportPoint(point));
    }

    private void OnValidate()
    {
        // Keeps the hub at the world origin, where the pooled systems were created, so shape
        // positions given in world coordinates land there while rotation and scale stay unchanged.
        transform.position = Vector3.zero;
        name = GetType().Name;
    }
}
