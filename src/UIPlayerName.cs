/*
 * A name label that follows a player, is coloured with the player's colour at a chosen brightness,
 * and is culled while the player is out of view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerName : UIPlayersInfo.PlayerInfoBehaviour
{
    [SerializeField] CanvasRenderer canvasRenderer;
    [SerializeField] Text text;
    [SerializeField] bool localPlayer;
    [SerializeField, Range(0.1f, 1f)] float colorBrightness = 1f;

    internal override void Init(Player player)
    {
        // The local player's copy destroys itself unless localPlayer is set.
        if (player.IsLocal && !localPlayer)
		{
            Destroy(gameObject);
            return;
        }

        text.text = player.Name;
        text.color = player.GetColor(colorBrightness);

        onInView.AddListener((bool visible) =>
        {
            canvasRenderer.cull = !visible;
        });
    }
}
