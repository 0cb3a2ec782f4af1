/*
 * Passes pointer down, drag and up events to the assigned UI direction provider. inputProvider
 * must be set in the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputUITouchPad : EventTrigger
{
    [SerializeField]
    private InputProviderUI inputProvider;

    public override void OnPointerDown(PointerEventData eventData)
    {
        inputProvider.OnPointerStart(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        inputProvider.OnPointerMove(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        inputProvider.OnPointerStop();
    }
}
