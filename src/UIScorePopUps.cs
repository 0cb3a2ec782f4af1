/*
 * Spawns "+N" text pop-ups for gains in the local player's measure. Each appears at a random spot,
 * drifts upward and is destroyed after moveTime.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIScorePopUps : MonoBehaviour
{
	[SerializeField] private Text scorePopUpPrefab = null;
	[SerializeField] private float moveSpeed = 100f;
	[Range(0.1f, 5f)][SerializeField] private float moveTime = 1f;

	private float oldMeasure;
	private Player player;

	public void Init(PlayersController players)
	{
		player = players.LocalPlayer;
		oldMeasure = player.Measure.Value;
		player.Measure.onValueChanged.AddListener(OnMeasureChanged);
	}

	private void OnMeasureChanged(float measure)
	{
		// Gains are counted from the last value that produced a pop-up. Going from 10 to 10.4
		// rounds to 0 and is skipped, and a later 10.6 gives "+1".
		int score = Mathf.RoundToInt(measure - oldMeasure);
		if (score <= 0)
		{
			return;
		}
		oldMeasure = measure;

		Text popup = Instantiate(scorePopUpPrefab, transform);
		popup.text = '+' + score.ToString();

		// Anchors at a random fraction of the parent rect in both axes.
		Vector2 randPos = new Vector2(Random.value, Random.value);
		popup.rectTransform.anchorMax = randPos;
		popup.rectTransform.anchorMin = randPos;

		StartCoroutine(MovePopupRoutine(popup.rectTransform));
	}
	private IEnumerator MovePopupRoutine(RectTransform popup)
	{
		float endTime = Time.timeSinceLevelLoad + moveTime;

		while (Time.timeSinceLevelLoad < endTime)
		{
			// Moves upward by moveSpeed units per second.
			popup.anchoredPosition += new Vector2(0f, moveSpeed * Time.deltaTime);
			yield return null;
		}

		Destroy(popup.gameObject);
	}
}
