/*
 * Maps the pointer's position in a zone to a -1 to 1 direction, the same way as the centre
 * variant. Here the canvas transform is assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputProviderUIAbsoluteTarget : InputProviderUI
{
    [SerializeField]
    protected RectTransform canvasTransform;

    [SerializeField]
    private RectTransform directionChangeZone;

    public override void OnPointerMove(PointerEventData data)
    {
        Vector3 position = data.position / (Vector2)canvasTransform.localScale - canvasTransform.rect.size * 0.5f;

        position = canvasTransform.TransformPoint(position);
        position = directionChangeZone.InverseTransformPoint(position);

        Rect rect = directionChangeZone.rect;
        // Gives (0, 0) at the zone centre and ±1 at its edges. The getter limits the length to 1.
        Direction = -Vector2.one + 2 * ((Vector2)position - rect.min) / rect.size;
    }
}
