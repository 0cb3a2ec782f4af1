// Stand-in for Unity (UnityEngine): the frame loop, messages, coroutines, scenes, time, logging, preferences and input.
// Engine is the host's own entry, outside Unity's API: it runs frames and resets all state; the rest mirrors the calls the game makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Host only: the scene builders by scene name, and the assets that Resources.Load serves by path.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float time, repeat;
        }

        // Host only: the objects at the top of the hierarchy, in the order they were made.
        public static IEnumerable<GameObject> Roots => objects.Where(g => !g.transform.parent).ToList();

        // Host only: a prefab, an asset outside the scenes: its components get no message until it is instantiated.
        public static GameObject Prefab(string name, params Type[] types)
        {
            var prefab = new GameObject(name, types.Where(typeof(Transform).IsAssignableFrom).ToArray()) { asset = true };
            foreach (var type in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                prefab.AddComponent(type);
            }
            return prefab;
        }

        // Host only: one frame of the engine.
        public static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts exactly fixedDeltaTime scaled by timeScale and runs at most one
            // FixedUpdate with physics, only when time moves; in Unity frame time is measured and
            // a frame can run zero or several fixed steps.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            // Real time grows by the fixed step per frame, not by the wall clock that Unity's
            // unscaled time follows.
            Time.realtime += Time.fixedDeltaTime;
            foreach (var b in behaviours.ToList().Where(b => !b.started && b.awake && b.isActiveAndEnabled))
            {
                b.started = true;
                Send(b, "Start");
            }
            if (Time.deltaTime > 0)
            {
                Each("FixedUpdate");
                Physics.Step();
            }
            Each("Update");
            foreach (var c in coroutines.ToList().Where(c => !c.done && c.frame < Time.frameCount))
            {
                Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToList().Where(i => i.time <= Time.time))
            {
                if (i.repeat > 0 && i.owner)
                {
                    i.time += i.repeat;
                }
                else
                {
                    invokes.Remove(i);
                }
                if (!i.owner)
                {
                    continue;
                }
                if (Method(i.owner.GetType(), i.method) == null)
                {
                    Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.method} couldn't be called.");
                }
                Send(i.owner, i.method);
            }
            Each("LateUpdate");
            LoadScenes();
            while (destroys.Count > 0)
            {
                var o = destroys[0];
                destroys.RemoveAt(0);
                DestroyNow(o);
            }
        }

        // Host only: frames for the given time, in fixed steps.
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Time.fixedDeltaTime)
            {
                Frame();
            }
        }

        // Host only: drops every object, asset, scene, preference, input and clock, as a fresh start of the engine.
        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            foreach (var asset in Assets.Values)
            {
                asset.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            loads.Clear();
            Assets.Clear();
            Scenes.Clear();
            PlayerPrefs.values.Clear();
            Input.axes.Clear();
            Input.acceleration = Vector3.zero;
            Physics.contacts.Clear();
            Time.frameCount = 0;
            Time.time = Time.timeSinceLevelLoad = Time.realtime = Time.deltaTime = 0;
            Time.timeScale = 1;
            Random.InitState(0);
        }

        private static void Each(string message)
        {
            foreach (var b in behaviours.ToList().Where(b => b.started && b.isActiveAndEnabled))
            {
                Send(b, message);
            }
        }

        private static void LoadScenes()
        {
            foreach (var op in loads.ToList())
            {
                // A queued load always finishes on the second frame after it is queued, whereas in
                // Unity it takes as long as the loading needs.
                if (op.progress < 0.9f)
                {
                    op.progress = 0.9f;
                    continue;
                }
                loads.Remove(op);
                if (op.mode == LoadSceneMode.Single)
                {
                    objects.Where(g => !g.transform.parent && !g.kept && !g.asset).ToList().ForEach(DestroyNow);
                    Time.timeSinceLevelLoad = 0;
                }
                Scenes[op.scene]();
                op.progress = 1;
                op.isDone = true;
            }
        }

        internal static IEnumerable<T> Active<T>() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !(c is Behaviour b) || b.enabled);

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var method = Method(c.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                var result = method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine)
                {
                    ((MonoBehaviour)c).StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Component Create(Type type, GameObject gameObject)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = gameObject;
            gameObject.components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
            }
            return component;
        }

        internal static void Wake(Component c)
        {
            if (!c.awake && c.gameObject.activeInHierarchy)
            {
                c.awake = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && !c.destroyed)
            {
                Send(c, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            coroutines.Where(r => r.owner == c).ToList().ForEach(r => r.done = true);
            if (c.awake && c is Behaviour b && b.enabled)
            {
                Send(c, "OnDisable");
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject go)
            {
                go.SetActive(false);
                var all = go.Hierarchy().ToList();
                foreach (var c in all.SelectMany(g => g.components).ToList())
                {
                    if (c.awake)
                    {
                        Send(c, "OnDestroy");
                    }
                    c.destroyed = true;
                }
                foreach (var g in all)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
                behaviours.RemoveAll(b => b.destroyed);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (o is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    Sleep(c);
                }
                if (c.awake)
                {
                    Send(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as MonoBehaviour);
            }
            else
            {
                o.destroyed = true;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        private static void Resume(Coroutine c)
        {
            try
            {
                if (c.wait is YieldInstruction wait && wait.keepWaiting)
                {
                    return;
                }
                c.done = !c.routine.MoveNext();
                c.wait = c.done ? null : c.routine.Current;
                c.frame = Time.frameCount;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
            }
        }

        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            var copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.transform.SetParent(parent, false);
            if (placed)
            {
                copy.transform.SetPositionAndRotation(position, rotation);
            }
            foreach (var g in copy.Hierarchy().ToList())
            {
                g.components.ToList().ForEach(Wake);
            }
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
            {
                tag = source.tag,
                activeSelf = source.activeSelf,
            };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                map[c] = Create(c.GetType(), copy);
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // Serialized fields only, as the engine does: public or [SerializeField], not readonly, not events.
        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Any UnityEvent field keeps the copy's own fresh value here, while Unity
                    // copies serialized events along with their persistent listeners.
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var copy = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return copy;
                case object plain when plain.GetType().IsClass && !(plain is string) && plain.GetType().IsDefined(typeof(SerializableAttribute), false):
                    var instance = Activator.CreateInstance(plain.GetType(), true);
                    CopyFields(plain, instance, map);
                    return instance;
                // A List and other non-array collections end up shared by original and copy here,
                // whereas Unity gives a clone its own copy of a serialized List.
                default:
                    return value;
            }
        }
    }

    public static class Time
    {
        internal static float realtime;

        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Log("Exception: " + exception);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Preferences live only in memory and Engine.Reset drops them; Unity writes them to
        /// persistent storage.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Engine.Assets.TryGetValue(path, out var asset) ? asset as T : null;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Gyroscope gyro { get; } = new Gyroscope();
        // The setter is the host's: the device's acceleration.
        public static Vector3 acceleration { get; set; }

        /// <summary>
        /// An axis returns exactly the value the host set, without the gradual change Unity applies
        /// to keyboard-driven axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;

        // Host only: an axis or a button held (button: 1 held, 0 released).
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; }
    }

    public enum ScreenOrientation
    {
        Portrait,
        AutoRotation,
    }

    public static class Screen
    {
        // The setters of width and height are the host's.
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 600;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.AutoRotation;
    }

    public class YieldInstruction
    {
        internal virtual bool keepWaiting => false;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        private readonly float end;
        public WaitForSeconds(float seconds) => end = Time.time + seconds;
        internal override bool keepWaiting => Time.time < end;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        private readonly float end;
        public WaitForSecondsRealtime(float seconds) => end = Time.realtime + seconds;
        internal override bool keepWaiting => Time.realtime < end;
    }

    public sealed class WaitWhile : YieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
        internal override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool done;
        internal override bool keepWaiting => !done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal LoadSceneMode mode;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        internal override bool keepWaiting => !isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.Scenes.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation { scene = sceneName, mode = mode };
            Engine.loads.Add(operation);
            return operation;
        }
    }
}
