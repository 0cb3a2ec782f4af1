/*
 * Builds mode toggles whose GameObject names are parsed, case-insensitively, as
 * GameModeInfo.GameMode values. Each toggle starts on for the current mode and sets the mode when
 * switched on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DordeVel;

public class UIModeSelector : MonoBehaviour
{
	[SerializeField] private Toggle[] modeButtons = null;

	private void Awake()
	{
		var modeInfo = SingletonScriptableObject<GameModeInfo>.Instance;
		var modeCurrent = modeInfo.Mode;

		for (int i = 0; i < modeButtons.Length; i++)
		{
			try
			{
				Toggle button = modeButtons[i];
				GameModeInfo.GameMode mode = (GameModeInfo.GameMode)
					Enum.Parse(typeof(GameModeInfo.GameMode), button.name, true);

				button.isOn = mode == modeCurrent;

				modeButtons[i].onValueChanged.AddListener((bool isOn) =>
				{
					if (isOn)
					{						
						SingletonScriptableObject<GameModeInfo>.Instance.Mode = mode;
					}
				});
			}
			catch
			{
			}
		}
	}
}
