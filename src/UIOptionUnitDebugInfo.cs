/*
 * Binds this Toggle to UIUnitDebugInfo.visible, reading it at start and writing it back on each
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class UIOptionUnitDebugInfo : MonoBehaviour
{
	private void Start()
	{
		var toggle = GetComponent<Toggle>();

		toggle.onValueChanged.AddListener(ChangeValue);
		toggle.isOn = UIUnitDebugInfo.visible;
	}

	private void ChangeValue(bool on)
	{
		UIUnitDebugInfo.visible = on;
	}
}
