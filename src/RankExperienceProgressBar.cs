/*
 * Shows the user's rank name, experience as "current/max", a fill bar and a rank icon. It
 * refreshes whenever UserController reports an experience score change, and other score types are
 * ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DordeVel;

public class RankExperienceProgressBar : MonoBehaviour
{
	[SerializeField] private Text rankName = null;
	[SerializeField] private Text rankExperience = null;
	[SerializeField] private Slider rankExperienceProgressBar = null;
	[SerializeField] private Image rankIcon = null;

	private void Start()
	{
		UserController user = Singleton<UserController>.Instance;
		if (user)
		{
			user.onScoreChanged.AddListener(OnScoreChanged);
			// Fills the widgets once at start, since no change event has fired yet; the amount is
			// unused by the handler.
			OnScoreChanged(UserController.Score.Type.Experience, 0);
		}
	}

	private void OnScoreChanged(UserController.Score.Type type, int amount)
	{
		if (type != UserController.Score.Type.Experience)
		{
			return;
		}

		UserController user = Singleton<UserController>.Instance;
		if (user == null)
		{
			return;
		}

		if (rankName)
		{
			rankName.text = user.RankName;
		}

		int rankExperienceThis = user.RankExperience;
		int rankExperienceMax = user.RankExperienceMax;

		if (rankExperience)
		{
			rankExperience.text = $"{rankExperienceThis}/{rankExperienceMax}";
		}
		if (rankExperienceProgressBar)
		{
			// Fill is current over max, so 30/120 gives 0.25; a max of zero or less shows a full
			// bar instead of dividing by zero.
			rankExperienceProgressBar.value = rankExperienceMax > 0 ? (float)rankExperienceThis / rankExperienceMax : 1f;
		}

		if (rankIcon)
		{
			UserInfo userInfo = SingletonScriptableObject<UserInfo>.Instance;
			// The icon is picked straight by rank index from UserInfo.rankIcons.
			rankIcon.sprite = userInfo.rankIcons[user.Rank];
		}
	}
}
