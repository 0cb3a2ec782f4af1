/*
 * Main menu controller. It toggles the options panel, asks ScenesController to load the game scene
 * named "Default", and at start hides the panel and runs the loading overlay's Init.
 */
using UnityEngine;

public class MainMenu : DordeVel.UniqueBehaviour<MainMenu>
{
	[SerializeField] private RectTransform optionsPanel = null;
	[SerializeField] private UILoading loading = null;

	public bool ShowOptionsPanel
	{
		get { return optionsPanel.gameObject.activeSelf; }
		set
		{
			// ForceUpdateRectTransforms makes the panel's layout recompute in the same frame it is
			// shown or hidden.
			optionsPanel.gameObject.SetActive(value);
			optionsPanel.ForceUpdateRectTransforms();
		}
	}

	public void SwitchOptionsPanel()
	{
		ShowOptionsPanel = !ShowOptionsPanel;
	}

	public void StartGame()
	{
		ScenesController scenes = DordeVel.Singleton<ScenesController>.Instance;
		if (scenes)
		{
			scenes.GotoGame("Default");
		}
	}

	private void Start()
	{
		ShowOptionsPanel = false;

		if (loading)
		{
			loading.Init();
		}
	}
}
