/*
 * Hint text on the loading screen. Init subscribes it to scene loading starts and to game mode
 * changes, so it hides itself when the menu scene loads and shows the title and body for the
 * current mode.
 */
using UnityEngine;
using UnityEngine.UI;
using DordeVel;

public class UILoadingHint : MonoBehaviour
{
	[Scene]
	[SerializeField] private string menuScene = null;
	[SerializeField] private Text title = null;
	[SerializeField] private Text body = null;
	[SerializeField] private string textTitleClassic = null;
	[SerializeField] private string textBodyClassic = null;
	[SerializeField] private string textTitleSurvival = null;
	[SerializeField] private string textBodySurvival = null;

	public void Init()
	{
		Singleton<ScenesController>.Instance.onLoadingStart.AddListener(OnLoadingScene);

		GameModeInfo modeInfo = SingletonScriptableObject<GameModeInfo>.Instance;
		modeInfo.onModeChanged.AddListener(OnGameModeChanged);
		// Applies the current mode right away, since the change event only fires on later changes.
		OnGameModeChanged(modeInfo.Mode);
	}

	private void OnLoadingScene(string sceneName)
	{
		// Shown for every scene except the one set as menuScene.
		gameObject.SetActive(sceneName != menuScene);
	}

	private void OnGameModeChanged(GameModeInfo.GameMode mode)
	{
		// Modes other than Classic and Survival leave the previous text in place.
		switch (mode)
		{
		case GameModeInfo.GameMode.Classic:
			title.text = textTitleClassic;
			body.text = textBodyClassic;
			break;
		case GameModeInfo.GameMode.Survival:
			title.text = textTitleSurvival;
			body.text = textBodySurvival;
			break;
		}
	}
}
