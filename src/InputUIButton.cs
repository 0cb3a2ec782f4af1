/*
 * Makes an on-screen button that sets its InputButton bit in the nearest InputButtonsProvider
 * above it and shrinks while held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputUIButton : EventTrigger
{
    [SerializeField]
    private InputButton button;

    private InputButtonsProvider input;

    public override void OnPointerDown(PointerEventData eventData)
    {
        // Stays disabled when Awake found no provider in the parents.
        if (!enabled)
        {
            return;
        }

        input[button] = true;

        // 1/φ == φ - 1
        transform.localScale = Vector3.one * 0.618034f;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }

        input[button] = false;
        transform.localScale = Vector3.one;
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        // Dragging off the button counts as a release, so it cannot stay stuck pressed.
        OnPointerUp(eventData);
    }

    void Awake()
    {
        input = GetComponentInParent<InputButtonsProvider>();
        if (input == null)
        {
            enabled = false;
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
}
