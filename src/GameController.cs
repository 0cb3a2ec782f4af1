/*
 * Runs a match's clock and decides its end. Init subscribes to despawns, sets the clock to minus
 * countdownTime and announces the countdown; Update then adds scaled time and starts the game when
 * the clock reaches zero. In Classic the timer counts down gameTime and the match ends with the
 * local player's rating place; in Survival it counts up and only despawns end it. Finish runs at
 * most once, since it stops both Update and the despawn handler.
 */
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

public class GameController : MonoBehaviour
{
    [SerializeField]
    private float countdownTime = 3;

    [SerializeField]
    private float gameTime = 120;

    private PlayersController players;
    private float time;
    private bool finished;

    public readonly UnityEvent onCountdownStart = new UnityEvent();
    public readonly UnityEvent onGameTimerStart = new UnityEvent();
    public readonly UnityEvent<float> onGameTimer = new UnityEventFloat();
    public readonly UnityEvent<bool> onStarted = new UnityEventBool();
    public readonly UnityEvent<bool> onPaused = new UnityEventBool();
    public readonly UnityEvent<int> onOutcome = new UnityEventInt();

    public bool IsStarted { get; private set; }

    public bool IsPaused
    {
        get => Time.timeScale == 0;
        set
        {
            // Paused means a time scale of exactly 0; setting writes 0 or 1, so any other scale in
            // use is replaced.
            Time.timeScale = value ? 0 : 1;
            onPaused.Invoke(value);
        }
    }

    private bool IsSurvival => GameModeInfo.Instance.Mode == GameModeInfo.GameMode.Survival;

    public void Init(PlayersController players)
    {
        this.players = players;
        players.onDespawn.AddListener(OnDespawn);

        // A negative clock is the countdown: with countdownTime 3 it runs from -3 to 0 over three
        // scaled seconds.
        time = -countdownTime;
        onCountdownStart.Invoke();
    }

    private void Update()
    {
        if (players == null || finished)
        {
            return;
        }

        // Scaled time, so pausing also stops the clock.
        time += Time.deltaTime;
        if (!IsStarted)
        {
            if (time >= 0)
            {
                IsStarted = true;
                onStarted.Invoke(true);
                onGameTimerStart.Invoke();
            }
            // The frame that starts the game emits no timer value yet.
            return;
        }

        if (IsSurvival)
        {
            onGameTimer.Invoke(time);
            return;
        }

        // Remaining time, never below 0: with gameTime 120, a clock of 121 reports 0 and ends the
        // match in that frame.
        onGameTimer.Invoke(Mathf.Max(gameTime - time, 0));
        if (time >= gameTime)
        {
            Finish(players.GetPlayerIndexInRating(players.LocalPlayer));
        }
    }

    // In Survival: the local player's elimination, or the last one standing.
    private void OnDespawn(Player player)
    {
        if (!IsStarted || !IsSurvival)
        {
            return;
        }

        int alive = players.AlivePlayersCount;
        if (player.IsLocal)
        {
            // The local player's despawn ends the match with the alive count as the place index.
            Finish(alive);
        }
        else if (alive == 1 && players.LocalPlayer.Destructable.IsAlive)
        {
            // Place index 0, a win, when another's despawn leaves one player alive and that player
            // is the local one.
            Finish(0);
        }
    }

    private void Finish(int placeIndex)
    {
        IsStarted = false;
        finished = true;
        onStarted.Invoke(false);
        onOutcome.Invoke(placeIndex);
    }

    private void OnDestroy()
    {
        // timeScale is global, so leaving while paused would otherwise carry the pause into the
        // next scene.
        Time.timeScale = 1;
    }
}
