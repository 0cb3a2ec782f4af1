/*
 * On the Destructable's death, emits splinters in the set colour over the child mesh bounds, or
 * over a unit box at the object's position when there is no MeshRenderer. It does nothing without
 * an FXController.
 */
using UnityEngine;

[RequireComponent(typeof(Destructable))]
public class FXDeathSplinter : MonoBehaviour
{
    [SerializeField]
    private Color color = Color.magenta;
    
    private void Awake()
    {
        var destructable = GetComponent<Destructable>();
        // Destroy is deferred until the end of the frame, so OnDie still runs even if DestroySelf
        // is called first.
        destructable.onDie.AddListener(OnDie);
    }

    private void OnDie()
    {
        var fxController = FXController.Instance;
        if (fxController)
        {
            var meshRenderer = GetComponentInChildren<MeshRenderer>();
            if (meshRenderer)
            {
                fxController.EmitSplinter(meshRenderer.bounds, color);
            }
            else
            {
                fxController.EmitSplinter(new Bounds(transform.position, Vector3.one), color);
            }
        }
    }
}
