/*
 * Floating debug text over a unit, listing measure, damage, health and mass from components found
 * in its parents. It is kept only if the static visible flag is on when it wakes, so changing the
 * flag later affects only new instances.
 */
using UnityEngine;
using System.Text;

[RequireComponent(typeof(TextMesh))]
public class UIUnitDebugInfo : MonoBehaviour
{
	private TextMesh text;

	private Measure measure;
	private Damage damage;
	private Destructable destructable;
	private Rigidbody body;

	public static bool visible = false;

	private void Awake()
	{
		if (!visible)
		{
			Destroy(gameObject);
			return;
		}

		text = GetComponent<TextMesh>();
		measure = GetComponentInParent<Measure>();
		damage = GetComponentInParent<Damage>();
		destructable = GetComponentInParent<Destructable>();
		body = GetComponentInParent<Rigidbody>();
	}

	private void Update()
	{
		StringBuilder sb = new StringBuilder();

		if (measure)
		{
			sb.AppendLine($"Measure={measure.Value.ToString("F1")}");
		}
		if (damage)
		{
			sb.AppendLine($"Damage={damage.Value.ToString("F1")}");
		}
		if (destructable)
		{
			sb.AppendLine($"Health={destructable.Health.ToString("F0")}/{destructable.HealthMax.ToString("F0")}");
		}
		if (body)
		{
			sb.AppendLine($"Mass={body.mass.ToString("F1")}");
		}

		text.text = sb.ToString();

		// Copies the main camera's rotation so the text always faces the view.
		transform.rotation = Camera.main.transform.rotation;
		// Cancels the parent's scale. A parent scale of (1,1,1) has magnitude about 1.73, giving a
		// local scale of about 0.58.
		transform.localScale = Vector3.one / transform.parent.lossyScale.magnitude;
	}
}
