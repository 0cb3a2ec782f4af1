/*
 * Plays a damage effect on health changes, at most once per fxPeriod seconds. The effect is either
 * a small explosion on the upper surface of the first child MeshRenderer's bounds, or hit
 * particles at a random point inside those bounds.
 */
using UnityEngine;

[RequireComponent(typeof(Destructable))]
public class FXCityObjectDamaged : MonoBehaviour
{
    private Destructable destructable;

    private MeshRenderer view;
    private Transform viewTransform;

    private float fxTime;
    
    [SerializeField]
    private float fxPeriod = 0.5f;
    [SerializeField]
    private bool explode = true;
    
    private void Awake()
    {
        destructable = GetComponent<Destructable>();
        destructable.onHealthChanged.AddListener(OnHealthChanged);

        view = GetComponentInChildren<MeshRenderer>();
        viewTransform = view.transform;
    }

    private void OnHealthChanged(float health)
    {
        // fxTime starts at 0, so with period 0.5, changes in the first 0.5 seconds after load are
        // skipped.
        if (Time.timeSinceLevelLoad - fxPeriod < fxTime)
        {
            return;
        }

        fxTime = Time.timeSinceLevelLoad;
        
        var fxController = FXController.Instance;
        if (fxController)
        {
            var bounds = view.bounds;
            if (explode)
            {
                // The offset is a full bounds diagonal long, so the point is always outside the
                // box; ClosestPoint then pulls it onto the box surface, in the upper half because
                // y is made non-negative.
                var fxPoint = Random.onUnitSphere * view.bounds.size.magnitude;
                fxPoint.y = Mathf.Abs(fxPoint.y);
                fxPoint = bounds.ClosestPoint(bounds.center + fxPoint);
                fxController.SpawnExplosionSmall(fxPoint);
            }
            else
            {
                var fxPoint = Random.insideUnitSphere;
                // Scaling by the extents keeps the point inside an ellipsoid that fits within the
                // bounds.
                fxPoint.Scale(view.bounds.extents);
                fxController.SpawnHit(bounds.center + fxPoint);
            }
        }
    }
}
