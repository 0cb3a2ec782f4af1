/*
 * Turns a text session into game input and printed state. Start sets the culture, clears pointer
 * memory, calls Scenes.Register and queues the Menu load. It then runs 0.1 seconds of frames: five
 * at the default 0.02 step, enough for the load to complete on its second frame. Act maps each
 * line to one action on a named component or on the input state, then runs frames so the game can
 * react. Look reports what the screen and the world show at that moment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: starts the engine on the menu scene and hands in the user's actions, a line each, running frames between them.
public static class Host
{
    /// <summary>
    /// Last pointer position per object name, shared by press, drag and release, so each event's
    /// delta is measured from the previous one on that object.
    /// </summary>
    private static readonly Dictionary<string, Vector2> pointers = new Dictionary<string, Vector2>();

    public static void Start()
    {
        // Numbers parse and print with a dot whatever the machine's locale, so 'wait 0.5' and the
        // printed values read the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        pointers.Clear();
        Scenes.Register();
        SceneManager.LoadSceneAsync("Menu", LoadSceneMode.Single);
        Engine.Run(0.1f);
    }

    public static void Act(string line)
    {
        // Runs of spaces count as one separator; an empty or all-space line does nothing, not even
        // an echo or a frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line);
        // A missing word throws IndexOutOfRangeException and a non-number throws FormatException;
        // Program catches both and prints the usage.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "click":
                With<Button>(words[1], button => button.onClick.Invoke());
                break;
            case "toggle":
                // Any third word other than 'on' switches it off, so 'toggle Music yes' turns it
                // off.
                With<Toggle>(words[1], toggle => toggle.isOn = words[2] == "on");
                break;
            case "type":
                With<InputField>(words[1], field =>
                {
                    // The rest of the line is rejoined with single spaces, so 'type Name Big
                    // Rex' sets 'Big Rex'; onEndEdit then fires as if editing had ended.
                    field.text = string.Join(" ", words.Skip(2));
                    field.onEndEdit.Invoke(field.text);
                });
                break;
            case "press":
                Pointer(words[1], new Vector2(Number(2), Number(3)), (trigger, data) =>
                {
                    trigger.OnPointerDown(data);
                    trigger.OnBeginDrag(data);
                });
                break;
            case "drag":
                Pointer(words[1], new Vector2(Number(2), Number(3)), (trigger, data) => trigger.OnDrag(data));
                break;
            case "release":
                // With no position given, the event reuses the object's last remembered position,
                // so its delta is zero.
                Pointer(words[1], null, (trigger, data) =>
                {
                    trigger.OnPointerUp(data);
                    trigger.OnEndDrag(data);
                });
                break;
            case "axis":
                Input.SetAxis("Horizontal", Number(1));
                Input.SetAxis("Vertical", Number(2));
                break;
            case "tilt":
                Input.acceleration = new Vector3(Number(1), Number(2), 0);
                break;
            case "wait":
                // Wait runs exactly the requested time and returns, so the usual 0.1 seconds is
                // not added on top.
                Engine.Run(Number(1));
                return;
            case "look":
                // Look, like the unknown-word message, runs no frames, so it leaves the game where
                // it was.
                Look();
                return;
            default:
                Console.WriteLine($"No action '{words[0]}': click, toggle, type, press, drag, release, axis, tilt, wait, look.");
                return;
        }
        // Every other action is followed by 0.1 seconds of frames, so listeners and physics
        // respond before the next line.
        Engine.Run(0.1f);
    }

    // Every active object, in hierarchy order.
    private static IEnumerable<GameObject> Active()
    {
        // Depth first, each object before its children in child order; inactive objects are still
        // walked, then dropped by the filter.
        IEnumerable<GameObject> Below(Transform t) => new[] { t.gameObject }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Below(t.GetChild(i))));
        return Engine.Roots.SelectMany(root => Below(root.transform)).Where(g => g.activeInHierarchy);
    }

    private static void With<T>(string name, Action<T> act) where T : Component
    {
        // Matches the exact name or that name plus '(Clone)' and takes the first active match, in
        // hierarchy order, that carries a T; a same-named object without a T is passed over.
        var target = Active().Where(g => g.name == name || g.name == name + "(Clone)").Select(g => g.GetComponent<T>()).FirstOrDefault(c => c);
        // A Selectable that is not interactable is reported and left alone; EventTrigger is not a
        // Selectable, so pointer actions skip this check.
        if (target is Selectable selectable && !selectable.interactable)
        {
            Console.WriteLine($"{name} is not interactable.");
        }
        else if (target)
        {
            act(target);
        }
        else
        {
            Console.WriteLine($"Nothing named {name} with a {typeof(T).Name} here.");
        }
    }

    private static void Pointer(string name, Vector2? position, Action<EventTrigger, PointerEventData> act)
    {
        // Without a remembered position, the new one counts as the last, so a first press has zero
        // delta. Example: press Stick 100 200, then drag Stick 130 180 gives delta (30, -20), and
        // release Stick sends (130, 180) with delta 0.
        var last = pointers.TryGetValue(name, out var p) ? p : position ?? Vector2.zero;
        var data = new PointerEventData { position = position ?? last, delta = (position ?? last) - last };
        // Stored before the target is looked up, so a name that matches nothing still updates the
        // map.
        pointers[name] = data.position;
        With<EventTrigger>(name, found => found.GetComponents<EventTrigger>().ToList().ForEach(trigger => act(trigger, data)));
    }

    // The screen: each active text, field, slider, toggle, button, scroll and image with a sprite or a partial fill.
    private static void Look()
    {
        // One printed line per shown component, so an object with both a Button and an Image
        // prints two lines.
        foreach (var g in Active().ToList())
        {
            var canvasRenderer = g.GetComponent<CanvasRenderer>();
            if (canvasRenderer && canvasRenderer.cull)
            {
                continue;
            }
            foreach (var c in g.GetComponents<Component>())
            {
                string shown = null;
                switch (c)
                {
                    case Text text when text.color.a > 0 && text.text.Length > 0:
                        shown = text.text;
                        break;
                    case InputField field:
                        shown = $"[{field.text}]";
                        break;
                    case Slider slider:
                        shown = slider.value.ToString("0.00");
                        break;
                    case Toggle toggle:
                        shown = toggle.isOn ? "on" : "off";
                        break;
                    case Button button:
                        shown = button.interactable ? "(button)" : "(button, off)";
                        break;
                    case ScrollRect scroll:
                        shown = $"scroll {scroll.horizontalNormalizedPosition:0.00}";
                        break;
                    // The parts that apply are joined, e.g. a sprite named Star at fill 0.5 with a
                    // CanvasRenderer prints 'Star fill 0.50 shown'.
                    case Image image when image.sprite || image.fillAmount < 1 || canvasRenderer:
                        shown = string.Join(" ", new[] { image.sprite ? image.sprite.name : null, image.fillAmount < 1 ? $"fill {image.fillAmount:0.00}" : null, canvasRenderer ? "shown" : null }.Where(s => s != null));
                        break;
                    case TextMesh mesh when mesh.text.Length > 0:
                        shown = mesh.text.Trim().Replace(Environment.NewLine, ", ");
                        break;
                }
                if (shown != null)
                {
                    Console.WriteLine($"  {g.name}: {shown}");
                }
            }
        }
        // And the world under the camera: the players, what stands of the city, the effects.
        var camera = Camera.main;
        if (camera)
        {
            Console.WriteLine($"  camera at {camera.transform.position}");
        }
        foreach (var player in UnityEngine.Object.FindObjectOfType<PlayersController>()?.players ?? new List<Player>())
        {
            var view = player.GetComponentInChildren<Animator>();
            // Only x and z are printed, the ground plane; 'down' means the Player component is
            // disabled; Speed and Radius come from the first Animator among its children.
            Console.WriteLine($"  player {player.Name}{(player.IsLocal ? " (you)" : "")}: at ({player.transform.position.x:0.0}, {player.transform.position.z:0.0}), " +
                $"scale {player.transform.localScale.x:0.00}, {(player.enabled ? "playing" : "down")}, animation speed {view.GetFloat("Speed"):0.0} radius {view.GetFloat("Radius"):0.00}");
        }
        var city = Active().Count(g => g.GetComponent<CityObject>());
        if (city > 0)
        {
            Console.WriteLine($"  city: {city} objects standing");
        }
        // Particle systems are grouped by name, printing how many share it and their particle
        // counts summed.
        foreach (var fx in Active().SelectMany(g => g.GetComponents<ParticleSystem>()).GroupBy(p => p.name).ToList())
        {
            Console.WriteLine($"  effect {fx.Key}: {fx.Count()} made, {fx.Sum(p => p.particleCount)} particles");
        }
    }
}
