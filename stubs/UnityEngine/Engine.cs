// A plain stand-in for the Unity engine, written from the game's scripts: objects, behaviours, and the
// frame loop that the host drives with Engine.Step, one call a frame of 0.02 s.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Unlike Unity, this copy ignores the rotation argument and brings no child objects, only
        /// the original's own components.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.transform.localScale = original.transform.localScale;
            copy.transform.position = position;
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                if (clone is SpriteRenderer sprite) sprite.material = new Material { color = sprite.material.color };
                copy.Add(clone);
            }
            return copy;
        }

        public static void Destroy(GameObject obj, float t = 0)
        {
            if (obj != null && Engine.objects.Contains(obj)) Engine.doomed.Add((obj, Engine.time + t));
        }
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new();
        internal readonly int frame = Engine.frame;

        // A prefab is kept out of the scene: only its copies live.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!prefab) Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ??
            Engine.objects.Where(o => o.transform.parent == transform).Select(o => o.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);

        internal void Send(string message, object arg)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) Engine.Safe(() => Engine.Call(behaviour, message, arg));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new(1, 1, 1);
        public Transform parent;
        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(string methodName) => Engine.Start(this, methodName, (IEnumerator)Engine.Call(this, methodName));

        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this && r.name != null);

        public void Invoke(string methodName, float time) => Engine.Start(this, null, Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator steps;
        public double due;
    }

    // The host's side of the engine: the scenes it registers, the keys it holds, and the frame loop.
    public static class Engine
    {
        public static readonly Dictionary<string, Action> scenes = new();
        public static readonly List<GameObject> objects = new();
        public static HashSet<KeyCode> keys = new();
        internal static HashSet<KeyCode> lastKeys = new();
        public static int frame;
        public static bool quit;
        internal static double time;
        internal static string next;
        internal static readonly List<(GameObject obj, double due)> doomed = new();
        internal static readonly List<Routine> routines = new();

        public static void Load(string scene)
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            Physics2D.contacts.Clear();
            Application.loadedLevelName = scene;
            scenes[scene]();
        }

        public static void Step(params KeyCode[] held)
        {
            lastKeys = keys;
            keys = new(held);
            time = ++frame * (double)Time.deltaTime;
            var live = objects.Where(o => o.frame < frame).ToList();
            var behaviours = live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Safe(() => Call(b, "Start"));
            }
            // Physics runs exactly once per Step, before Update, whereas Unity runs 2D physics on
            // its own fixed step, which may happen zero or several times in a frame.
            Physics2D.Simulate(live);
            foreach (var b in behaviours.Where(b => b.enabled)) Safe(() => Call(b, "Update"));
            foreach (var r in routines.Where(r => r.due <= time + 1e-6).ToList())
                if (routines.Contains(r)) Run(r);
            foreach (var d in doomed.Where(d => d.due <= time + 1e-6).ToList())
            {
                doomed.Remove(d);
                objects.Remove(d.obj);
            }
            if (next != null)
            {
                var scene = next;
                next = null;
                Load(scene);
            }
        }

        internal static object Call(MonoBehaviour b, string method, params object[] args) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void Start(MonoBehaviour owner, string name, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, name = name, steps = steps };
            routines.Add(routine);
            Run(routine);
        }

        // Runs a coroutine to its next yield; it ends with its object.
        static void Run(Routine r)
        {
            bool more = false;
            if (objects.Contains(r.owner.gameObject)) Safe(() => more = r.steps.MoveNext());
            if (more) r.due = time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
            else routines.Remove(r);
        }

        // An exception from a script is printed, as Unity's console shows it, and the frame goes on.
        internal static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace?.Split('\n')[0].Trim()}"); }
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new();
        internal static HashSet<(Collider2D, Collider2D)> contacts = new();

        /// <summary>
        /// Unity's version takes a third argument that turns collision back on; this one can only
        /// add ignored pairs.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }

        internal static void Simulate(List<GameObject> live)
        {
            foreach (var rb in live.SelectMany(o => o.components.OfType<Rigidbody2D>()))
            {
                rb.last = rb.transform.position;
                rb.velocity += new Vector2(0, -9.81f * rb.gravityScale * Time.deltaTime);
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            }
            var colliders = live.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || ignored.Contains((a.gameObject.layer, b.gameObject.layer)) || !a.Touches(b)) continue;
                    now.Add((a, b));
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        a.Land(b);
                        b.Land(a);
                    }
                }
            var old = contacts;
            contacts = now;
            foreach (var pair in now) Message(pair, old.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in old.Where(p => !now.Contains(p))) Message(pair, "Exit");
        }

        static void Message((Collider2D a, Collider2D b) pair, string kind)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            foreach (var (self, other) in new[] { pair, (pair.b, pair.a) })
                self.gameObject.Send(trigger ? $"OnTrigger{kind}2D" : $"OnCollision{kind}2D",
                    trigger ? other : new Collision2D { gameObject = other.gameObject });
        }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !Engine.lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !GetKey(key) && Engine.lastKeys.Contains(key);
    }

    public static class Time
    {
        /// <summary>
        /// This is a fixed 0.02 s, where Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => (float)Engine.time;
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static string loadedLevelName;
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // A scene loads at the end of the frame, when the host has registered it, as Unity's build settings list scenes.
        public static void LoadScene(string sceneName)
        {
            if (Engine.scenes.ContainsKey(sceneName)) Engine.next = sceneName;
            else Console.WriteLine($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
        }
    }
}
