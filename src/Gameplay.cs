/*
 * The Start coroutine brings the scene up in a fixed order: the city found in the scene, the
 * players on that city, the camera and HUD on those players, and the game clock last, so the
 * countdown begins only when the rest is ready. Progress goes out as 0, 0.25, 0.5, 0.75 and 1,
 * then onInitialized.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

// The start of the game scene: it joins the level's city, the players, the camera, the HUD and the game.
public class Gameplay : UniqueBehaviour<Gameplay>
{
    [SerializeField]
    private PlayersController players;

    [SerializeField]
    private GameController game;

    [SerializeField]
    private CameraGameplay cameraGameplay;

    [SerializeField]
    private UIGameplayController ui;

    public readonly UnityEvent<float> onInitProgress = new UnityEventFloat();
    public readonly UnityEvent onInitialized = new UnityEvent();

    public PlayersController Players => players;
    public GameController Game => game;

    private IEnumerator Start()
    {
        onInitProgress.Invoke(0);

        var city = FindObjectOfType<CityController>();
        city.Init();
        onInitProgress.Invoke(0.25f);
        // Each yield lets a frame pass between steps, so a progress listener can show the value.
        yield return null;

        players.Init(city);
        onInitProgress.Invoke(0.5f);
        yield return null;

        cameraGameplay.Init(players);
        ui.Init(game, players);
        onInitProgress.Invoke(0.75f);
        yield return null;

        game.Init(players);
        onInitProgress.Invoke(1);
        onInitialized.Invoke();
    }
}
