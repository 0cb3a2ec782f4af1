/*
 * Visibility follows the game's paused state through onPaused, starting from the current state;
 * the pause button toggles IsPaused.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseMenu : MonoBehaviour
{
    [SerializeField] private Button pauseButton;

    public void Init(GameController game)
    {
        game.onPaused.AddListener(gameObject.SetActive);
        gameObject.SetActive(game.IsPaused);

        pauseButton.onClick.AddListener(() =>
		{
            game.IsPaused = !game.IsPaused;
        });
    }
}
