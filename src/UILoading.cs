/*
 * Loading overlay that persists across scene loads, shown on ScenesController loading start,
 * hidden on finish and fed progress into its slider.
 */
using UnityEngine;
using UnityEngine.UI;
using DordeVel;

public class UILoading : MonoBehaviour
{
	[SerializeField] private Slider progressBar = null;
	[SerializeField] private UILoadingHint loadingHint = null;

	private static UILoading instance;

	public void Init()
	{
		// Only the first instance to run Init is kept; later copies destroy themselves.
		if (instance)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		// The whole root object is kept across scene loads, not just this component.
		DontDestroyOnLoad(transform.root.gameObject);

		var scenes = Singleton<ScenesController>.Instance;
		if (scenes == null)
		{
			Destroy(gameObject);
			return;
		}

		scenes.onLoadingStart.AddListener(_ => gameObject.SetActive(true));
		scenes.onLoadingFinish.AddListener(_ => gameObject.SetActive(false));
		scenes.onLoadingProgress.AddListener(OnLoadingProgress);

		// Hidden until the next loading start event shows it.
		gameObject.SetActive(false);

		if (loadingHint)
		{
			loadingHint.Init();
		}
	}

	private void OnLoadingProgress(float progress)
	{
		progressBar.value = progress;
	}
}
