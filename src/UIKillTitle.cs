/*
 * Init subscribes to each player's Damage kill event. When the local player is killed, the
 * killer's name is shown under the other-player headline. When the local player kills someone, the
 * victim's name is shown under the self headline. The headline is chosen by alpha, and the name
 * takes the player's colour before the Animator's Show trigger fires.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class UIKillTitle : MonoBehaviour
{
	[SerializeField] Text selfTitle;
	[SerializeField] Text otherTitle;
	[SerializeField] Text nameTitle;

	Animator anim;

	public void Init(PlayersController players)
	{
		gameObject.SetActive(true);

		for (int i = 0; i < players.players.Count; i++)
		{
			Player player = players.players[i];

			Damage d = player.GetComponent<Damage>();
            // Returning here ends the whole loop, so players after the first one without Damage
            // get no listener.
            if (d == null)
                return;

			d.onKill.AddListener((Destructable victim) =>
			{
				if (victim.gameObject == players.LocalPlayer.gameObject)
				{
					Show(false, player);
				}
				else if(player.IsLocal)
				{
					Show(true, victim.GetComponent<Player>());
				}
			});
		}
	}

	void Show(bool self, Player player)
	{
		// Nothing is shown while this component is disabled or the player is missing.
		if (player == null || !enabled)
			return;

        Color c = selfTitle.color;
        c.a = self ? 1 : 0;
		selfTitle.color = c;


		c = otherTitle.color;
		c.a = self ? 0 : 1;
		otherTitle.color = c;

		nameTitle.text = player.Name;
		nameTitle.color = player.GetColor();

		anim.SetTrigger("Show");
	}

	void Awake()
	{
		anim = GetComponent<Animator>();
	}
}
