// A plain stand-in for the Unity engine, not Unity itself: game objects, components, messages, coroutines,
// frames of a fixed 0.02 s and scene loading, with only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>
        /// Only game objects can be destroyed in this stub. Any other Object, a component included,
        /// fails the cast and throws, while Unity also destroys components and assets.
        /// </summary>
        public static void Destroy(Object obj) => Engine.toDestroy.Add((GameObject)obj);
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new();
        internal bool persistent;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                // Awake is sent at once here even when the object is inactive, while Unity holds
                // Awake back until the object is first activated.
                behaviour.Send("Awake");
                if (activeInHierarchy) behaviour.Send("OnEnable");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// This stub searches inactive children too, while Unity's overload without includeInactive
        /// skips inactive game objects.
        /// </summary>
        public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        /// <summary>
        /// Only the flag changes in this stub. Unlike Unity, no OnEnable or OnDisable reaches the
        /// object's behaviours, and its coroutines end only when a later frame finds it inactive.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    // No rotation or scale: a child's position is its parent's position plus its localPosition.
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 right => new Vector3(1, 0, 0);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour behaviour && gameObject.activeInHierarchy) behaviour.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        internal bool started;

        // Messages are found by name, private ones too, as Unity does.
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            if (coroutine.Step()) Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() => Engine.coroutines.ForEach(c => c.stopped |= c.owner == this);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal bool stopped;
        readonly Stack<IEnumerator> routines = new();
        object waitingFor;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        // A coroutine stops with its object's destruction or deactivation, or StopAllCoroutines, not when its behaviour is disabled.
        internal bool Alive => !stopped && owner.gameObject.activeInHierarchy;

        internal bool Ready => waitingFor switch
        {
            WaitForSeconds => Engine.time >= resumeAt - 1e-6,
            WaitUntil until => until.predicate(),
            _ => true,
        };

        // Runs to the next yield and says whether the coroutine goes on; a yielded IEnumerator runs nested to its end.
        internal bool Step()
        {
            while (routines.Count > 0)
            {
                var routine = routines.Peek();
                if (!routine.MoveNext()) { routines.Pop(); continue; }
                if (routine.Current is IEnumerator nested) { routines.Push(nested); continue; }
                waitingFor = routine.Current;
                if (waitingFor is WaitForSeconds wait) resumeAt = Engine.time + wait.seconds;
                return true;
            }
            return false;
        }
    }

    // The host's side of the stand-in: the world, the frame loop and scene loading.
    public static class Engine
    {
        public const float deltaTime = 0.02f;
        public static double time { get; private set; }
        public static readonly List<GameObject> objects = new();
        // Builds the named scene's objects, as the editor's scene file would; set by the host.
        public static Action<string> build;
        internal static readonly List<MonoBehaviour> behaviours = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly List<GameObject> toDestroy = new();
        internal static string sceneToLoad;
        internal static string activeScene = "";

        // An empty world, as when the game starts.
        public static void Reset()
        {
            foreach (var g in objects.ToList()) DestroyNow(g);
            coroutines.Clear();
            toDestroy.Clear();
            sceneToLoad = null;
            activeScene = "";
            time = 0;
            Input.Reset();
            Random.Reset();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / deltaTime); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            time += deltaTime;
            foreach (var b in Live()) if (!b.started) { b.started = true; b.Send("Start"); }
            foreach (var b in Live()) if (b.started) b.Send("FixedUpdate");
            Physics2D.Step(deltaTime);
            foreach (var b in Live()) if (b.started) b.Send("Update");
            foreach (var c in coroutines.ToList())
                if (!c.Alive || c.Ready && !c.Step()) coroutines.Remove(c);
            if (sceneToLoad != null) Load();
            foreach (var g in toDestroy.ToList()) DestroyNow(g);
            toDestroy.Clear();
            Input.EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live() => behaviours.ToList().Where(b => b.enabled && b.gameObject.activeInHierarchy);

        static void Load()
        {
            var scene = sceneToLoad;
            sceneToLoad = null;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(g);
            activeScene = scene;
            build(scene);
            SceneManager.Loaded(scene);
        }

        static void DestroyNow(GameObject root)
        {
            var tree = root.Tree().Where(g => !g.destroyed).ToList();
            // Only OnDisable is sent before the objects are marked destroyed. Unlike Unity, no
            // OnDestroy message follows.
            foreach (var b in tree.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                b.Send("OnDisable");
            foreach (var g in tree)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            behaviours.RemoveAll(b => b.destroyed);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    // A load takes effect at the end of the frame: all but DontDestroyOnLoad objects go, the host builds the scene, sceneLoaded is raised.
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        internal static void Loaded(string sceneName) => sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
    }
}
