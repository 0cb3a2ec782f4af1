/*
 * Reports gameplay analytics to Amplitude. At Start it subscribes to game-mode changes and new
 * Gameplay instances, then logs app_start and subscribes to experiment changes. Each Gameplay
 * instance gets an initialization listener that hooks the game outcome and counts the local
 * player's deaths and kills. The outcome handler logs game_finish with those counts, adds to user
 * totals and feeds the PlayerPrefs running sum and count from which the average place is reported.
 */
using System.Collections.Generic;
using UnityEngine;
using DordeVel;

public class Statistics : Singleton<Statistics>
{
	private const string KeyPlacesSum = "Statistics_PlacesSum";
	private const string KeyPlacesCount = "Statistics_PlacesCount";

	int deathsCount;
	int killsCount;

	/// <summary>
	/// The getter divides the stored sum by the stored count, giving 0 with no samples. The setter
	/// does not overwrite; it adds one sample. For example, sum 5 and count 2, then setting 4,
	/// gives sum 9, count 3 and an average of 3.
	/// </summary>
	float AveragePlace
	{
		get
		{
			int sum = PlayerPrefs.GetInt(KeyPlacesSum);
			int count = PlayerPrefs.GetInt(KeyPlacesCount);
			return count > 0 ? (float)sum / count : 0;
		}
		set
		{
			PlayerPrefs.SetInt(KeyPlacesSum, PlayerPrefs.GetInt(KeyPlacesSum) + Mathf.RoundToInt(value));
			PlayerPrefs.SetInt(KeyPlacesCount, PlayerPrefs.GetInt(KeyPlacesCount) + 1);

			Amplitude a = Amplitude.Instance;
			if (a == null)
				return;

			a.setUserProperty("place", AveragePlace);
		}
	}

	void Start()
	{
		GameModeInfo info = GameModeInfo.Instance;
		info.onModeChanged.AddListener(EventModeChanged);
		Gameplay.onInstanceChanged.AddListener(OnGameplay);

		Amplitude a = Amplitude.Instance;
		// Returning here also skips the experiment subscription below, so variant changes go
		// unreported when Amplitude or the user controller is missing.
		if (a == null)
			return;

		UserController user = Singleton<UserController>.Instance;
		if(!user) 
			return;

		// next_rank_progress is experience over the rank maximum, e.g. 30/120 = 0.25, or 1 when
		// the maximum is 0.
		a.logEvent("app_start", new Dictionary<string, object>
		{
			{ "rank", user.Rank },
			{ "next_rank_progress", user.RankExperienceMax > 0 ? (float)user.RankExperience / user.RankExperienceMax : 1f },
		});
		a.addUserProperty("sessions");


		Experiments experiments = Singleton<Experiments>.Instance;
		if(experiments)
		{
			experiments.onVariantChanged.AddListener(ExperimentVariantChanged);
		}
	}

	void ExperimentVariantChanged(string experimentName, string variant)
	{
		Amplitude a = Amplitude.Instance;
		if (a == null)
			return;

		a.logEvent("experiment", new Dictionary<string, object>
		{
			{ "name", experimentName },
			{ "variant", variant },
		});
		a.setUserProperty($"experiment_{experimentName}", variant);
	}

	private void EventModeChanged(GameModeInfo.GameMode mode)
	{
		Amplitude a = Amplitude.Instance;
		if (a == null)
			return;

		a.logEvent("set_game_mode", new Dictionary<string, object>
		{
			{ "mode", mode.ToString() },
		});
	}

	void OnGameplay(Gameplay instance)
	{
		if (instance == null)
			return;

		// Added before the Amplitude check, so the per-game counters are still hooked when
		// Amplitude is absent.
		instance.onInitialized.AddListener(OnGameplayInitialized);

		Amplitude a = Amplitude.Instance;
		if (a == null)
			return;

		GameModeInfo info = GameModeInfo.Instance;
		if (!info)
			return;

		InputController input = InputController.Instance;
		if (!input)
			return;

		a.logEvent("game_start", new Dictionary<string, object>
		{
			{ "mode", info.Mode.ToString() },
			{ "joystick", input.DirectionProviderIndex}
		});
		a.addUserProperty("game_starts");
	}

	private void OnGameplayInitialized()
	{
		Gameplay g = Gameplay.Instance;
		if (!g)
			return;

		g.Game.onOutcome.AddListener(OnGameOutcome);

		// Counters reset on each initialization; the lambdas below increment these fields for the
		// current game.
		deathsCount = killsCount = 0;

		g.Players.LocalPlayer.Destructable.onDie.AddListener(() =>
		{
			deathsCount++;
		});

		Damage damage = g.Players.LocalPlayer.GetComponent<Damage>();
		if(damage)
		{
			damage.onKill.AddListener(_ =>
			{
				killsCount++;
			});
		}
	}

	private void OnGameOutcome(int placeIndex)
	{
		Amplitude a = Amplitude.Instance;
		if (a == null)
			return;

		GameModeInfo info = GameModeInfo.Instance;
		if (!info)
			return;

		Gameplay gameplay = Gameplay.Instance;
		if (!gameplay)
			return;

		UserController user = Singleton<UserController>.Instance;
		if (!user)
			return;

		// placeIndex is zero-based, so index 0 becomes place 1, which counts as a win further
		// down.
		int place = placeIndex + 1;
		float score = gameplay.Players.LocalPlayer.Measure.Value;

		a.logEvent("game_finish", new Dictionary<string, object>
		{
			{ "mode", info.Mode.ToString() },
			{ "place", place },
			{ "score", score },
			{ "rank", user.Rank },
			{ "next_rank_progress", user.RankExperienceMax > 0 ? (float)user.RankExperience / user.RankExperienceMax : 1f },
			{ "deaths", deathsCount },
			{ "kills", killsCount},
		});
		a.addUserProperty("game_finishs");

		a.addUserProperty("deaths", deathsCount);
		a.addUserProperty("kills", killsCount);
		if (place <= 1)
			a.addUserProperty("wins");

		a.addUserProperty("score_total", score);

		// Adds this place as one more sample to the running average and pushes the new average as
		// a user property.
		AveragePlace = place;

	}
}
