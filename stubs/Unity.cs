// Stand-in for the Unity engine (UnityEngine): only the members the game's scripts call, and the
// host's side (Engine) that loads a scene from a builder method, runs frames and passes input.
// It renders nothing and plays no sound; its 2D physics is plain circle overlap.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string ownName;
        internal bool destroyed;

        public virtual string name { get => ownName; set => ownName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Clone(null);
            copy.name = original.name + "(Clone)";
            if (copy.activeInHierarchy) copy.Propagate(true);
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
        /// <summary>
        /// Only a GameObject is accepted here: a component passed in throws an InvalidCastException
        /// in this stub, whereas Unity applies DontDestroyOnLoad to that component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public bool active => activeInHierarchy;
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (!Engine.loading && activeInHierarchy && component is MonoBehaviour behaviour) behaviour.Wake();
            return component;
        }

        /// <summary>
        /// The transform is not in the components list, so GetComponent&lt;Transform&gt;() or
        /// GetComponent&lt;RectTransform&gt;() gives null in this stub, while Unity returns the
        /// object's transform.
        /// </summary>
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy && !Engine.loading) Propagate(!was);
        }

        // OnEnable (Awake first, once) or OnDisable, down the part of the hierarchy that changed.
        internal void Propagate(bool on)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (on) behaviour.Wake(); else behaviour.Send("OnDisable");
                if (activeInHierarchy != on) return;
            }
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf) child.gameObject.Propagate(on);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.angle = transform.angle;
            foreach (Component component in components) copy.components.Add(component.Copy(copy));
            foreach (Transform child in transform) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal virtual Component Copy(GameObject owner)
        {
            // MemberwiseClone copies reference fields as they are, so a cloned component still
            // points at objects in the original hierarchy; Unity's Instantiate redirects such
            // references to the matching objects of the copy.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        internal void Send(string message, object argument = null)
        {
            MethodInfo method = Engine.Method(GetType(), message);
            if (method != null)
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        internal override Component Copy(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy(owner);
            copy.awoken = copy.started = false;
            return copy;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.calls.Add(new Engine.Call { target = this, method = methodName, due = Time.time + time, rate = repeatRate });

        public void CancelInvoke(string methodName) => Engine.calls.RemoveAll(c => c.target == this && c.method == methodName);

        // Runs to the first yield now; `yield return null` resumes next frame, WaitForSeconds after that much game time.
        public void StartCoroutine(IEnumerator routine) => new Engine.Call { target = this, routine = routine }.Step();

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        internal float angle;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Vector3 lossyScale => parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        float worldAngle => (parent is null ? 0 : parent.worldAngle) + angle;

        public Vector3 position => parent is null ? localPosition
            : parent.position + Vector3.Turn(Vector3.Scale(parent.lossyScale, localPosition), parent.worldAngle);

        public Quaternion rotation
        {
            get => new Quaternion { z = worldAngle };
            set => angle = value.z - (parent is null ? 0 : parent.worldAngle);
        }

        /// <summary>
        /// Only the z angle changes here; Unity also turns the object about x and y.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => angle += zAngle;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            float world = worldAngle;
            if (parentTransform is object) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent is object) newParent.children.Add(this);
            if (!worldPositionStays) return;
            Vector3 scale = newParent is null ? Vector3.one : newParent.lossyScale;
            float turn = newParent is null ? 0 : newParent.worldAngle;
            angle = world - turn;
            localScale = new Vector3(worldScale.x / scale.x, worldScale.y / scale.y, worldScale.z / scale.z);
            Vector3 offset = Vector3.Turn(newParent is null ? worldPosition : worldPosition - newParent.position, -turn);
            localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
        }

        // By index, as Unity does: a child reparented inside the loop shifts the rest down.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public class RectTransform : Transform { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        internal static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            return new Vector3((float)(v.x * Math.Cos(r) - v.y * Math.Sin(r)), (float)(v.x * Math.Sin(r) + v.y * Math.Cos(r)), v.z);
        }
    }

    // Only the turn about z, the one axis the game turns.
    public struct Quaternion
    {
        public float z;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
        public Vector3 eulerAngles => new Vector3(0, 0, ((z % 360) + 360) % 360);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Texture mainTexture;
        internal Material Copy() => (Material)MemberwiseClone();
    }

    public class Renderer : Component
    {
        public Material material;

        internal override Component Copy(GameObject owner)
        {
            Renderer copy = (Renderer)base.Copy(owner);
            copy.material = material.Copy();
            return copy;
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool mute;
        public int timeSamples;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true for good in this stub, while in Unity it turns false when the clip
        /// ends or the source is stopped.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Collider2D : Component { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Text assets are the files src/Resources/<path>.txt, copied beside the program.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only TextAsset can load: for any other T the as-cast gives null, whereas Unity loads
            // other asset types from Resources too.
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static float Sin(float f) => (float)Math.Sin(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        /// <summary>
        /// Time.time and deltaTime ignore timeScale here, so a timeScale of 0 does not pause the
        /// game clock, Invoke or WaitForSeconds, unlike Unity, where both are scaled.
        /// </summary>
        public static float time => Engine.frames * deltaTime;
        public static float deltaTime => 0.02f;
        public static float timeScale = 1;
    }

    public static class Input
    {
        public static bool GetKeyDown(string name) => Engine.pressed.Contains(name);
        public static bool GetMouseButtonDown(int button) => Engine.pressed.Contains("mouse" + button);
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        // The host may set it to run as on another platform.
        public static RuntimePlatform platform = Engine.Machine;

        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The index is ignored: the builder last passed to Engine.Load is run again at the end of
        /// the frame, while Unity loads the scene at that build index.
        /// </summary>
        public static void LoadLevel(int index) => Engine.reload = true;
        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.quit = true;
        }
    }

    // The host's side: what the engine does around the scripts.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Call> calls = new List<Call>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Action scene;
        internal static bool loading, reload;
        internal static int frames;

        public static bool quit;
        public static IReadOnlyList<GameObject> Objects => objects;
        internal static RuntimePlatform Machine => OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        internal class Call
        {
            public MonoBehaviour target;
            public string method;
            public IEnumerator routine;
            public float due, rate;

            public void Run()
            {
                if (target.destroyed) calls.Remove(this);
                else if (routine != null) Step();
                else
                {
                    while (due <= Time.time && calls.Contains(this))
                    {
                        if (rate < 0) calls.Remove(this); else due += rate;
                        target.Send(method);
                    }
                }
            }

            public void Step()
            {
                calls.Remove(this);
                if (!target.gameObject.activeInHierarchy || !routine.MoveNext()) return;
                due = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime / 2);
                calls.Add(this);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method;
        }

        public static void Reset()
        {
            foreach (GameObject o in objects.ToList()) Mark(o);
            doomed.Clear(); calls.Clear(); pressed.Clear(); touching.Clear();
            loading = reload = quit = false;
            frames = 0;
            Application.platform = Machine;
            Social.localUser = new LocalUser();
            Facebook.Unity.FB.IsInitialized = false;
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
        }

        // Builds the scene, then sends Awake and OnEnable to every active object, as Unity loads a scene.
        public static void Load(Action builder)
        {
            scene = builder;
            int first = objects.Count;
            loading = true;
            builder();
            loading = false;
            foreach (GameObject created in objects.Skip(first).ToList())
                if (created.transform.parent is null && created.activeSelf) created.Propagate(true);
        }

        // Keeps a built object out of the scene, as a prefab is.
        public static GameObject Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform) Prefab(child.gameObject);
            return prefab;
        }

        // Held for the next frame only: a key name such as "escape", or "mouse0".
        public static void Press(string name) => pressed.Add(name);

        // A button press from the host comes as input, in the Update phase, as Unity's event system sends it.
        public static void Frame(Action input = null)
        {
            frames++;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours)
                if (!b.started && Live(b))
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (MonoBehaviour b in behaviours) if (b.started && Live(b)) b.Send("FixedUpdate");
            Physics();
            foreach (MonoBehaviour b in behaviours) if (b.started && Live(b)) b.Send("Update");
            input?.Invoke();
            foreach (Call call in calls.Where(c => c.due <= Time.time).ToList()) call.Run();
            while (doomed.Count > 0)
            {
                GameObject gone = doomed[0];
                doomed.RemoveAt(0);
                Kill(gone);
            }
            pressed.Clear();
            if (!reload) return;
            reload = false;
            foreach (GameObject o in objects.ToList()) if (o.transform.parent is null && !o.kept) Kill(o);
            Load(scene);
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        static void Kill(GameObject gone)
        {
            if (gone.destroyed) return;
            // OnDisable is sent but OnDestroy never is in this stub, unlike Unity, which sends
            // OnDestroy to the behaviours of a destroyed object.
            if (gone.activeInHierarchy) gone.Propagate(false);
            gone.transform.parent = null;
            Mark(gone);
        }

        static void Mark(GameObject gone)
        {
            gone.destroyed = true;
            foreach (Component component in gone.components) component.destroyed = true;
            objects.Remove(gone);
            foreach (Transform child in gone.transform) Mark(child.gameObject);
        }

        // Each pair of colliders that starts to overlap sends OnTriggerEnter2D to both objects.
        static void Physics()
        {
            List<CircleCollider2D> live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<CircleCollider2D>()).ToList();
            touching.RemoveWhere(p => !live.Contains(p.Item1) || !live.Contains(p.Item2) || !Overlap(p.Item1, p.Item2));
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    CircleCollider2D a = live[i], b = live[j];
                    // A trigger message is sent even when neither object has a Rigidbody2D, which
                    // Unity needs on one of them; only OnTriggerEnter2D is sent here, with no stay
                    // or exit message.
                    if ((a.isTrigger || b.isTrigger) && Overlap(a, b) && touching.Add((a, b)))
                    {
                        foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) m.Send("OnTriggerEnter2D", b);
                        foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) m.Send("OnTriggerEnter2D", a);
                    }
                }
        }

        static bool Overlap(CircleCollider2D a, CircleCollider2D b) =>
            (a.transform.position - b.transform.position).magnitude < a.radius * a.transform.lossyScale.x + b.radius * b.transform.lossyScale.x;
    }
}
