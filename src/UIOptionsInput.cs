/*
 * One toggle per direction provider; the toggle's position in the array is the InputController
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using DordeVel;

public class UIOptionsInput : MonoBehaviour
{
	[SerializeField] private Toggle[] directionProvidersToggles = null;

	public int DirectionProviderIndex
	{
		get { return SingletonScriptableObject<InputController>.Instance.DirectionProviderIndex; }
		set { SingletonScriptableObject<InputController>.Instance.DirectionProviderIndex = value; }
	}

	private void Awake()
	{
		for (int i = 0; i < directionProvidersToggles.Length; i++)
		{
			Toggle toggle = directionProvidersToggles[i];
			// isOn is set before the listener is added, so the initial state writes nothing back.
			toggle.isOn = i == DirectionProviderIndex;

			int capturedI = i;
			toggle.onValueChanged.AddListener((bool on) =>
			{
				// Only a toggle turning on writes, so the off events from others in a group are
				// ignored.
				if (on)
				{
					DirectionProviderIndex = capturedI;
				}
			});
		}
	}
}
