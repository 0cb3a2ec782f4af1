/*
 * Persistent singleton for the profile in PlayerPrefs: a nickname filtered through
 * UserInfo.StripNickname, per-type score counters, and rank data derived from experience against
 * UserInfo's thresholds.
 */
using UnityEngine;
using UnityEngine.Events;
using DordeVel;

public class UserController : Singleton<UserController>
{
	private const string KeyNickname = "UserController_Nickname";
	private const string KeyScore = "UserController_Score_";

	[SerializeField] private string nicknameDefault = "Player";

	public static class Score
	{
		public enum Type
		{
			Experience,
		}
	}

	public readonly UnityEvent<Score.Type, int> onScoreChanged = new UnityEventScore();

	public string Nickname
	{
		get { return PlayerPrefs.GetString(KeyNickname, nicknameDefault); }
		set
		{
			value = UserInfo.StripNickname(value);
			// A nickname that strips to nothing is not saved, and the previous one stays.
			if (value.Length > 0)
			{
				PlayerPrefs.SetString(KeyNickname, value);
			}
		}
	}

	public int GetScore(Score.Type type)
	{
		return PlayerPrefs.GetInt(KeyScore + type);
	}

	public void AddScore(Score.Type type, int amount)
	{
		PlayerPrefs.SetInt(KeyScore + type, GetScore(type) + amount);
		// Listeners get the amount added, not the new total.
		onScoreChanged.Invoke(type, amount);
	}

	public int Rank
	{
		get
		{
			int[] thresholds = UserInfo.Instance.rankExperience;
			int experience = GetScore(Score.Type.Experience);
			int rank = 0;
			// The highest rank whose threshold the experience reaches, starting from 0 whatever
			// thresholds[0] is; with the default thresholds, 350 passes 100 and 300, stops at 700
			// and gives rank 2, Smasher.
			while (rank + 1 < thresholds.Length && experience >= thresholds[rank + 1])
			{
				rank++;
			}
			return rank;
		}
	}

	public string RankName => UserInfo.Instance.rankNames[Rank];

	public Sprite RankIcon => UserInfo.Instance.rankIcons[Rank];

	// The experience earned within the current rank.
	public int RankExperience => GetScore(Score.Type.Experience) - UserInfo.Instance.rankExperience[Rank];

	// The experience that the next rank needs from the current one; 0 at the top rank.
	public int RankExperienceMax
	{
		get
		{
			int[] thresholds = UserInfo.Instance.rankExperience;
			int rank = Rank;
			// At 350 experience: 700 - 300 = 400 needed, with RankExperience 50 earned so far.
			return rank + 1 < thresholds.Length ? thresholds[rank + 1] - thresholds[rank] : 0;
		}
	}

	private class UnityEventScore : UnityEvent<Score.Type, int>
	{
	}
}
