/*
 * Is the base for touch-pad providers. Pointer start, move and stop calls from the touch pad
 * update Direction.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class InputProviderUI : InputDirectionProvider
{
    public virtual void OnPointerStart(PointerEventData data)
    {
        // By default a press acts like a move, so the first touch already sets a direction.
        OnPointerMove(data);
    }

    public abstract void OnPointerMove(PointerEventData data);

    public virtual void OnPointerStop()
    {
        // Releasing the pointer zeroes the direction.
        Direction = Vector2.zero;
    }
}
