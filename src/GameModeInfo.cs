/*
 * Keeps the chosen mode in PlayerPrefs as its int value, so an unset key reads as 0, Classic;
 * setting the current mode again writes nothing and raises no event.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "GameModeInfo", menuName = "GameModeInfo")]
public class GameModeInfo : DordeVel.SingletonScriptableObject<GameModeInfo>
{
	private const string KeyMode = "GameModeInfo_Mode";

	public enum GameMode
	{
		Classic,
		Survival,
	}

	public readonly UnityEvent<GameMode> onModeChanged = new UnityEventGameMode();

	public GameMode Mode
	{
		get { return (GameMode)PlayerPrefs.GetInt(KeyMode); }
		set
		{
			if (Mode == value)
			{
				return;
			}
			PlayerPrefs.SetInt(KeyMode, (int)value);
			onModeChanged.Invoke(value);
		}
	}

	private class UnityEventGameMode : UnityEvent<GameMode>
	{
	}
}
