/*
 * Shows the end-of-game panel and awards experience. Init subscribes to the game outcome and hides
 * the sub-panels. On the outcome, the matching win or lose panel is shown. Experience is computed
 * from the place and the local player's measure and added to the user. Then either the label is
 * set directly, or, when the experiment dependency is satisfied or absent, a new-rank panel
 * appears on rank-up and the number is animated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DordeVel;

public class UIGameFinish : MonoBehaviour
{
	[SerializeField] GameObject uiBase;
	[SerializeField] GameObject uiWin;
	[SerializeField] GameObject uiLose;

	[SerializeField] Text labelBonusExp;

	[SerializeField] GameObject uiNewRank;
	[SerializeField] Image imageNewRank;
	[SerializeField] Text labelNewRankName;
	[SerializeField] UIRating rating;
	[SerializeField] ExperimentDependency uiExperiment;

	[SerializeField] float minMeasure = 1000f;
	[SerializeField] int expBonusMax = 350;
	[SerializeField] int expBonusPlace = 50;

	public void Init(GameController game)
	{
		gameObject.SetActive(true);

		game.onOutcome.AddListener(OnOutcome);

		if (uiBase)
			uiBase.SetActive(false);

		if (uiWin)
			uiWin.SetActive(false);

		if (uiLose)
			uiLose.SetActive(false);

		if (uiNewRank)
			uiNewRank.SetActive(false);
	}

	private void OnOutcome(int placeIndex)
	{
		gameObject.SetActive(true);

		if (uiBase)
			uiBase.SetActive(true);

		if (uiWin)
			uiWin.SetActive(placeIndex <= 0);

		if (uiLose)
			uiLose.SetActive(placeIndex > 0);

		BonusExpCalculate(placeIndex);
	}

	void BonusExpCalculate(int placeIndex)
	{
		UserController user = Singleton<UserController>.Instance;

		float measureMultiplier = 1;
		if(Gameplay.Instance && Gameplay.Instance.Players && Gameplay.Instance.Players.LocalPlayer)
		{
			// The ratio is clamped to 0..1, e.g. a measure of 500 with minMeasure 1000 gives 0.5.
			// It stays 1 when there is no local player.
			measureMultiplier = Mathf.Clamp01(Gameplay.Instance.Players.LocalPlayer.Measure.Value / minMeasure);
		}

		bool bonus = placeIndex < 3;
		// expBonusMax / 5 is integer division. With 350 and placeIndex 2: 70 - 6 = 64, times 5 is
		// 320, times 0.5 is 160. Adding the 50 place bonus for the top three gives 210.
		int baseExp = Mathf.RoundToInt((expBonusMax / 5 - placeIndex * 3) * 5 * measureMultiplier);
		int placeBonusExp = bonus ? expBonusPlace : 0;

		int totalExp = baseExp + placeBonusExp;

		// The rank is read before adding experience so a rank increase can be detected afterwards.
		int rank = user.Rank;
		user.AddScore(UserController.Score.Type.Experience, totalExp);

		if (uiExperiment == null || uiExperiment.Satisfied)
		{
			if (rank < user.Rank && uiNewRank)
			{
				uiNewRank.SetActive(true);
				if (imageNewRank)
				{
					imageNewRank.sprite = user.RankIcon;
				}
				if (labelNewRankName)
				{
					labelNewRankName.text = user.RankName;
				}
			}
			StartCoroutine(AnimateExpBonusRoutine(baseExp, totalExp));
		}
		else if(labelBonusExp)
		{
			labelBonusExp.text = string.Format("+{0} EXP", totalExp);
		}
	}

	IEnumerator AnimateExpBonusRoutine(int baseExp, int fullExp)
	{
		string expFormat = "+{0} EXP";

		if (labelBonusExp)
			labelBonusExp.text = string.Empty;

		// Counting waits until the new-rank panel is closed or not assigned.
		yield return new WaitWhile(() => uiNewRank && uiNewRank.activeInHierarchy);

		if(labelBonusExp)
		{
			// Counts from 0 to baseExp over about one second of scaled time, then snaps to the
			// exact value.
			for (float t = 0; t < 1; t += Time.deltaTime)
			{
				labelBonusExp.text = string.Format(expFormat, Mathf.RoundToInt(baseExp * t));
				yield return null;
			}
			labelBonusExp.text = string.Format(expFormat, baseExp);
		}

		// Realtime waits are unaffected by Time.timeScale.
		yield return new WaitForSecondsRealtime(0.27f);
		if (rating)
			rating.ShowPlaceIndicators();

			// With no place bonus there is nothing more to count, so the routine ends after the
			// indicators.
			if (baseExp == fullExp)
			yield break;

		yield return new WaitForSecondsRealtime(0.75f);

		if (labelBonusExp)
		{
			for (float t = 0; t < 1; t += Time.deltaTime)
			{
				// The second count runs from the base value up to the full total, including the
				// place bonus.
				labelBonusExp.text = string.Format(expFormat, Mathf.RoundToInt(Mathf.Lerp(baseExp, fullExp, t)));
				yield return null;
			}
			labelBonusExp.text = string.Format(expFormat, fullExp);
		}

	}
}
