/*
 * Adds no behaviour of its own; its attributes make Unity attach Destructable, Measure,
 * MeasureByCollider and MassByMeasure.
 */
using UnityEngine;

[RequireComponent(typeof(Destructable))]
[RequireComponent(typeof(Measure), typeof(MeasureByCollider), typeof(MassByMeasure))]
public class CityObject : MonoBehaviour
{
}
