/*
 * Spawns the round's players across the city's spawn points and picks one at random as the local
 * player. It keeps the list sorted by rating only when someone asks for a rank. On despawn it
 * respawns or retires a player depending on the game mode. Init must be called first, because
 * spawning reads spawn points from the city.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlayersController : MonoBehaviour
{
    [SerializeField]
    private Player playerPrefab;

    private CityController city;

    [Range(2, 100)]
    [SerializeField]
    private int spawnCount = 5;

    [SerializeField, Range(0, 10)]
    private float respawnTime = 5;

    private bool playersSortDirty;

    public readonly List<Player> players = new List<Player>();

    public readonly UnityEvent<Player> onDespawn = new UnityEventPlayer();

    private Player localPlayer;
    public Player LocalPlayer
    {
        get => localPlayer;
        private set
        {
            // Stores the new player first, then notifies listeners with it.
            onLocalPlayerChanged.Invoke(localPlayer = value);
        }
    }

    public readonly UnityEvent<Player> onLocalPlayerChanged = new UnityEventPlayer();

    public int AlivePlayersCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < players.Count; i++)
            {
                // Counts the players whose Destructable reports alive. Despawned ones stay in the
                // list.
                if (players[i].Destructable.IsAlive)
                {
                    count++;
                }
            }

            return count;
        }
    }

    private IComparer<Player> ratingComparer;

    public void Init(CityController city)
    {
        this.city = city;

        Spawn(spawnCount);

        ratingComparer = Player.Comparer;
    }

    public int GetPlayerIndexInRating(Player player)
    {
        // Any Measure change marks the list dirty, so sorting runs only when a rank is requested
        // after a change.
        if (playersSortDirty)
        {
            players.Sort(ratingComparer);
            playersSortDirty = false;
        }

        int index = players.BinarySearch(player, ratingComparer);

        // A player not found gives its insertion point through the bitwise complement.
        return index < 0 ? ~index : index;
    }

    private void Spawn(int playersCount)
    {
        int localPlayerIndex = UnityEngine.Random.Range(0, playersCount);

        // Divides spawn points into equal slots. With 23 points and 5 players the slot is 4,
        // player i gets a point from 4i to 4i+3, and points 20 to 22 are unused.
        int innerInterval = city.SpawnPointsCount / playersCount;

        for (int i = 0; i < playersCount; i++)
        {
            Player instance = Instantiate(playerPrefab);

            if (localPlayerIndex == i)
            {
                LocalPlayer = instance;
            }

            // Spreads hues evenly. Five players get 0, 0.2, 0.4, 0.6 and 0.8.
            float colorHue = (float)i / playersCount;
            instance.Init(this, colorHue);
            instance.transform.position = city.GetSpawnPoint(innerInterval * i + UnityEngine.Random.Range(0, innerInterval));
            // Any size change can alter the order, so the next rating query re-sorts.
            instance.Measure.onValueChanged.AddListener(_ => playersSortDirty = true);
            players.Add(instance);
        }
    }

    public void Despawn(Player player)
    {
        if (player == null)
        {
            return;
        }

        // Classic respawns after a delay, and Survival disables the player for good. Other modes
        // do neither, but listeners are still told.
        switch (GameModeInfo.Instance.Mode)
        {
            case GameModeInfo.GameMode.Classic:
                StartCoroutine(RespawnRoutine(player));
                break;
            case GameModeInfo.GameMode.Survival:
                player.enabled = false;
                break;
        }

        onDespawn.Invoke(player);
    }

    private IEnumerator RespawnRoutine(Player player)
    {
        player.enabled = false;
        yield return new WaitForSeconds(respawnTime);
        // The city may be gone by the time the wait ends. The player is re-enabled either way.
        if (city)
        {
            player.transform.position = city.GetSpawnPoint(UnityEngine.Random.Range(0, city.SpawnPointsCount));
        }
        player.enabled = true;
    }

    private class UnityEventPlayer : UnityEvent<Player>
    {
    }
}
