// Stand-in for the Unity engine (UnityEngine), which no registry serves. It is not the engine:
// it holds only the members the game's scripts call, and the frame loop that the host (example/)
// drives: scenes, messages, coroutines, destroys and circle triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        private static bool Dead(Object o) => o is null || o.destroyed;

        // A destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(Object)Engine.Clone(original as GameObject, position);

        public static void Destroy(Object obj, float t = 0f) => Engine.doomed.Add((obj, Time.time + t));

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        /// <summary>The host's view of the object; the first is always its Transform.</summary>
        public readonly List<Component> components = new List<Component>();
        internal bool awake, keep;

        public GameObject(string name)
        {
            this.name = name;
            awake = !Engine.building;
            Engine.objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (awake) Engine.Wake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed) return found;
            return default;
        }

        // The stand-in keeps no hierarchy, so an object has no children to search after itself.
        public T GetComponentInChildren<T>() => GetComponent<T>();

        public bool CompareTag(string tag) => this.tag == tag;

        internal void Send(string message, params object[] args)
        {
            if (destroyed) return;
            foreach (Component c in components.ToArray())
                if (!c.destroyed) c.Send(message, args);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        internal Component Copy() => (Component)MemberwiseClone();

        // Messages are found by name, private ones too.
        internal void Send(string message, params object[] args)
            => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Behaviour : Component
    {
        private bool on = true;
        internal bool started;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (gameObject.awake && !destroyed) Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wait;
        internal bool done;
    }

    /// <summary>Waits on scaled time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public void Translate(Vector3 translation) => position += translation;
    }

    /// <summary>
    /// The engine's own part, called by the host: loads scenes and runs frames of 0.02 s.
    /// </summary>
    public static class Engine
    {
        internal const float FrameTime = 0.02f;
        /// <summary>The live scene objects, in creation order.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float time)> doomed = new List<(Object, float)>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static bool building;
        internal static int? nextScene;
        private static HashSet<(Collider2D newer, Collider2D older)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static bool loadedOnce;

        /// <summary>Takes an object the host built out of the scene: it wakes never, gets no
        /// messages and takes no part in triggers, and serves as an original to Instantiate.</summary>
        public static GameObject Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>Sets a field the inspector would, private ones too.</summary>
        public static T Set<T>(this T target, string field, object value) where T : Object
        {
            Fields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
            return target;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (Behaviour b in Live())
            {
                if (b.enabled && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            if (Time.timeScale > 0)
            {
                Call("FixedUpdate");
                Triggers();
            }
            Call("Update");
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done || !c.owner) routines.Remove(c);
                else if ((c.wait -= Time.deltaTime) <= 0.0001f) Step(c);
            }
            Call("LateUpdate");
            var due = doomed.Where(d => d.time <= Time.time).ToArray();
            doomed.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) Kill(d.target);
            if (nextScene is int index)
            {
                nextScene = null;
                Load(index);
            }
        }

        /// <summary>Destroys every object but the DontDestroyOnLoad ones, then builds and wakes
        /// the scene of that build index.</summary>
        public static void Load(int index)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.keep) Kill(g);
            SceneManagement.SceneManager.active = index;
            building = true;
            SceneManagement.SceneManager.builds[index]();
            building = false;
            foreach (GameObject g in objects.ToArray())
                if (!g.awake) Wake(g);
            if (loadedOnce) return;
            loadedOnce = true;
            foreach (MethodInfo m in typeof(Engine).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))) m.Invoke(null, null);
        }

        private static void Wake(GameObject g)
        {
            g.awake = true;
            foreach (Component c in g.components.ToArray()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            c.Send("Awake");
            if (c is Behaviour { enabled: true }) c.Send("OnEnable");
        }

        internal static void Step(Coroutine c)
        {
            if (c.routine.MoveNext()) c.wait = (c.routine.Current as WaitForSeconds)?.seconds ?? 0f;
            else c.done = true;
        }

        /// <summary>Copies every component's fields; a field that points at a part of the
        /// original points at the clone's own part, and no list is shared.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position)
        {
            GameObject clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
            clone.components.Clear();
            foreach (Component c in original.components) clone.components.Add(c.Copy());
            foreach (Component c in clone.components)
            {
                foreach (FieldInfo f in Fields(c.GetType()))
                {
                    object value = f.GetValue(c);
                    if (value is Component part && ReferenceEquals(part.gameObject, original))
                        f.SetValue(c, clone.components[original.components.IndexOf(part)]);
                    else if (ReferenceEquals(value, original))
                        f.SetValue(c, clone);
                    else if (value is IList list && !(value is Array))
                        f.SetValue(c, Activator.CreateInstance(value.GetType(), list));
                }
            }
            clone.transform.position = position;
            if (clone.awake) Wake(clone);
            return clone;
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static Behaviour[] Live()
            => objects.SelectMany(g => g.components).OfType<Behaviour>().Where(b => !b.destroyed).ToArray();

        // A disabled behaviour gets no Update, FixedUpdate or LateUpdate.
        private static void Call(string message)
        {
            foreach (Behaviour b in Live())
                if (b.enabled && b.started) b.Send(message);
        }

        private static void Kill(Object target)
        {
            if (target is null || target.destroyed) return;
            if (target is GameObject g)
            {
                foreach (Component c in g.components.ToArray()) Kill(c);
                objects.Remove(g);
            }
            else if (((Component)target).gameObject.awake)
            {
                if (target is Behaviour { enabled: true } b) b.Send("OnDisable");
                ((Component)target).Send("OnDestroy");
            }
            target.destroyed = true;
        }

        // Enabled colliders on live objects overlap while their circles meet. A new overlap
        // tells the newer object first; one that ends tells both that are still alive.
        private static void Triggers()
        {
            Collider2D[] live = objects.SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled && !c.destroyed).ToArray();
            var now = new HashSet<(Collider2D newer, Collider2D older)>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    Vector2 apart = (Vector2)live[i].transform.position - (Vector2)live[j].transform.position;
                    if (apart.magnitude < live[i].radius + live[j].radius) now.Add((live[i], live[j]));
                }
            }
            foreach (var (newer, older) in now)
            {
                if (touching.Contains((newer, older))) continue;
                newer.gameObject.Send("OnTriggerEnter2D", older);
                older.gameObject.Send("OnTriggerEnter2D", newer);
            }
            foreach (var (newer, older) in touching)
            {
                if (now.Contains((newer, older))) continue;
                newer.gameObject.Send("OnTriggerExit2D", older);
                older.gameObject.Send("OnTriggerExit2D", newer);
            }
            touching = now;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>What builds each build index; the host registers them.</summary>
        public static Action[] builds;
        internal static int active;

        // Loads at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.nextScene = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
    }
}
