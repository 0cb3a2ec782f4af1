/*
 * Sets the Measure once to the collider's world-bounds volume: bounds 2 by 3 by 4 give 24.
 */
using UnityEngine;

[RequireComponent(typeof(Measure))]
public class MeasureByCollider : MonoBehaviour
{
    private void Awake()
    {
        var size = GetComponent<Collider>().bounds.size;
        GetComponent<Measure>().Value = size.x * size.y * size.z;
    }
}
