/*
 * Loads the menu or a game level, reporting start, progress, finish and failure through events,
 * and allows one load at a time. A game load replaces the open scenes with the level and then adds
 * the shared game scene. The load finishes only when the Gameplay instance reports it has
 * initialized. Progress is split into three parts: 0 to 0.45 for the level, 0.45 to 0.9 for the
 * game scene, and 0.9 to 1 for gameplay setup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

public class ScenesController : Singleton<ScenesController>
{
    [Scene]
    [SerializeField]
    private string sceneMenu;
    [Scene]
    [SerializeField]
    private string sceneGame;

    public readonly UnityEvent<float> onLoadingProgress = new UnityEventFloat();

    public readonly UnityEvent<string> onLoadingStart = new UnityEventString();
    public readonly UnityEvent<string> onLoadingFinish = new UnityEventString();
    public readonly UnityEvent<string> onLoadingFail = new UnityEventString();

    private Coroutine loadRoutine;

    protected override void Awake()
    {
        base.Awake();

        onLoadingStart.AddListener(s => Debug.LogFormat("Loading '{0}' Start", s));
        onLoadingFinish.AddListener(s => Debug.LogFormat("Loading '{0}' Finish", s));
        onLoadingFail.AddListener(s => Debug.LogWarningFormat("Loading '{0}' Fail", s));

        // Catches each new Gameplay instance so its setup progress can be added to the loading
        // bar.
        UniqueBehaviour<Gameplay>.onInstanceChanged.AddListener(OnGameplay);
    }

    public void GotoMenu()
    {
        // A second request during a load is ignored.
        if (loadRoutine != null)
        {
            return;
        }

        loadRoutine = StartCoroutine(LoadMenu());
    }

    IEnumerator LoadMenu()
    {
        onLoadingStart.Invoke(sceneMenu);
        onLoadingProgress.Invoke(0);

        var loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneMenu, UnityEngine.SceneManagement.LoadSceneMode.Single);

        while (!loading.isDone)
        {
            // AsyncOperation.progress is passed through unscaled for the menu.
            onLoadingProgress.Invoke(loading.progress);
            yield return null;
        }

        onLoadingFinish.Invoke(sceneMenu);

        // Clearing the routine allows the next load request.
        loadRoutine = null;
    }

    public void GotoGame(string sceneName)
    {
        if (loadRoutine != null)
        {
            return;
        }

        loadRoutine = StartCoroutine(LoadGame(sceneName));
    }

    IEnumerator LoadGame(string levelSceneName)
    {
        onLoadingStart.Invoke(levelSceneName);
        onLoadingProgress.Invoke(0);
        float levelLoadingSceneMax = 0.45f;

        var loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelSceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);

        while (!loading.isDone)
        {
            // The level scene fills only 0 to 0.45 of the bar.
            onLoadingProgress.Invoke(levelLoadingSceneMax * loading.progress);
            yield return null;
        }

        // Additive, so the game scene joins the level already loaded.
        loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneGame, UnityEngine.SceneManagement.LoadSceneMode.Additive);

        while (!loading.isDone)
        {
            // Halfway through this load the bar reads 0.675.
            onLoadingProgress.Invoke(Mathf.Lerp(levelLoadingSceneMax, GameLoadingSceneMax, loading.progress));
            yield return null;
        }
    }

    /// <summary>
    /// Marks where scene loading ends and gameplay setup takes over the progress bar.
    /// </summary>
    private const float GameLoadingSceneMax = 0.9f;

    void OnGameplayInitProgress(float progress)
    {
        // Setup progress of 0.5 shows as 0.95.
        onLoadingProgress.Invoke(Mathf.Lerp(GameLoadingSceneMax, 1, progress));
    }

    void OnGameplay(Gameplay instance)
    {
        // The event also fires with null when the instance goes away. There is nothing to
        // subscribe to then.
        if (instance == null)
        {
            return;
        }

        instance.onInitProgress.AddListener(OnGameplayInitProgress);
        instance.onInitialized.AddListener(OnGameplayInitialized);
    }

    void OnGameplayInitialized()
    {
        // Stops progress reports now that loading is complete.
        Gameplay.Instance.onInitProgress.RemoveListener(OnGameplayInitProgress);

        onLoadingProgress.Invoke(1);
        onLoadingFinish.Invoke(sceneGame);

        // The game load finishes here rather than in LoadGame, so further loads stay blocked until
        // gameplay has initialized.
        loadRoutine = null;
    }
}
