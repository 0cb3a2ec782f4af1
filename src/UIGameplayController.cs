/*
 * Wires up the gameplay HUD. Init passes the game and players controllers to each assigned panel,
 * skipping any that are unassigned, and initializes every rating list. GotoMenu hands off to the
 * scenes controller.
 */
using UnityEngine;
using DordeVel;

public class UIGameplayController : MonoBehaviour
{
    [SerializeField] UIGameFinish uiGameFinish;
    [SerializeField] UIPauseMenu uiPauseMenu;
    [SerializeField] UIPlayersInfo uiPlayersInfo;
    [SerializeField] UIGameTimer gameTimer;
    [SerializeField] UIGameCountdown countdown;
    [SerializeField] UIKillTitle killTitle;
    [SerializeField] UIScorePopUps scorePopUps;
    [SerializeField] UIRating[] ratings;

    public void Init(GameController game, PlayersController players)
    {
        if (uiGameFinish)
            uiGameFinish.Init(game);

		if (uiPauseMenu)
			uiPauseMenu.Init(game);

        if (uiPlayersInfo)
            uiPlayersInfo.Init(players);

        if (gameTimer)
            gameTimer.Init(game);

        if (countdown)
            countdown.Init(game);

        if (killTitle)
            killTitle.Init(players);

		if (scorePopUps)
			scorePopUps.Init(players);

        // Rating entries are called without a null check, so every element must be assigned.
        for (int i = 0; i < ratings.Length; i++)
        {
            ratings[i].Init(players, game);
        }
	}

    public void GotoMenu()
    {
        Singleton<ScenesController>.Instance.GotoMenu();
    }
}
