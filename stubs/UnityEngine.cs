// Plain stand-in for the Unity engine's object model and player loop (Object, GameObject,
// Component, MonoBehaviour, Transform, Time, Application, Input, Debug). Unity itself is not
// rebuilt: this holds only what the game's scripts call, plus the Engine class through which the
// start builds a scene and drives frames, input and application events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public partial class Object {
        internal bool destroyed;
        private string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Instantiate(original, parent);
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
        /// <summary>
        /// A child object here marks its whole root as kept, whereas Unity honours
        /// DontDestroyOnLoad only for root objects and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            var go = target is Component c ? c.gameObject : (GameObject)target;
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        private bool active = true;
        public Transform transform { get; internal set; }

        public GameObject(string name = "New Game Object") {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activation runs Awake on scripts not yet awoken, but this stub sends no OnEnable or
        /// OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) Engine.AwakeTree(this);
        }

        internal void SetActiveQuietly(bool value) { active = value; }

        internal void Attach(Component component) {
            component.gameObject = this;
            if (component is Transform t && transform != t) {
                // A RectTransform takes the plain Transform's place, keeping the hierarchy.
                t.CopyPlace(transform);
                components[components.IndexOf(transform)] = t;
                transform = t;
            } else {
                components.Add(component);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type) && type.IsInstanceOfType(transform)) return transform;
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy) Engine.AwakeTree(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children) {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Calls the named method on every script of this object, whatever its access level.</summary>
        public void SendMessage(string methodName) {
            // A method that no component has is skipped silently, whereas Unity's default
            // SendMessage logs an error when nothing receives it.
            foreach (var component in components.ToArray()) Engine.Call(component, methodName);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time, -1));
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation(this, methodName, Time.time + time, repeatRate));
    }

    public class Transform : Component {
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 position {
            get => parentTransform is null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        /// <summary>Local to world space: scale, then offset, up the parents (the map has no rotations).</summary>
        public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(LossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point) {
            Vector3 s = LossyScale, d = point - position;
            return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
        }
        /// <summary>
        /// Returns the direction unchanged; Unity rotates it by the transform's rotation, which
        /// this stub does not have.
        /// </summary>
        public Vector3 TransformDirection(Vector3 direction) => direction;
        private Vector3 LossyScale => parentTransform is null ? m_LocalScale : Vector3.Scale(parentTransform.LossyScale, m_LocalScale);

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays) {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
            if (!wasActive && gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
        }

        public void DetachChildren() {
            foreach (var child in children.ToArray()) child.SetParent(null);
        }

        internal virtual void CopyPlace(Transform old) {
            m_LocalPosition = old.m_LocalPosition;
            m_LocalScale = old.m_LocalScale;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var child in children) child.parentTransform = this;
        }

        /// <summary>The path of names from the root, joined by '/'.</summary>
        public string Path => parentTransform is null ? name : parentTransform.Path + "/" + name;
    }

    public class RectTransform : Transform {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] private Vector2 m_OffsetMin;
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 offsetMin { get => m_OffsetMin; set => m_OffsetMin = value; }
        /// <summary>
        /// The rectangle is always centred on the pivot and sized by sizeDelta alone, whereas Unity
        /// derives it from anchors, pivot and parent size.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer }

    public static class Application {
        public static int targetFrameRate = -1;
        public static bool isPlaying => true;
        /// <summary>
        /// The version is fixed here; Unity reports the one set in the player settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Taken from the running assembly's module id, so it changes whenever that assembly is
        /// rebuilt rather than per player build as in Unity.
        /// </summary>
        public static string buildGUID => typeof(Application).Assembly.ManifestModule.ModuleVersionId.ToString("N");
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool genuine => true;
        public static event Action<string, string, LogType> logMessageReceived;
        /// <summary>
        /// The stack trace argument is always empty here, where Unity passes the message's stack
        /// trace to these handlers.
        /// </summary>
        internal static void Log(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
        /// <summary>
        /// Only sets a flag for the caller to read; Unity's Quit ends the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>No browser or mail client here: the link is written to the log.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(message?.ToString(), LogType.Log);
        public static void LogException(Exception exception) => Write(exception.ToString(), LogType.Exception);
        private static void Write(string message, LogType type) {
            Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Application.Log(message, type);
        }
    }

    public class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen {
        /// <summary>
        /// Plain writable fields with a fixed portrait size; in Unity these are read-only and
        /// report the real display.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static int sleepTimeout;
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    /// <summary>Input for the current frame, set by the start before the frame runs.</summary>
    public static class Input {
        public static KeyCode keyDown;
        public static Touch[] touches = new Touch[0];
        public static float scrollWheel;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keyDown == key;
        /// <summary>
        /// Only the scroll wheel axis is known; any other name gives 0 here, whereas Unity throws
        /// for an axis not set up in the input manager.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0;
    }

    /// <summary>
    /// The part of the player loop that Unity runs: Awake when an object first becomes active,
    /// Start before the first Update, Update every frame, invokes, animation events and delayed
    /// destruction at the end of the frame, scene loading and application events.
    /// </summary>
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static bool building;
        private static int pendingScene = -1;
        internal static int activeScene;
        public static bool QuitRequested { get; internal set; }

        internal sealed class Invocation {
            public MonoBehaviour target; public string method; public float time, repeat;
            public Invocation(MonoBehaviour target, string method, float time, float repeat) {
                this.target = target; this.method = method; this.time = time; this.repeat = repeat;
            }
        }

        /// <summary>Registers the code that builds a scene, so SceneManager.LoadScene can build it again.</summary>
        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        /// <summary>Destroys everything, persistent objects too, and builds the scene: all Awakes run after the build.</summary>
        public static void Start(int buildIndex) {
            foreach (var go in objects.ToArray()) MarkDestroyed(go);
            invokes.Clear();
            destroyQueue.Clear();
            Time.time = 0;
            QuitRequested = false;
            Load(buildIndex);
        }

        private static void Load(int buildIndex) {
            activeScene = buildIndex;
            building = true;
            try { scenes[buildIndex](); } finally { building = false; }
            foreach (var root in Roots()) if (root.activeInHierarchy) AwakeTree(root);
        }

        internal static void LoadScene(int buildIndex) { pendingScene = buildIndex; }

        private static List<GameObject> Roots() => objects.Where(o => o.transform.parent is null).ToList();

        /// <summary>The components of type T on active objects, in hierarchy order.</summary>
        private static List<T> Active<T>() => Roots().SelectMany(Active<T>).ToList();

        private static IEnumerable<T> Active<T>(GameObject go) {
            if (!go.activeInHierarchy) yield break;
            foreach (var component in go.components.OfType<T>().ToArray()) yield return component;
            foreach (var child in go.transform.children.ToArray())
                foreach (var component in Active<T>(child.gameObject)) yield return component;
        }

        internal static void AwakeTree(GameObject go) {
            if (building || go.destroyed || !go.activeInHierarchy) return;
            foreach (var script in go.components.OfType<MonoBehaviour>().ToArray()) {
                if (!script.awoken && go.activeInHierarchy) {
                    script.awoken = true;
                    Call(script, "Awake");
                }
            }
            foreach (var child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var scripts = Active<MonoBehaviour>();
            foreach (var script in scripts) {
                if (!script.started && !script.destroyed && script.gameObject.activeInHierarchy) {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            foreach (var script in scripts) {
                if (script.started && !script.destroyed && script.gameObject.activeInHierarchy) Call(script, "Update");
            }
            foreach (var invocation in invokes.Where(i => i.time <= Time.time).ToList()) {
                if (invocation.repeat >= 0 && !invocation.target.destroyed) invocation.time += Math.Max(invocation.repeat, deltaTime);
                else invokes.Remove(invocation);
                if (!invocation.target.destroyed) Call(invocation.target, invocation.method);
            }
            foreach (var animator in Active<Animator>()) animator.Tick(deltaTime);
            foreach (var entry in destroyQueue.Where(e => e.time <= Time.time).ToList()) {
                destroyQueue.Remove(entry);
                Remove(entry.target);
            }
            if (pendingScene >= 0) {
                int scene = pendingScene;
                pendingScene = -1;
                foreach (var go in Roots().Where(r => !r.keepOnLoad)) MarkDestroyed(go);
                Load(scene);
            }
        }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every active script.</summary>
        public static void Broadcast(string message, params object[] args) {
            foreach (var script in Active<MonoBehaviour>()) Call(script, message, args);
        }

        internal static void Destroy(Object obj, float delay) {
            if (obj is null) return;
            destroyQueue.Add((obj, Time.time + delay));
        }

        private static void Remove(Object obj) {
            if (obj.destroyed) return;
            if (obj is GameObject go) {
                go.transform.SetParent(null);
                MarkDestroyed(go);
            } else if (obj is Component component && !(component is Transform)) {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            } else {
                obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go) {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var component in go.components) component.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Every live object whose transform path ends with the given path.</summary>
        public static IEnumerable<GameObject> Find(string path) =>
            objects.Where(o => ("/" + o.transform.Path).EndsWith("/" + path));

        /// <summary>All objects in hierarchy order, for the start's screen listing.</summary>
        public static IEnumerable<GameObject> Hierarchy() => Roots().SelectMany(Descendants);
        private static IEnumerable<GameObject> Descendants(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Descendants(c.gameObject)));

        /// <summary>Runs a listener; an exception is logged and the caller goes on, as in Unity.</summary>
        internal static void Guard(Action action) {
            try {
                action();
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Calls a method by name on any access level; an exception is logged and the frame goes on.</summary>
        internal static void Call(object target, string name, params object[] args) {
            var type = target.GetType();
            if (!methods.TryGetValue((type, name, args.Length), out var method)) {
                for (var t = type; t != null && method == null; t = t.BaseType) {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[(type, name, args.Length)] = method;
            }
            if (method == null) return;
            try {
                method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
