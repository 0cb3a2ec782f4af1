/*
 * Horizontal carousel that snaps to one grid cell at a time. The prev and next buttons step the
 * selection, and a drag ends on the cell nearest to where the content would be carried by its
 * throw speed. SnapRoutine then eases the scroll position to that cell. At most one snap runs at a
 * time, and it rereads SelectedIndex every frame, so a new selection made mid-snap retargets it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIScrollSelector : MonoBehaviour
{
	[SerializeField] private ScrollRect scroll = null;
	[SerializeField] private GridLayoutGroup itemsContainer = null;
	[SerializeField] private Button prevButton = null;
	[SerializeField] private Button nextButton = null;

	private int selectedIndex;

	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			// The index is clamped to the cells present, and each button is enabled only while
			// there is a cell in its direction.
			int countMax = CellsCount - 1;

			selectedIndex = Mathf.Clamp(value, 0, countMax);

			if (prevButton)
			{
				prevButton.interactable = selectedIndex > 0;
			}
			if (nextButton)
			{
				nextButton.interactable = selectedIndex < countMax;
			}

			if (snapRoutine == null)
			{
				snapRoutine = StartCoroutine(SnapRoutine());
			}
		}
	}
	public void SelectedIndexInc()
	{
		SelectedIndex += 1;
	}
	public void SelectedIndexDec()
	{
		SelectedIndex -= 1;
	}

	private int CellsCount
	{
		get { return itemsContainer.transform.childCount; }
	}
	private float CellSize
	{
		get { return itemsContainer.cellSize.x + itemsContainer.spacing.x * (CellsCount - 1f) / CellsCount; }
	}

	private float ScrollContentSize
	{
		get { return scroll.content.rect.size.x; }
	}
	private float ScrollNormalizedPosition
	{
		get { return scroll.horizontalNormalizedPosition; }
		set { scroll.horizontalNormalizedPosition = value; }
	}
	private float ScrollNormalizedVelocity { get; set; }
	[SerializeField] [Range(0f, 1f)] private float throwSensitivity = 0.125f;

	public void OnDragBegin()
	{
		StopSnap();
	}
	public void OnDrag(BaseEventData e)
	{
		PointerEventData pointerData = e as PointerEventData;
		if (pointerData == null)
		{
			return;
		}
		// Speed is the pointer's horizontal move in screen widths per second, negated because
		// dragging left scrolls the content right.
		ScrollNormalizedVelocity = -(pointerData.delta / new Vector2(Screen.width, Screen.height) / Time.deltaTime).x;
	}
	public void OnDragEnd()
	{
		// Example: 5 cells, position 0.4, speed 0.8 and sensitivity 0.125 project to 0.5, which
		// rounds to index 2.
		float scrollPositionCurrent = ScrollNormalizedPosition + ScrollNormalizedVelocity * throwSensitivity;

		SelectedIndex = Mathf.Clamp(Mathf.RoundToInt((CellsCount - 1) * scrollPositionCurrent), 0, CellsCount - 1);
	}

	private Coroutine snapRoutine;

	private IEnumerator SnapRoutine()
	{
		float targetSnapPosition;
		do
		{
			// Cell i of n lies at i/(n-1) of the scroll range, so index 2 of 5 cells is at 0.5.
			targetSnapPosition = (float)SelectedIndex / (CellsCount - 1);
			// Each frame covers the fraction deltaTime over decelerationRate of the remaining gap,
			// easing out until within 1e-6.
			ScrollNormalizedPosition += (targetSnapPosition - ScrollNormalizedPosition) * Time.deltaTime / scroll.decelerationRate;
			yield return null;
		}
		while (Mathf.Abs(ScrollNormalizedPosition - targetSnapPosition) > 1e-06f);

		snapRoutine = null;
	}
	private void StopSnap()
	{
		if (snapRoutine != null)
		{
			StopCoroutine(snapRoutine);
			snapRoutine = null;
		}
	}

	private void Start()
	{
		// Inertia is off so that after a drag only the snap moves the content.
		scroll.inertia = false;

		// Jumps straight to the selected cell first, then reapplies the index to refresh the
		// buttons.
		ScrollNormalizedPosition = (float)SelectedIndex / (CellsCount - 1);
		SelectedIndex = SelectedIndex;
	}
	private void OnEnable()
	{
		if (snapRoutine != null)
		{
			// Coroutines stop while the object is disabled, so a leftover handle is cleared and
			// the snap restarted.
			snapRoutine = null;

			SelectedIndex = SelectedIndex;
		}
	}
}
