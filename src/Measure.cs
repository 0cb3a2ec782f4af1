using UnityEngine;
using UnityEngine.Events;
using DordeVel;

// The size of a thing, as a volume.
public class Measure : MonoBehaviour
{
    [SerializeField]
    private float value = 1;

    public readonly UnityEvent<float> onValueChanged = new UnityEventFloat();

    public float Value
    {
        get => value;
        set => onValueChanged.Invoke(this.value = value);
    }

    public float Radius => ToRadius(value);

    // Half the side of a cube of that volume.
    public static float ToRadius(float value) => 0.5f * Mathf.Pow(value, 1f / 3);
}
