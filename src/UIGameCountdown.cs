/*
 * Hides itself on Init and reappears when the game's countdown starts. Each enable plays the
 * Animator's Countdown state from OnEnable.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class UIGameCountdown : MonoBehaviour
{
    public void Init(GameController game)
    {
        game.onCountdownStart.AddListener(() =>
        {
            gameObject.SetActive(true);
        });
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        GetComponent<Animator>().Play("Countdown");
    }
}
