/*
 * Scales a transform, itself by default, from its Measure value and updates the scale whenever the
 * value changes.
 */
using UnityEngine;

[RequireComponent(typeof(Measure))]
public class ScaleByMeasure : MonoBehaviour
{
    [SerializeField]
    private Transform scaleTarget;

    private Measure measure;

    [Range(0.1f, 10)]
    [SerializeField]
    private float scaleRate = 1;

    private void Awake()
    {
        if (scaleTarget == null)
        {
            scaleTarget = transform;
        }

        measure = GetComponent<Measure>();
        measure.onValueChanged.AddListener(OnMeasureChange);
        OnMeasureChange(measure.Value);
    }

    private void OnMeasureChange(float value)
    {
        // The cube root makes volume follow the value. A value of 8 at rate 1 gives scale 2.
        scaleTarget.localScale = Vector3.one * Mathf.Pow(value * scaleRate, 1f / 3);
    }
}
