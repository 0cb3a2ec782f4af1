/*
 * Fills heart images from a player's DestructableHearts whenever health or maximum health changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHealthBar : UIPlayersInfo.PlayerInfoBehaviour
{
    [SerializeField] Image[] hearts;

    private DestructableHearts destructable;

    internal override void Init(Player player)
    {
        destructable = player.GetComponent<DestructableHearts>();

        destructable.onHealthChanged.AddListener(OnHealthChanged);
        destructable.onHealthMaxChanged.AddListener(OnHealthChanged);
    }

    void OnHealthChanged(float v)
    {
        int full = destructable.FullHearts;

        for (int i = 0; i < hearts.Length; i++)
        {
            // With FullHearts 2, hearts 0 and 1 are full, heart 2 shows the partial fraction and
            // the rest are empty.
            hearts[i].fillAmount = i < full ? 1f : i > full ? 0 : destructable.PartialHeartNormalized;
        }
    }
}
