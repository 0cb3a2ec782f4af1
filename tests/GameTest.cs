using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset engine with the example's assets and scenes, on the menu, as the program starts; its log is
// kept, and it fails if the log shows an error or an exception.
public abstract class GameTest : IDisposable
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    private readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        typeof(InterstitialShower).GetField("instanced", Fields).SetValue(null, false);
        UIUnitDebugInfo.visible = false;
        foreach (var e in new UnityEventBase[] { Gameplay.onInstanceChanged, MainMenu.onInstanceChanged })
        {
            ((IList)typeof(UnityEventBase).GetField("listeners", Fields).GetValue(e)).Clear();
        }
        Console.SetOut(log);
        Host.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotMatch("Error|Exception", log.ToString());
    }

    protected static void Act(params string[] actions) => Array.ForEach(actions, Host.Act);

    protected static PlayersController Players => Gameplay.Instance.Players;
    protected static Player Local => Players.LocalPlayer;
    protected static GameController Game => Gameplay.Instance.Game;

    // Through the countdown.
    protected static void StartGame(string mode = "Classic") => Act($"toggle {mode} on", "click Start", "wait 4");

    protected static GameObject Named(string name) =>
        Engine.Roots.SelectMany(root => root.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

    protected static string TextOf(string name) => Named(name).GetComponent<Text>().text;

    protected static T Nearest<T>(Vector3 point) where T : Component =>
        Engine.Roots.SelectMany(root => root.GetComponentsInChildren<T>()).Where(c => c.gameObject.activeInHierarchy)
            .OrderBy(c => (c.transform.position - point).magnitude).First();

    // The others leave the field, so that only what a test does touches the city.
    protected static void Alone() => Players.players.Where(p => !p.IsLocal).ToList().ForEach(p => p.gameObject.SetActive(false));

    // Hearts fall one a frame until the player is down.
    protected static void Fall(Player player)
    {
        Set(player.Destructable, "heartCooldown", 0f);
        while (player.Destructable.IsAlive)
        {
            player.Destructable.Health = 0;
            Engine.Frame();
        }
    }

    protected static T Get<T>(object target, string name) => (T)Field(target, name).GetValue(target);
    protected static void Set(object target, string name, object value) => Field(target, name).SetValue(target, value);

    private static FieldInfo Field(object target, string name)
    {
        for (var type = target.GetType(); ; type = type.BaseType)
        {
            var field = type.GetField(name, Fields | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
    }
}
