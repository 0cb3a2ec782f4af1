/*
 * A marker coloured like its player that is drawn only while the player is out of view, and is
 * rotated each frame to point toward that player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerOutOfViewMark : UIPlayersInfo.PlayerInfoBehaviour
{
    [SerializeField] CanvasRenderer canvasRenderer;
    [SerializeField] Graphic graphic;
    [SerializeField, Range(0.1f, 1f)] float colorBrightness = 1f;

    internal override void Init(Player player)
    {
        graphic.color = player.GetColor(colorBrightness);

        onInView.AddListener((bool visible) =>
        {
            // The inverse of the name label: culled while visible.
            canvasRenderer.cull = visible;
        });
    }

	protected override void LateUpdate()
	{
        base.LateUpdate();

        // Angle of the anchor's offset from the centre: an anchor of (1, 0.5) gives 0 degrees, and
        // (0.5, 1) gives 90 degrees.
        Vector2 a = rectTransform.anchorMin - new Vector2(0.5f, 0.5f);
        rectTransform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(a.y, a.x) * Mathf.Rad2Deg);
	}
}
