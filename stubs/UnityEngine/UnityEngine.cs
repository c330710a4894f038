// Stand-in for the Unity engine core (namespace UnityEngine). It is not the engine: it holds the
// members the game's scripts and the example host call, with a plain frame loop, transforms, box
// physics, audio that keeps time, prefs saved to a text file, and the host's registered resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host side: scene builders in build order, the frame loop and a clean reset for tests.
    public static class Engine
    {
        public static readonly List<Action> Scenes = new List<Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int sceneToLoad = -1, activeScene, frame;
        internal static float time;

        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy).ToList();

        public static void Reset()
        {
            foreach (var o in objects.ToList())
            {
                o.Remove();
            }
            Scenes.Clear();
            assets.Clear();
            routines.Clear();
            timers.Clear();
            destroyed.Clear();
            touching.Clear();
            sceneToLoad = -1;
            activeScene = 0;
            time = 0;
            Time.timeScale = 1;
            Input.Clear();
            PlayerPrefs.DeleteAll();
            RenderSettings.skybox = null;
            Advertisements.Advertisement.Reset();
        }

        // Takes an object out of the scene as an asset; with a path, Resources.Load finds it.
        public static T Asset<T>(T asset, string path = null) where T : Object
        {
            if (asset is GameObject g)
            {
                g.Remove(false);
            }
            if (path != null)
            {
                assets[path] = asset;
            }
            return asset;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Each frame runs exactly one FixedUpdate at the frame's deltaTime of 1/60 s, whereas
        /// Unity steps FixedUpdate at a fixed 0.02 s, zero or more times per frame.
        /// </summary>
        public static void Frame()
        {
            frame++;
            var list = components.OfType<MonoBehaviour>().ToList();
            foreach (var b in list)
            {
                if (!b.isActiveAndEnabled)
                {
                    b.notified = false;
                    continue;
                }
                if (!b.notified)
                {
                    b.notified = true;
                    // OnEnable and Start are sent at the start of the next frame rather than when
                    // the object is made, and Awake is never sent, unlike Unity, which calls Awake
                    // and OnEnable on creation.
                    Send(b, "OnEnable");
                }
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Each(list, "FixedUpdate");
            Physics.Step();
            Each(list, "Update");
            foreach (var r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                }
                else if (r.frame < frame && (r.wait -= Time.deltaTime) <= 0)
                {
                    r.Step();
                }
            }
            foreach (var t in timers.ToList())
            {
                if (!t.owner)
                {
                    timers.Remove(t);
                }
                else if ((t.left -= Time.deltaTime) <= 0)
                {
                    if (t.rate < 0)
                    {
                        timers.Remove(t);
                    }
                    t.left = Math.Max(t.left + t.rate, 0);
                    Send(t.owner, t.name);
                }
            }
            Each(list, "LateUpdate");
            time += Time.deltaTime;
            foreach (var a in components.OfType<AudioSource>().Where(a => a.isPlaying))
            {
                // A playing source's time keeps rising past the clip's end, and a non-looping
                // source never stops by itself, unlike Unity.
                a.time += Time.unscaledDeltaTime;
            }
            foreach (var g in destroyed.ToList())
            {
                g.Remove();
            }
            destroyed.Clear();
            Input.Clear();
            if (sceneToLoad >= 0)
            {
                foreach (var o in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                {
                    o.Remove();
                }
                activeScene = sceneToLoad;
                sceneToLoad = -1;
                Scenes[activeScene]();
            }
        }

        static void Each(List<MonoBehaviour> list, string message)
        {
            foreach (var b in list.Where(b => b.started))
            {
                if (b.isActiveAndEnabled)
                {
                    Send(b, message);
                }
            }
        }

        internal static object Send(MonoBehaviour b, string message, params object[] args)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, message), out var m))
            {
                m = methods[(type, message)] = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return m == null ? null : m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
        }

        internal static void Touching(IEnumerable<(Collider, Collider)> now)
        {
            var next = now.ToHashSet();
            foreach (var (a, b) in next.Except(touching))
            {
                Message(a.gameObject, "OnTriggerEnter", b);
                Message(b.gameObject, "OnTriggerEnter", a);
            }
            foreach (var (a, b) in touching.Except(next).Where(p => p.Item1 && p.Item2))
            {
                Message(a.gameObject, "OnTriggerExit", b);
                Message(b.gameObject, "OnTriggerExit", a);
            }
            touching = next;
        }

        static void Message(GameObject g, string message, Collider other)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                Send(b, message, other);
            }
        }
    }

    class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator steps;
        internal float wait;
        internal int frame;

        internal void Step()
        {
            frame = Engine.frame;
            if (!steps.MoveNext())
            {
                Engine.routines.Remove(this);
                return;
            }
            wait = steps.Current is WaitForSeconds w ? w.seconds : 0;
        }
    }

    class Timer
    {
        internal MonoBehaviour owner;
        internal string name;
        internal float left, rate;
    }

    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        internal virtual bool Gone => destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.Gone;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        internal Object Clone() => (Object)MemberwiseClone();

        public static void Destroy(Object o)
        {
            // Only GameObjects can be destroyed here: passing a component fails the cast, while
            // Unity's Destroy removes just that component.
            Engine.destroyed.Add((GameObject)o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            ((GameObject)o).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Fields are copied memberwise and only references into the copied hierarchy are
            // remapped, so a list or array field stays shared with the original, whereas Unity
            // copies serialized fields.
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Copy((GameObject)(object)original, map);
            foreach (var c in map.Values.OfType<Component>())
            {
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(c);
                        if (v != null && map.TryGetValue(v, out var m))
                        {
                            f.SetValue(c, m);
                        }
                    }
                }
                if (c is Transform tr)
                {
                    tr.children = tr.children.Select(x => (Transform)map[x]).ToList();
                }
            }
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(object)copy;
        }

        static GameObject Copy(GameObject o, Dictionary<object, object> map)
        {
            var g = (GameObject)o.Clone();
            map[o] = g;
            g.components = new List<Component>();
            g.kept = false;
            Engine.objects.Add(g);
            foreach (var c in o.components)
            {
                var k = (Component)c.Clone();
                // The copy's behaviours get OnEnable and Start on the next frame, where Unity
                // sends Awake and OnEnable during Instantiate.
                k.Restart();
                map[c] = k;
                g.Attach(k);
            }
            g.transform = (Transform)map[o.transform];
            foreach (var child in o.transform.children)
            {
                Copy(child.gameObject, map);
            }
            return g;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept;
        public string tag = "Untagged";

        public Transform transform { get; internal set; }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var t in types.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(t);
            }
        }

        public bool activeSelf => active;

        internal bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (destroyed)
            {
                throw new InvalidOperationException("The object " + name + " has been destroyed but is still used.");
            }
            active = value;
        }

        public bool CompareTag(string value) => tag == value;

        /// <summary>
        /// Matches only an exact name, whereas Unity's GameObject.Find also accepts a hierarchy
        /// path separated by slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        // Takes the object and its children out of the scene: destroyed, or kept as an asset.
        internal void Remove(bool destroy = true)
        {
            transform.parent?.children.Remove(transform);
            Drop(destroy);
        }

        void Drop(bool destroy)
        {
            destroyed = destroy;
            // OnDestroy reaches only behaviours whose Start has run, so an object destroyed in the
            // frame it was made gets none, unlike Unity, which calls it on any object that was
            // active.
            foreach (var b in components.OfType<MonoBehaviour>().Where(b => destroy && b.started))
            {
                Engine.Send(b, "OnDestroy");
            }
            Engine.objects.Remove(this);
            foreach (var c in components)
            {
                Engine.components.Remove(c);
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Drop(destroy);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Gone => gameObject == null || gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual void Restart()
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        internal bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started, notified;

        internal override void Restart()
        {
            started = notified = false;
        }

        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, steps = routine };
            Engine.routines.Add(r);
            // The first step runs at once, as in Unity. Any yielded value other than
            // WaitForSeconds waits one frame, so a nested IEnumerator is not run as a coroutine
            // the way Unity would run it.
            r.Step();
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)Engine.Send(this, methodName));
        }

        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add(new Timer { owner = this, name = methodName, left = time, rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new Timer { owner = this, name = methodName, left = time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.timers.RemoveAll(t => t.owner == this && t.name == methodName);
        }

        public bool IsInvoking(string methodName) => Engine.timers.Any(t => t.owner == this && t.name == methodName);
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Child positions add the parent's position only, ignoring the parent's rotation and
            // scale, unlike Unity. The rotation field is also the world rotation and is not
            // combined with the parent's.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(eulers) : Quaternion.Euler(eulers) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal bool Overlaps(Collider other)
        {
            Vector3 a = transform.position, b = other.transform.position, sa = transform.localScale, sb = other.transform.localScale;
            // Every collider is an axis-aligned box the size of its localScale, regardless of
            // rotation or shape. A touching face does not count: 1.8 < 1.8 is false.
            return Math.Abs(a.x - b.x) * 2 < Math.Abs(sa.x) + Math.Abs(sb.x)
                && Math.Abs(a.y - b.y) * 2 < Math.Abs(sa.y) + Math.Abs(sb.y)
                && Math.Abs(a.z - b.z) * 2 < Math.Abs(sa.z) + Math.Abs(sb.z);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        internal float mass = 1;

        public void AddForce(Vector3 force)
        {
            // Mass is fixed at 1 here. A force of 300, the player's jump force, adds 300 * 0.02 =
            // 6 units/s upward.
            velocity += force / mass * 0.02f;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, panStereo, time;
        public bool mute, loop;
        public int priority = 128;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            Console.WriteLine("sound: " + clip?.name);
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        float start = Engine.time;
        bool stopped;

        internal override void Restart()
        {
            start = Engine.time;
            stopped = false;
        }

        public bool IsAlive(bool withChildren = true) => !stopped && (loop || Engine.time - start < duration);

        public void Stop(bool withChildren = true)
        {
            stopped = true;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsEditor,
        IPhonePlayer,
        LinuxPlayer
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // Fed by the host for one frame.
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        /// <summary>
        /// Returns the raw value set for this one frame, with no smoothing, unlike Unity's keyboard
        /// axes.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;

        /// <summary>
        /// True for any name the host put in the axes table this frame, not a configured button as
        /// in Unity.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => axes.ContainsKey(buttonName);

        internal static void Clear()
        {
            touches.Clear();
            axes.Clear();
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// A fixed 1/60 s per frame, however long the frame really took, unlike Unity's measured
        /// time.
        /// </summary>
        public static float unscaledDeltaTime => 1 / 60f;

        public static float deltaTime => unscaledDeltaTime * timeScale;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Colliders => Engine.components.OfType<Collider>().Where(c => c.gameObject.activeInHierarchy).ToList();

        internal static void Step()
        {
            var pairs = new List<(Collider, Collider)>();
            foreach (var rb in Engine.components.OfType<Rigidbody>().Where(r => r.gameObject.activeInHierarchy).ToList())
            {
                if (rb.useGravity)
                {
                    rb.velocity += gravity * Time.deltaTime;
                }
                var tr = rb.transform;
                tr.position += rb.velocity * Time.deltaTime;
                var own = rb.GetComponent<Collider>();
                if (own == null)
                {
                    continue;
                }
                foreach (var other in Colliders.Where(c => c != own && c.Overlaps(own)))
                {
                    if (other.isTrigger || own.isTrigger)
                    {
                        pairs.Add((own, other));
                    }
                    else if (rb.velocity.y <= 0)
                    {
                        var p = tr.position;
                        // Solid contact only lifts a falling body onto the other box's top and
                        // never pushes sideways, unlike Unity. For the player on the ground,
                        // gravity adds -9.81/60 ≈ -0.16 to velocity, the player sinks about 0.003
                        // into the ground, and it is snapped back to -0.5 + (1 + 0.8) / 2 = 0.4
                        // with velocity zeroed.
                        tr.position = new Vector3(p.x, other.transform.position.y + (other.transform.localScale.y + tr.localScale.y) / 2, p.z);
                        rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                    }
                }
            }
            Engine.Touching(pairs);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            // Triggers are skipped here, while Unity's Raycast hits triggers by default. Like
            // Unity, a box that contains the origin is not hit.
            foreach (var c in Colliders.Where(c => !c.isTrigger))
            {
                Vector3 p = c.transform.position, s = c.transform.localScale;
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float o = origin[i] - p[i], d = direction[i], h = Math.Abs(s[i]) / 2;
                    inside &= Math.Abs(o) < h;
                    if (d == 0)
                    {
                        far = Math.Abs(o) <= h ? far : -1;
                        continue;
                    }
                    float t1 = (-h - o) / d, t2 = (h - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class PlayerPrefs
    {
        const string path = "playerprefs.txt";
        static readonly Dictionary<string, object> values = Load();

        static Dictionary<string, object> Load()
        {
            var d = new Dictionary<string, object>();
            foreach (var line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                var f = line.Split('\t');
                d[f[0]] = f[1] == "int" ? (object)int.Parse(f[2]) : float.Parse(f[2], CultureInfo.InvariantCulture);
            }
            return d;
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetFloat(string key, float value) => values[key] = value;

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.assets.TryGetValue(path, out var a) ? a : null;
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class Application
    {
        /// <summary>
        /// Always reports LinuxPlayer, whatever the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        /// <summary>
        /// Does nothing here.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so max is never returned, whereas Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public void Normalize()
        {
            float m = magnitude;
            if (m > 0)
            {
                x /= m;
                y /= m;
            }
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal float this[int i] => i == 0 ? x : i == 1 ? y : z;

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;

        public void Scale(Vector3 scale)
        {
            x *= scale.x;
            y *= scale.y;
            z *= scale.z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var n = axis.normalized;
            float h = angle * MathF.PI / 360, s = MathF.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(h));
        }

        // Unity's order: z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            get
            {
                float m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y), m12 = 2 * (y * z - w * x);
                float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
                var e = new Vector3(MathF.Asin(Math.Clamp(-m12, -1, 1)), MathF.Atan2(m02, m22), MathF.Atan2(m10, m11)) * (180 / MathF.PI);
                return new Vector3((e.x + 360) % 360, (e.y + 360) % 360, (e.z + 360) % 360);
            }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }
}
