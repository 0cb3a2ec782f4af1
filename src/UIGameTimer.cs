/*
 * Shows a mm:ss timer that appears when the game timer starts and updates on each timer event.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameTimer : MonoBehaviour
{
    [SerializeField] Text timer;

    public void Init(GameController game)
    {
        game.onGameTimerStart.AddListener(() =>
        {
            gameObject.SetActive(true);
        });
        game.onGameTimer.AddListener(UpdateTime);
        gameObject.SetActive(false);
    }

    void UpdateTime(float time)
    {
        // Seconds are truncated and split, e.g. 125.7 gives 125, then sec 5 and min 2, shown as
        // 02:05.
        int min = (int)time;
        int sec = min % 60;
        min = min / 60;
        timer.text = $"{min.ToString("00")}:{sec.ToString("00")}";

    }
}
