/*
 * Pins a UI element to a point in 3D space each LateUpdate by setting its anchors to the target's
 * viewport position. It raises onInView when that point enters or leaves view and destroys itself
 * once the target is gone.
 */
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

[RequireComponent(typeof(RectTransform))]
public class UIPositionFrom3D : MonoBehaviour
{
	public Transform Target { get; set; }
	[SerializeField] private Vector3 offsetLocal;
	[SerializeField] private bool clampPosition;
	protected RectTransform rectTransform { get; private set; }

	public readonly UnityEvent<bool> onInView = new UnityEventBool();
	private bool inView;
	private bool InView
	{
		set
		{
			// onInView fires only when visibility actually changes.
			if (inView != value)
			{
				inView = value;
				onInView.Invoke(inView);
			}
		}
		get { return inView; }
	}

	protected virtual void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	protected virtual void LateUpdate()
	{
		if (Target == null)
		{
			Destroy(gameObject);
			return;
		}

		Camera camera = Camera.main ?? Camera.allCameras[0];
		Vector3 point = camera.WorldToViewportPoint(Target.TransformPoint(offsetLocal));

		// Negative z means the point is behind the camera, where the viewport x and y come out
		// mirrored; negating them puts the marker on the matching side.
		if (point.z < 0f)
		{
			point.x = -point.x;
			point.y = -point.y;
		}

		InView = Const.UnitRect.Contains(point);

		// Clamping keeps the element on the screen edge rather than letting it leave view.
		if (clampPosition)
		{
			point.x = Mathf.Clamp01(point.x);
			point.y = Mathf.Clamp01(point.y);
		}

		// With zero offset and both anchors at the viewport point, the element sits at that
		// fraction of its parent rect.
		rectTransform.anchoredPosition = Vector2.zero;
		Vector2 anchor = point;
		rectTransform.anchorMax = anchor;
		rectTransform.anchorMin = anchor;
	}
}
