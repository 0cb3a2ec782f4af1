/*
 * One row of the players rating list. Init binds it to a Player and its owning UIRating, showing
 * name, formatted score, rank icon and colour. Score, death and revival events ask the owner to
 * reorder the rows. In Survival mode a reorder also repeats on a timer. Deinit stops it shortly
 * after.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DordeVel;
using UnityEngine.Events;

public class UIRatingPlayer : MonoBehaviour
{
	public Player Player { get; private set; }

	[SerializeField] private Image localPlayerIndicator = null;
	[SerializeField] private Text place = null;
	[SerializeField] private Image rank = null;
	[SerializeField] private Text nickname = null;
	[SerializeField] private Text score = null;
	[SerializeField] private Graphic placeIndicator = null;
	[SerializeField] private Gradient placeIndicatorColors = null;
	[Range(0.1f, 1f)][SerializeField] private float foregroundBrightness = 1f;
	[SerializeField] private Color deadColor = Color.gray;

	private Color ForegroundColor
	{
		set
		{
			if (localPlayerIndicator)
			{
				localPlayerIndicator.color = value;
			}
			if (place)
			{
				place.color = value;
			}
			if (nickname)
			{
				nickname.color = value;
			}
			if (score)
			{
				score.color = value;
			}
		}
	}

	private UIRating owner = null;

	public void Init(UIRating owner, Player player)
	{
		this.owner = owner;
		this.Player = player;
		
		nickname.text = player.Name;

		player.Measure.onValueChanged.AddListener(OnMeasureChanged);
		OnMeasureChanged(player.Measure.Value);
		player.Destructable.onDie.AddListener(OnPlayerDie);
		player.Destructable.onAlive.AddListener(OnPlayerAlive);

		if (localPlayerIndicator)
		{
			localPlayerIndicator.gameObject.SetActive(player.IsLocal);
		}
		if (rank)
		{
			var userInfo = SingletonScriptableObject<UserInfo>.Instance;
			int rankLocal = Singleton<UserController>.Instance.Rank;
			// Other players get a rank one below, equal to or one above the local rank at random.
			// The result is clamped to the icon array.
			int rankThis = player.IsLocal ? rankLocal : rankLocal + UnityEngine.Random.Range(-1, 2);
			rank.sprite = userInfo.rankIcons[Mathf.Clamp(rankThis, 0, userInfo.rankIcons.Length - 1)];
		}

		ForegroundColor = player.GetColor(foregroundBrightness);

		if (SingletonScriptableObject<GameModeInfo>.Instance.Mode == GameModeInfo.GameMode.Survival)
		{
			// Starts after ten seconds and repeats every fixed timestep until Disable cancels it.
			InvokeRepeating("UpdateOrder", 10f, Time.fixedDeltaTime);
		}
		if (placeIndicator)
		{
			placeIndicator.gameObject.SetActive(false);
		}
	}

	public void Deinit()
	{
		// Disabling is delayed by twice the frame time. Once it runs, the handlers below stop
		// updating the row.
		Invoke("Disable", Time.deltaTime * 2f);
	}

	public void ShowPlaceIndicator()
	{
		StartCoroutine(ShowPlaceIndicatorRoutine());
	}
	private IEnumerator ShowPlaceIndicatorRoutine()
	{
		if (placeIndicator == null)
		{
			yield break;
		}

		// Colour is taken from the gradient by sibling position over row count, so the first of
		// four rows gives 0 and the last 0.75.
		int placesCount = transform.parent.childCount;
		int placeIndex = transform.GetSiblingIndex();

		placeIndicator.gameObject.SetActive(true);
		placeIndicator.color = placeIndicatorColors.Evaluate((float)placeIndex / placesCount);

		Transform tr = placeIndicator.transform;
		// t rises by four times the frame time, so the pop-in scale with Extensions.BackOut lasts
		// about a quarter of a second.
		for (float t = 0f; t < 1f; t += Time.deltaTime * 4f)
		{
			tr.localScale = Vector3.one * Extensions.BackOut(t, 4f);
			yield return null;
		}

		tr.localScale = Vector3.one;
	}

	private void UpdateOrder()
	{
		owner.UpdateOrder(this);
	}

	private void Disable()
	{
		enabled = false;
		CancelInvoke();
	}

	private void OnMeasureChanged(float value)
	{
		if (!enabled)
		{
			return;
		}

		// Above a million the score shows in millions, so 2,500,000 gives "2.5M". Above ten
		// thousand it shows in thousands, so 12,345 gives "12.3K". Smaller scores show as a
		// rounded whole number.
		score.text = value > 1000000f ?
			(value / 1000000f).ToString(".##") + 'M' :
			(value > 10000f ?
				(value / 1000f).ToString(".#") + 'K' :
				value.ToString("#.")
			);

		owner.UpdateOrder(this, false);
	}
	private void OnPlayerDie()
	{
		// The dead colour is applied even on a disabled row; only the reordering is skipped.
		ForegroundColor = deadColor;

		if (!enabled)
		{
			return;
		}

		owner.UpdateOrder(this, false);
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(DelayedUpdateOrder());
		}
	}
	private IEnumerator DelayedUpdateOrder()
	{
		yield return new WaitForSeconds(0.5f);

		// A second reorder half a second after death, with the flag set to true.
		owner.UpdateOrder(this, true);
	}
	private void OnPlayerAlive()
	{
		ForegroundColor = Player.GetColor(foregroundBrightness);

		if (!enabled)
		{
			return;
		}
		owner.UpdateOrder(this, false);
	}

	public void SetPlace(int placeIndex)
	{
		if (place)
		{
			place.text = (placeIndex + 1).ToString();
		}
	}
}
