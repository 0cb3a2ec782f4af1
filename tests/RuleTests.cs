/*
 * Checks the rules behind the game's features one at a time: when damage lands, how hearts,
 * regeneration and destruction are timed, how the rating orders players, how the outcome and the
 * average place are worked out, rank thresholds, nickname filtering, experiments with no variants
 * and how input becomes a direction. Several tests set private members through Get, Set or
 * reflection to reach a state directly.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest
{
    /// <summary>
    /// Searches the children of every scene root and returns the first active Destructable with
    /// exactly this name; First throws if there is none.
    /// </summary>
    private static Destructable Thing(string name) =>
        Engine.Roots.SelectMany(root => root.GetComponentsInChildren<Destructable>()).First(d => d.name == name && d.gameObject.activeInHierarchy);

    [Fact]
    public void DamageNeedsASmallEnoughTargetInFront()
    {
        StartGame();
        Alone();
        // Sets the measure and facing, places the player one unit behind the target on z for two
        // frames of contact, then moves it far away and returns the target's health fraction.
        float HealthAfterContact(Destructable target, float measure, float lookZ)
        {
            Local.Measure.Value = measure;
            Set(Local, "<LookDirection>k__BackingField", new Vector3(0, 0, lookZ));
            Local.transform.position = target.transform.position - new Vector3(0, 0, 1);
            Engine.Frame();
            Engine.Frame();
            Local.transform.position = new Vector3(100, 0, 100);
            Engine.Frame();
            return target.HealthNormalized;
        }
        var house = Thing("House");
        // A house takes no damage at measure 20, or at measure 40 while facing away; at measure 40
        // facing it, it loses between 1% and 10%.
        Assert.Equal(1, HealthAfterContact(house, 20, 1));
        Assert.Equal(1, HealthAfterContact(house, 40, -1));
        Assert.InRange(HealthAfterContact(house, 40, 1), 0.9f, 0.99f);
        var car = Thing("Car");
        // A car is untouched at measure 10 but destroyed at 13, so the size needed for a car lies
        // between those two values.
        Assert.Equal(1, HealthAfterContact(car, 10, 1));
        Assert.Equal(0, HealthAfterContact(car, 13, 1));
        Assert.False(car);
    }

    [Fact]
    public void HeartsFallOneAtATimeWithACooldown()
    {
        StartGame();
        Alone();
        var hearts = (DestructableHearts)Local.Destructable;
        hearts.Health = 0;
        Assert.Equal(2, hearts.FullHearts);
        // A second loss within the cooldown costs no further heart. After 3.1 seconds, half health
        // reads as one full heart plus half of the next.
        hearts.Health = 0;
        Assert.Equal(2, hearts.FullHearts);
        Act("wait 3.1");
        hearts.Health = hearts.HealthMax / 2;
        Assert.Equal(1, hearts.FullHearts);
        Assert.Equal(0.5f, hearts.PartialHeartNormalized, 3);
        hearts.Health = hearts.HealthMax;
        Assert.Equal(3, hearts.FullHearts);
    }

    [Fact]
    public void SmallThingsDieFromAnyLossAndBuildingsSinkBeforeTheyGo()
    {
        StartGame();
        Alone();
        var car = Thing("Car");
        // Any loss kills a car: 99% health reads as 0, and the car is gone after one frame. A
        // house at zero lasts at least a frame with its collider off and is gone within two
        // seconds.
        car.Health = car.HealthMax * 0.99f;
        Assert.Equal(0, car.Health);
        Engine.Frame();
        Assert.False(car);
        var house = Thing("House");
        house.Health = 0;
        Engine.Frame();
        Assert.True(house);
        Assert.False(house.GetComponent<Collider>().enabled);
        Act("wait 2");
        Assert.False(house);
    }

    [Fact]
    public void RegenerationWaitsForItsCooldown()
    {
        StartGame();
        Alone();
        var house = Thing("House");
        house.Health = house.HealthMax / 2;
        // Health stays at half for 4.5 seconds, and 1.5 seconds later it has grown back to between
        // 55% and 70%.
        Act("wait 4.5");
        Assert.Equal(0.5f, house.HealthNormalized, 3);
        Act("wait 1.5");
        Assert.InRange(house.HealthNormalized, 0.55f, 0.7f);
    }

    [Fact]
    public void TheRatingPutsTheBiggerFirstAndTiesInSpawnOrder()
    {
        Act("click Start", "wait 1");
        // Players are ordered by their private colorHue. With equal measures of 50, the rating
        // index must match that order.
        var spawned = Players.players.OrderBy(p => Get<float>(p, "colorHue")).ToList();
        spawned.ForEach(p => p.Measure.Value = 50);
        Assert.Equal(Enumerable.Range(0, 5), spawned.Select(Players.GetPlayerIndexInRating));
        // The last player rises to place 0 with 1000 and the first drops to place 4 with 1, while
        // the middle three keep their places.
        spawned[4].Measure.Value = 1000;
        spawned[0].Measure.Value = 1;
        Assert.Equal(new[] { 4, 1, 2, 3, 0 }, spawned.Select(Players.GetPlayerIndexInRating));
    }

    [Fact]
    public void TheOutcomeIsThePlaceInTheRatingOrAmongTheSurvivors()
    {
        int outcome = -1, ratingPlace = -1;
        // Resets the outcome and records, when the game reports it, both the place and the local
        // player's rating index at that moment.
        void Watch()
        {
            outcome = -1;
            Game.onOutcome.AddListener(place => (outcome, ratingPlace) = (place, Players.GetPlayerIndexInRating(Local)));
        }
        StartGame();
        Watch();
        // A computer player given 100000 outranks the local player, so the classic outcome equals
        // the rating index and is above 0.
        Players.players.First(p => !p.IsLocal).Measure.Value = 100000;
        Act("wait 60");
        Assert.Equal(ratingPlace, outcome);
        Assert.True(outcome > 0);
        Act("click Menu", "wait 1");
        StartGame("Survival");
        Watch();
        Alone();
        Act("wait 11");
        // In Survival, a computer player's fall does not end the game. The local player's fall
        // then gives zero-based place 3, behind the three still standing.
        Fall(Players.players.First(p => !p.IsLocal));
        Assert.Equal(-1, outcome);
        Fall(Local);
        Assert.Equal(3, outcome);
        Act("click Menu", "wait 1");
        StartGame("Survival");
        Watch();
        Alone();
        // When all four computer players fall, the local player is the last one standing, with
        // place 0 and the Win panel.
        Players.players.Where(p => !p.IsLocal).ToList().ForEach(Fall);
        Assert.Equal(0, outcome);
        Assert.True(Named("Win").activeSelf);
    }

    [Fact]
    public void TheAveragePlaceTakesEachGame()
    {
        // A stored sum of 5 over 1 game, plus this win counted as place 1, gives (5 + 1) / 2 = 3.
        PlayerPrefs.SetInt("Statistics_PlacesSum", 5);
        PlayerPrefs.SetInt("Statistics_PlacesCount", 1);
        StartGame("Survival");
        Alone();
        Players.players.Where(p => !p.IsLocal).ToList().ForEach(Fall);
        Assert.Equal(3f, Amplitude.Instance.UserProperties["place"]);
    }

    [Fact]
    public void RanksStartAtTheirThresholdAndTheTopHasNoNext()
    {
        var user = UserController.Instance;
        (int, int, int) Rank(int total)
        {
            // Adds whatever difference reaches the requested total, then reads the rank, the
            // experience within that rank and that rank's span.
            user.AddScore(UserController.Score.Type.Experience, total - user.GetScore(UserController.Score.Type.Experience));
            return (user.Rank, user.RankExperience, user.RankExperienceMax);
        }
        Assert.Equal((0, 99, 100), Rank(99));
        // Rank 1 starts at 100 with a span of 200. 2999 is one short of rank 5 at 3000, the top
        // rank, whose span is 0, shown as 0/0 with a full progress bar.
        Assert.Equal((1, 0, 200), Rank(100));
        Assert.Equal((4, 1499, 1500), Rank(2999));
        Assert.Equal((5, 0, 0), Rank(3000));
        Assert.Equal("0/0", TextOf("RankExperience"));
        Assert.Equal(1, Named("RankProgress").GetComponent<Slider>().value);
    }

    [Fact]
    public void NicknamesKeepLettersDigitsSpacesDashesAndUnderscoresUpToSixteen()
    {
        // The dot, question mark and exclamation mark are dropped. Letters, digits, space,
        // underscore and dash stay, and 26 letters are cut to the first 16.
        Assert.Equal("Dr Who_2-x", UserInfo.StripNickname("Dr. Who?_2-x!"));
        Assert.Equal("abcdefghijklmnop", UserInfo.StripNickname("abcdefghijklmnopqrstuvwxyz"));
    }

    [Fact]
    public void AnExperimentWithoutVariantsHasNoneAndItsDependentsGo()
    {
        var experiments = Experiments.Instance;
        // The first experiment's variants are emptied and RegenerateAll is invoked through
        // reflection. The experiment then has no variant, the lookup by name returns null and an
        // event with an empty variant is logged.
        var experiment = Get<Experiments.Experiment[]>(experiments, "experiments")[0];
        Set(experiment, "variants", new string[0]);
        typeof(Experiments).GetMethod("RegenerateAll", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(experiments, null);
        Assert.False(experiment.HasVariant);
        Assert.Null(experiments.GetExperiment("finish_animation"));
        Assert.Contains("Amplitude event: experiment {name: finish_animation, variant: }", log.ToString());
        Act("wait 0.1");
        Assert.False(Named("WhatsNew").activeSelf);
        Assert.Null(Named("ClassicRewards"));
    }

    [Fact]
    public void EachInputMethodTurnsThePointerOrTheTiltIntoADirection()
    {
        // Each method's steps must give the listed direction to three decimals; for example, a
        // 30-pixel relative drag gives x 0.5 and a tilt of -0.075 gives y 0.5.
        var methods = new (string name, string[] actions, Vector2 direction)[]
        {
            ("TouchRelative", new[] { "press TouchRelative 300 300", "drag TouchRelative 330 300" }, new Vector2(0.5f, 0)),
            ("TouchAbsolute", new[] { "press TouchAbsolute 200 150" }, new Vector2(0.5f, 0)),
            ("TouchTarget", new[] { "press TouchTarget 150 200" }, new Vector2(0, 0.5f)),
            ("Tilt", new[] { "tilt 0 -0.075" }, new Vector2(0, 0.5f)),
        };
        foreach (var (name, actions, direction) in methods)
        {
            // Each pass starts a new game with the chosen method and quits to the menu at the end,
            // so the next pass also begins at the menu.
            Act("click Options", $"toggle {name} on", "click CloseOptions", "click Start", "wait 4");
            Act(actions);
            var actual = InputController.Instance.DirectionProvider.Direction;
            Assert.Equal(direction.x, actual.x, 3);
            Assert.Equal(direction.y, actual.y, 3);
            Act("click Pause", "click Quit", "wait 1");
        }
    }
}
