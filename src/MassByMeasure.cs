/*
 * Keeps the Rigidbody's mass equal to the Measure value, applying the current value at Awake and
 * every later change.
 */
using UnityEngine;

[RequireComponent(typeof(Measure), typeof(Rigidbody))]
public class MassByMeasure : MonoBehaviour
{
    private Rigidbody body;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
        var measure = GetComponent<Measure>();
        measure.onValueChanged.AddListener(OnMeasureChange);
        OnMeasureChange(measure.Value);
    }

    private void OnMeasureChange(float value)
    {
        body.mass = value;
    }
}
