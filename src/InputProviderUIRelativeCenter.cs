/*
 * Acts as a floating joystick: the first touch sets an anchor, and dragging away from it gives the
 * direction. Positions are measured in units of the screen's shorter side. The anchor follows the
 * finger when the drag exceeds twice the radius.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputProviderUIRelativeCenter : InputProviderUI
{
    private Vector2 startPosition;
    private Rect startPositionRect;

    [Range(0.01f, 0.5f)]
    [SerializeField]
    private float radius = 0.1f;

    protected override void Awake()
    {
        base.Awake();

        float r = radius * 2;
        // Sets the allowed anchor area. With radius 0.1, r is 0.2, so x may be 0.2 to 0.8 and y
        // may be 0.2 to 0.55.
        startPositionRect = Rect.MinMaxRect(r, r, 1 - r, 0.75f - r);
    }

    private void ClampStartPosition()
    {
        startPosition.x = Mathf.Clamp(startPosition.x, startPositionRect.xMin, startPositionRect.xMax);
        startPosition.y = Mathf.Clamp(startPosition.y, startPositionRect.yMin, startPositionRect.yMax);
    }

    public override void OnPointerStart(PointerEventData data)
    {
        // On a 1080×1920 screen this divides by 1080, so both axes share one unit.
        startPosition = data.position / Mathf.Min(Screen.width, Screen.height);
        ClampStartPosition();
    }

    public override void OnPointerMove(PointerEventData data)
    {
        Vector2 position = data.position / Mathf.Min(Screen.width, Screen.height);

        Vector2 delta = position - startPosition;
        float length = delta.magnitude;
        float maxLength = radius * 2;

        // Past twice the radius, the anchor is pulled along behind the finger and then kept inside
        // the allowed area.
        if (length > maxLength)
        {
            startPosition = position - delta.normalized * maxLength;
            ClampStartPosition();
        }
        
        // Uses the delta measured before the anchor moved. A delta of one radius or more gives
        // full length after the getter's clamp.
        Direction = delta / radius;
    }
}
