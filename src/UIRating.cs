/*
 * Builds a leaderboard with one row per player plus a separator, using hierarchy sibling order as
 * the ranking. UpdateOrder moves a changed row to its player's rating index, or repositions every
 * row, and then assigns places. It shows only rows under a threshold plus the local player's row.
 * ShowPlaceIndicators marks the top three rows, and rows are deinitialized when the game stops.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DordeVel;

public class UIRating : MonoBehaviour
{
    [SerializeField] UIRatingPlayer ratingPlayerPrefab;
    [SerializeField] RectTransform separatorPrefab;

    [Range(2, 25)]
    [SerializeField] int playersCountThreshold = 5;

    List<UIRatingPlayer> ratingPlayers = new List<UIRatingPlayer>();

    public int PlayersCountThreshold => playersCountThreshold;
    public List<UIRatingPlayer> RatingPlayers => ratingPlayers;

    public UIRatingPlayer LocalRatingPlayer { get; private set; }

    RectTransform Separator { get; set; }

    public void Init(PlayersController players, GameController game)
    {
        for (int i = 0; i < players.players.Count; i++)
        {
            UIRatingPlayer ratingPlayer = Instantiate(ratingPlayerPrefab, transform);
            ratingPlayer.Init(this, players.players[i]);

            if(players.players[i].IsLocal)
            {
                LocalRatingPlayer = ratingPlayer;
            }

            game.onStarted.AddListener((bool isStarted) =>
            {
                // A false start flag means the game stopped; the row check skips rows already
                // destroyed.
                if (!isStarted && ratingPlayer)
                {
                    ratingPlayer.Deinit();
                }
            });

            RatingPlayers.Add(ratingPlayer);
        }


        Separator = Instantiate(separatorPrefab, transform);

        UpdateOrder(null);
    }


    public void ShowPlaceIndicators()
	{
        for (int i = 0; i < ratingPlayers.Count; i++)
        {
            UIRatingPlayer ratingPlayer = ratingPlayers[i];
            // Sibling index is the displayed rank, so this marks the first three positions.
            if (ratingPlayer.transform.GetSiblingIndex() < 3)
            {
                ratingPlayer.ShowPlaceIndicator();
            }
        }
    }

    public void UpdateOrder(UIRatingPlayer changer, bool forceUpdateAll = false)
    {
        // This requires a live Gameplay instance whenever it is called.
        PlayersController players = Gameplay.Instance.Players;
        
        // The separator is moved out of the way first, so rows occupy the leading indices while
        // places are read from them.
        if (Separator)
            Separator.SetAsLastSibling();
        
        if(changer)
		{
            int index = players.GetPlayerIndexInRating(changer.Player);
            changer.transform.SetSiblingIndex(index);
            changer.SetPlace(index);
        }

        int myPlace = LocalRatingPlayer ? LocalRatingPlayer.transform.GetSiblingIndex() : 0;

        // With a threshold of 5 and the local player in place 7, only rows 0 to 3 plus the local
        // row show, which is five rows. In place 2, rows 0 to 4 show.
        int threshold = playersCountThreshold - (myPlace >= playersCountThreshold ? 1 : 0);

        for (int i = 0; i < ratingPlayers.Count; i++)
        {
            UIRatingPlayer ratingPlayer = ratingPlayers[i];

            int place = forceUpdateAll ? players.GetPlayerIndexInRating(ratingPlayer.Player) : ratingPlayer.transform.GetSiblingIndex();

            if (forceUpdateAll)
                ratingPlayer.transform.SetSiblingIndex(place);

            ratingPlayer.SetPlace(place);

            ratingPlayer.gameObject.SetActive(place < threshold || ratingPlayer.Player.IsLocal);
        }

        // After reordering, the separator sits just after the first playersCountThreshold
        // children.
        if (Separator)
            Separator.SetSiblingIndex(playersCountThreshold);
    }
}
