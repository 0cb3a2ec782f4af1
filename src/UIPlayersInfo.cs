/*
 * Creates one widget per player for every prefab, each a PlayerInfoBehaviour that positions itself
 * from the player's 3D transform. Each widget is targeted and initialized, then tied to the
 * player's onEnabled event so it shows and hides with the player.
 */
using UnityEngine;
using UnityEngine.UI;
using DordeVel;

public class UIPlayersInfo : MonoBehaviour
{
    [SerializeField] Canvas canvas;
    [SerializeField] PlayerInfoBehaviour[] playerInfoPrefabs;

    public abstract class PlayerInfoBehaviour : UIPositionFrom3D
    {
        internal abstract void Init(Player player);
    }

    public void Init(PlayersController players)
    {
        for (int playerIndex = 0; playerIndex < players.players.Count; playerIndex++)
        {
            Player player = players.players[playerIndex];
            for (int objectIndex = 0; objectIndex < playerInfoPrefabs.Length; objectIndex++)
            {
                PlayerInfoBehaviour info = Instantiate(playerInfoPrefabs[objectIndex], transform);
                // The target is set before Init so the widget already tracks its player when it
                // initializes.
                info.Target = player.transform;

                info.Init(player);
                info.SetNamePostfix(player.name);
				player.onEnabled.AddListener((bool show) =>
				{
					// The check covers widgets that were destroyed, such as a name label removing
					// itself for the local player.
					if (info)
					{
                        info.gameObject.SetActive(show);
					}
				});
            }
        }
    }
}
