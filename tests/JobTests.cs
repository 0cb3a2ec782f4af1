/*
 * Runs end-to-end xUnit tests on the game through the GameTest base. Each test issues scripted
 * steps through Act, such as clicks, toggles, typing, axis input, pointer drags and waits, and
 * then checks scene objects, UI text, player state and the captured log. Most tests expect to
 * begin at the main menu with default settings, since their first step clicks Start or reads saved
 * preferences. The waits are chosen so that loading, countdown, respawn and the end of a game
 * happen in the order each test checks them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test for each thing the game does, driven as a user drives the example.
public class JobTests : GameTest
{
    [Fact]
    public void StartingAGameShowsTheLoadingScreenThenTheHud()
    {
        // Loading is checked right after the click, before any wait, so the progress bar must be
        // strictly between 1% and 99% at that moment.
        Act("click Start");
        Assert.True(Named("Loading").activeSelf);
        Assert.Equal("Classic", TextOf("HintTitle"));
        Assert.InRange(Named("LoadingProgress").GetComponent<Slider>().value, 0.01f, 0.99f);
        // One second is enough for loading to finish: the slider then reads exactly 1, five
        // players exist and the HUD is shown.
        Act("wait 1");
        Assert.False(Named("Loading").activeSelf);
        Assert.Equal(1f, Named("LoadingProgress").GetComponent<Slider>().value);
        Assert.Equal(5, Players.players.Count);
        Assert.True(Named("HUD").activeInHierarchy);
        Assert.Null(MainMenu.Instance);
    }

    [Fact]
    public void SurvivalIsKeptAndEliminatesInsteadOfRespawning()
    {
        StartGame("Survival");
        Fall(Local);
        // Six seconds is longer than the 5.1-second respawn wait used in the classic test, so a
        // player who is still disabled shows that Survival eliminates instead of respawning.
        Act("wait 6");
        Assert.False(Local.enabled);
        Assert.True(Named("Lose").activeInHierarchy);
        // After returning to the menu, the Survival toggle must still be on and the next game must
        // start in Survival, so the chosen mode carries over between games.
        Act("click Menu", "wait 1");
        Assert.True(Named("Survival").GetComponent<Toggle>().isOn);
        Assert.False(Named("Classic").GetComponent<Toggle>().isOn);
        Act("click Start", "wait 1");
        Assert.Equal("Survival", TextOf("HintTitle"));
    }

    [Fact]
    public void ANicknameIsCleanedKeptAndWornByTheLocalPlayer()
    {
        // The dot and the exclamation marks are stripped while the letters and the space stay.
        Act("type Nickname Dr. Smash!!");
        Assert.Equal("Dr Smash", Named("Nickname").GetComponent<InputField>().text);
        // Typing with no text leaves the earlier nickname in place instead of clearing it.
        Act("type Nickname");
        Assert.Equal("Dr Smash", Named("Nickname").GetComponent<InputField>().text);
        StartGame();
        Assert.Equal("Dr Smash", Local.Name);
        // The name label is found by an object name that embeds the nickname.
        Assert.Equal("Dr Smash", TextOf("PlayerName (Dr Smash)"));
    }

    [Fact]
    public void OptionsSwitchAudioInputAndDebugInfo()
    {
        Act("click Options");
        Assert.True(Named("OptionsPanel").activeSelf);
        // Music off shows up as a muted AudioSource on the audio controller, and Sound off as its
        // Sound flag being false.
        Act("toggle Music off", "toggle Sound off", "toggle TouchAbsolute on", "toggle DebugInfo on", "click CloseOptions");
        Assert.False(Named("OptionsPanel").activeSelf);
        Assert.True(AudioController.Instance.GetComponent<AudioSource>().mute);
        Assert.False(AudioController.Instance.Sound);
        StartGame();
        Assert.Same(Object.FindObjectOfType<InputProviderUIAbsoluteCenter>(), InputController.Instance.DirectionProvider);
        // With DebugInfo on, the player carries a TextMesh whose text starts with its measure,
        // 50.0 at the start of a game.
        Assert.StartsWith("Measure=50.0", Local.GetComponentInChildren<TextMesh>().text);
        // Switching to Keyboard and turning DebugInfo off between games must remove both the touch
        // provider and the debug text in the next game.
        Act("click Pause", "click Quit", "wait 1", "click Options", "toggle Keyboard on", "toggle DebugInfo off", "click Start", "wait 4");
        Assert.Null(Object.FindObjectOfType<InputProviderUIAbsoluteCenter>());
        Assert.Null(Local.GetComponentInChildren<TextMesh>());
        // Setting the provider index straight to 5 selects the gyroscope provider and puts it in
        // the scene.
        InputController.Instance.DirectionProviderIndex = 5;
        Assert.NotNull(Object.FindObjectOfType<InputProviderGyroscope>());
    }

    [Fact]
    public void TabsShowOneBodyAndTheScrollSelectorSnaps()
    {
        // Opening a tab shows its body, hides the other body and hides the tab's own button.
        Act("click SkinsTab");
        Assert.True(Named("SkinsBody").activeSelf);
        Assert.False(Named("PlayBody").activeSelf);
        Assert.False(Named("SkinsTab").activeSelf);
        var scroll = Named("Skins").GetComponent<ScrollRect>();
        Act("click Next", "wait 2");
        // One Next step snaps the scroll to 1/3, compared to three decimals, and makes Prev
        // usable.
        Assert.Equal(1 / 3f, scroll.horizontalNormalizedPosition, 3);
        Assert.True(Named("Prev").GetComponent<Button>().interactable);
        // A 100-pixel leftward drag, a release and a wait snap the scroll to its end at 1, where
        // Next is disabled.
        Act("press Skins 400 300", "drag Skins 300 300", "release Skins", "wait 2");
        Assert.Equal(1f, scroll.horizontalNormalizedPosition, 3);
        Assert.False(Named("Next").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ExperienceFromAGameRaisesTheRankShownInTheMenu()
    {
        // Fixes the experiment variant in preferences so this test does not depend on which
        // variant was drawn.
        PlayerPrefs.SetString("experiment_finish_animation_variant", "animated");
        // 99 experience leaves the user one point short of the first threshold of 100, so any gain
        // from the game raises the rank above 0.
        UserController.Instance.AddScore(UserController.Score.Type.Experience, 99);
        Assert.Equal("99/100", TextOf("RankExperience"));
        StartGame();
        // Sixty seconds of play ends a game, as the classic test shows when its timer reaches
        // 00:00 after the same wait.
        Act("wait 60");
        var user = UserController.Instance;
        Assert.True(user.Rank > 0);
        Assert.True(Named("NewRank").activeInHierarchy);
        Assert.Equal(user.RankName, TextOf("NewRankName"));
        Act("click CloseNewRank", "wait 3");
        // The bonus text shows only what this game earned: the new total minus the 99 set up
        // front.
        Assert.Equal($"+{user.GetScore(UserController.Score.Type.Experience) - 99} EXP", TextOf("BonusExp"));
        Act("click Menu", "wait 1");
        Assert.Equal(user.RankName, TextOf("RankName"));
        Assert.Equal($"{user.RankExperience}/{user.RankExperienceMax}", TextOf("RankExperience"));
        Assert.Equal(user.RankIcon, Named("RankIcon").GetComponent<Image>().sprite);
    }

    [Fact]
    public void TheCityIsBuiltFromItsBlocksAndPlayersSpawnAtItsPoints()
    {
        Act("click Start", "wait 1");
        var city = Object.FindObjectOfType<CityController>();
        // Block positions are read from the city's children. With the default layout they form 16
        // distinct x-z cells at odd multiples of 10 within ±40, that is a 4 by 4 grid at -30, -10,
        // 10 and 30.
        var blocks = Enumerable.Range(0, city.transform.childCount).Select(i => city.transform.GetChild(i).position).ToList();
        Assert.Equal(16, blocks.Select(p => (p.x, p.z)).Distinct().Count());
        Assert.All(blocks, p => Assert.True(Mathf.Abs(p.x) < 40 && Mathf.Abs(p.z) < 40 && (p.x + 10) % 20 == 0 && (p.z + 10) % 20 == 0));
        var points = Enumerable.Range(0, city.SpawnPointsCount).Select(city.GetSpawnPoint).ToList();
        Assert.All(Players.players, p => Assert.Contains(points, s => (s - p.transform.position).magnitude < 0.01f));
        // The private block count is changed to 5 by 4 and Init is run again. Every spawn point
        // then has exactly four block centres within 15 units; with 20-unit spacing a shared
        // corner is about 14.1 from each of its four blocks.
        Set(city, "blocksCount", new Vector2Int(5, 4));
        city.Init();
        blocks = Enumerable.Range(0, city.transform.childCount).Select(i => city.transform.GetChild(i).position).ToList();
        Assert.All(Enumerable.Range(0, city.SpawnPointsCount).Select(city.GetSpawnPoint), s => Assert.Equal(4, blocks.Count(b => (b - s).magnitude < 15)));
    }

    [Fact]
    public void TheLocalPlayerFollowsTheKeysAndTheOthersMoveThemselves()
    {
        StartGame();
        var start = Players.players.Select(p => p.transform.position).ToList();
        // Full +x input for one second should move the local player 7 to 9 units along x and turn
        // it to face +x. Every player, the computer ones included, must move more than one unit.
        Act("axis 1 0", "wait 1");
        Assert.InRange(Local.transform.position.x - start[Players.players.IndexOf(Local)].x, 7, 9);
        Assert.Equal(1, Local.LookDirection.x, 3);
        Assert.All(Players.players, p => Assert.True((p.transform.position - start[Players.players.IndexOf(p)]).magnitude > 1));
    }

    [Fact]
    public void SmashingACarDestroysItAndGrowsThePlayer()
    {
        StartGame();
        Alone();
        var car = Nearest<DestructableInstant>(Vector3.zero);
        // The player is placed 4 units behind the car on z and then driven forward along +z into
        // it.
        Local.transform.position = car.transform.position - new Vector3(0, 0, 4);
        var measure = Local.Measure.Value;
        Act("axis 0 1", "wait 0.5");
        // Unity's bool conversion is false for a destroyed object. The car's Measure is still read
        // afterwards to check that the player grew by exactly that amount.
        Assert.False(car);
        Assert.Equal(measure + car.Measure.Value, Local.Measure.Value);
    }

    [Fact]
    public void AClassicGameCountsDownRespawnsPausesAndEndsWithAPlace()
    {
        Act("click Start", "wait 1");
        // After one second of loading the countdown animation is playing and the game has not
        // started; three more seconds start it.
        Assert.Equal("Countdown", Named("Countdown").GetComponent<Animator>().state);
        Assert.False(Game.IsStarted);
        Act("wait 3");
        Assert.True(Game.IsStarted);
        Fall(Local);
        Assert.False(Local.enabled);
        // 5.1 seconds after the fall, a classic player is enabled again with full health.
        Act("wait 5.1");
        Assert.True(Local.enabled);
        Assert.Equal(Local.Destructable.HealthMax, Local.Destructable.Health);
        Act("click Pause");
        Assert.True(Named("PauseMenu").activeSelf);
        // While paused, the timer text must stay the same across a 2-second wait.
        var time = TextOf("TimerText");
        Act("wait 2");
        Assert.Equal(time, TextOf("TimerText"));
        var place = -1;
        // The outcome event reports a zero-based place: 0 goes with the Win panel, any higher
        // place goes with Lose, and the log prints the place one-based.
        Game.onOutcome.AddListener(outcome => place = outcome);
        Act("click Pause", "wait 60");
        Assert.Equal("00:00", TextOf("TimerText"));
        Assert.Equal(place == 0, Named("Win").activeSelf);
        Assert.Equal(place > 0, Named("Lose").activeSelf);
        Assert.Contains($"place: {place + 1},", log.ToString());
        Act("click Menu", "wait 1");
        // Going back to the menu creates the MainMenu singleton again; the loading test showed it
        // null during play.
        Assert.NotNull(MainMenu.Instance);
    }

    [Fact]
    public void TheHudNamesRatesAndFollowsThePlayers()
    {
        StartGame();
        Alone();
        var victim = Players.players.First(p => !p.IsLocal);
        var measure = Local.Measure.Value;
        // The kill event is raised by hand with a non-local victim, and the local player's health
        // is set to 0, which costs one of its three hearts.
        Local.GetComponent<Damage>().onKill.Invoke(victim.Destructable);
        Local.Destructable.Health = 0;
        Act("wait 1");
        Assert.Equal(victim.Name, TextOf("KillName"));
        Assert.Equal(1, Named("YouSmashed").GetComponent<Text>().color.a);
        Assert.Equal("+" + victim.Measure.Value, TextOf("ScorePopUp(Clone)"));
        Assert.Equal(measure + victim.Measure.Value, Local.Measure.Value);
        var hearts = Named($"HealthBar ({Local.Name})").GetComponentsInChildren<Image>().Select(i => i.fillAmount);
        // After one heart is lost, the three heart images read full, full, empty.
        Assert.Equal(new[] { 1f, 1f, 0f }, hearts);
        var rows = Named("Rating").GetComponentsInChildren<UIRatingPlayer>();
        // Rating rows follow Player.Comparer order and are numbered 1 to 5, and the sixth child is
        // a separator.
        Assert.Equal(Players.players.OrderBy(p => p, Player.Comparer), rows.Select(r => r.Player));
        Assert.Equal(Enumerable.Range(1, 5).Select(i => i.ToString()), rows.Select(r => r.GetComponentsInChildren<Text>()[0].text));
        Assert.Equal("Separator(Clone)", Named("Rating").transform.GetChild(5).name);
        // The camera keeps the local player near the viewport centre: within 0.45 to 0.55
        // horizontally and 0.4 to 0.6 vertically.
        var view = Camera.main.WorldToViewportPoint(Local.transform.position);
        Assert.InRange(view.x, 0.45f, 0.55f);
        Assert.InRange(view.y, 0.4f, 0.6f);
        // For each active player, the out-of-view mark is culled exactly when the player's
        // viewport point lies inside DordeVel.Const.UnitRect.
        Assert.All(Players.players.Where(p => p.gameObject.activeSelf), p => Assert.Equal(
            DordeVel.Const.UnitRect.Contains(Camera.main.WorldToViewportPoint(p.transform.position)),
            Named($"OutOfViewMark ({p.Name})").GetComponent<CanvasRenderer>().cull));
    }

    [Fact]
    public void SmashingShowsDustSinkingHitsSplintersSoundAndThePlayersState()
    {
        StartGame();
        Alone();
        // A sinking building near the player and the car nearest that building are picked. The
        // crash sound text is built from the car's name before the car is destroyed.
        var house = Nearest<FXBuildingGoToHell>(Local.transform.position).GetComponent<Destructable>();
        var car = Nearest<DestructableInstant>(house.transform.position);
        var crash = $"Sound: {car.name}Crash";
        Local.transform.position = house.transform.position - new Vector3(0, 0, 6);
        Act("wait 1.5");
        var view = house.GetComponentInChildren<MeshRenderer>().transform;
        var viewHeight = view.localPosition.y;
        // Half damage to the house lowers its mesh and raises dust and hit particles. Zero car
        // health gives exactly 10 splinter particles, a crash sound and a small explosion root.
        house.Health = house.HealthMax / 2;
        car.Health = 0;
        Act("wait 0.5");
        Assert.True(view.localPosition.y < viewHeight);
        var particles = Object.FindObjectOfType<FXController>().GetComponentsInChildren<ParticleSystem>().ToDictionary(p => p.name, p => p.particleCount);
        Assert.True(particles["BuildingDust(Clone)"] > 0 && particles["Hit(Clone)"] > 0 && particles["Splinters(Clone)"] == 10);
        Assert.Contains(crash, log.ToString());
        Assert.Contains(Engine.Roots, r => r.name == "ExplosionSmall(Clone)");
        // A measure of 1000 gives a scale of 10 and an animator Radius of 5.
        Local.Measure.Value = 1000;
        Assert.Equal(10, Local.transform.localScale.x, 3);
        Assert.Equal(5, Local.GetComponentInChildren<Animator>().GetFloat("Radius"), 3);
        Act("axis 1 0", "wait 0.2");
        Assert.Equal(8, Local.GetComponentInChildren<Animator>().GetFloat("Speed"), 3);
        Fall(Local);
        // 1.1 seconds after the fall, the player's view has shrunk to zero scale and its collider
        // is off.
        Act("wait 1.1");
        Assert.Equal(0, Local.GetComponentInChildren<PlayerView>().transform.localScale.x, 3);
        Assert.False(Local.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void AnExperimentVariantIsDrawnKeptAndShownToItsDependents()
    {
        // The variant is read without being set, so it is whichever one was drawn, and it must be
        // one of the two known values.
        var variant = PlayerPrefs.GetString("experiment_finish_animation_variant");
        Assert.Contains(variant, new[] { "animated", "plain" });
        Assert.Equal(variant == "animated", Named("WhatsNew").activeSelf);
        Assert.Equal(variant == "plain", Named("ClassicRewards") != null);
        // The checks are repeated after a game to show that the stored variant and its effects on
        // the menu survive a return to it.
        Act("click Start", "wait 4", "click Pause", "click Quit", "wait 1");
        Assert.Equal(variant, PlayerPrefs.GetString("experiment_finish_animation_variant"));
        Assert.Equal(variant == "animated", Named("WhatsNew").activeSelf);
        Assert.Equal(variant == "plain", Named("ClassicRewards") != null);
    }

    [Fact]
    public void AnalyticsTellTheStartTheModeTheGameAndTheClicks()
    {
        // rate_click is a running count, so its earlier value, or 0 when it is absent, is read
        // first to check an increase of exactly one.
        var rates = Amplitude.Instance.UserProperties.TryGetValue("rate_click", out var r) ? (double)r : 0;
        Act("toggle Survival on", "click Rate");
        StartGame("Survival");
        Fall(Local);
        var events = log.ToString();
        // The Survival finish reports place 5, last of five, because the local player fell while
        // all the others were still standing.
        foreach (var e in new[] { "app_start {rank: 0", "experiment {name: finish_animation", "set_game_mode {mode: Survival}", "rate_click {}",
            "click {button: Start}", "game_start {mode: Survival, joystick: 0}", "game_finish {mode: Survival, place: 5," })
        {
            Assert.Contains("Amplitude event: " + e, events);
        }
        Assert.Equal(rates + 1, Amplitude.Instance.UserProperties["rate_click"]);
    }

    [Fact]
    public void AnInterstitialShowsWhenTheMenuLoads()
    {
        StartGame();
        // No interstitial is logged during the game; one is logged only after quitting to the
        // menu.
        Assert.DoesNotContain("interstitial", log.ToString());
        Act("click Pause", "click Quit", "wait 1");
        Assert.Contains("Dordevel: interstitial shown", log.ToString());
    }
}
