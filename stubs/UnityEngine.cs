// Stand-in for the Unity engine (UnityEngine): a plain replacement that lets the game's scripts run
// outside Unity. It holds only what the scripts and the host side call; nothing is drawn or heard, and
// no network connection is ever opened. Engine, at the bottom, is the host's side: scenes and frames.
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

        /// <summary>
        /// Components are copied with MemberwiseClone, so reference fields stay shared with the
        /// original, and there is no child hierarchy; the copy's scripts wait for the next
        /// Engine.Frame for Awake, while Unity runs Awake inside Instantiate.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.tag = original.tag;
            copy.components.Clear();
            foreach (Component component in original.components)
            {
                Component clone = component.CopyTo(copy);
                copy.components.Add(clone);
                if (clone is RectTransform)
                {
                    copy.transform = (RectTransform)clone;
                }
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Call { owner = this, method = methodName, at = Engine.clock + time });
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Methods).Invoke(this, null));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Routine started = new Engine.Routine { body = routine };
            Engine.routines.Add(started);
            started.Step();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject gets a RectTransform, where Unity gives a new GameObject a plain
            // Transform.
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);

        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            // The name is copied once, so renaming the GameObject later leaves its components'
            // names behind; in Unity they are one name.
            component.name = name;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    }

    public class Transform : Component
    {
        private Vector3 facing = new Vector3(0, 0, 1);
        public Vector3 position;

        public Vector3 forward
        {
            get { return facing; }
            set { facing = value.normalized; }
        }

        // Right of forward on flat ground.
        public Vector3 right => new Vector3(facing.z, 0, -facing.x).normalized;
    }

    public class RectTransform : Transform
    {
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = new Quaternion(0, 0, 0, 1);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        // The angle between two directions, in degrees.
        public static float Angle(Vector3 from, Vector3 to)
        {
            float lengths = from.magnitude * to.magnitude;
            return lengths == 0 ? 0 : (float)(Math.Acos(Math.Clamp(Dot(from, to) / lengths, -1, 1)) * 180 / Math.PI);
        }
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
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green => new Color(0, 1, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => key == Engine.key;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldAttribute : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip.name + " at " + volume);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class BoxCollider : Behaviour
    {
        public bool isTrigger;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName)
        {
            Color color;
            colors.TryGetValue(propertyName, out color);
            return color;
        }
    }

    // Kept in memory for the life of the process.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static int GetInt(string key) => HasKey(key) ? ints[key] : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    // The device is offline unless the host says otherwise; a request ends at the next frame.
    public class WWW
    {
        private readonly int frame = Engine.frameCount;
        private readonly bool offline = !Engine.online;

        public WWW(string url)
        {
        }

        public bool isDone => Engine.frameCount > frame;
        public string error => isDone && offline ? "Unable to resolve host" : null;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void Quit()
        {
            Console.WriteLine("[quit]");
            Engine.quit = true;
        }

        public static void OpenURL(string url) => Console.WriteLine("[url] " + (Engine.url = url));

        public static void LoadLevel(int index) => Engine.pending = index;
        /// <summary>
        /// An unknown name gives index -1, which loads nothing and logs nothing; Unity logs an
        /// error.
        /// </summary>
        public static void LoadLevel(string name) => LoadLevel(Engine.sceneNames.IndexOf(name));

        public static AsyncOperation LoadLevelAsync(int index)
        {
            LoadLevel(index);
            return Engine.loading = new AsyncOperation();
        }
    }

    // The host's side of the engine: the build's scenes, the frames, a key press and the network.
    public static class Engine
    {
        internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<string> sceneNames = new List<string>();
        private static readonly List<Action> sceneBuilders = new List<Action>();
        internal static readonly List<Call> invokes = new List<Call>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static int pending = -1;
        internal static AsyncOperation loading;
        internal static double clock;
        internal static int frameCount;
        public static KeyCode key;
        public static bool online, quit;
        public static string url;

        internal class Call
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        internal class Routine
        {
            public IEnumerator body;
            private object wait;
            private int frame;
            private double until;

            /// <summary>
            /// Any other yield, an AsyncOperation included, resumes next frame, while Unity holds a
            /// routine on an AsyncOperation until it is done.
            /// </summary>
            public bool Ready => wait is WWW ? ((WWW)wait).isDone : wait is WaitForSeconds ? clock + 1e-6 >= until : frameCount > frame;

            public void Step()
            {
                bool more = false;
                try
                {
                    more = body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                if (!more)
                {
                    routines.Remove(this);
                    return;
                }
                wait = body.Current;
                frame = frameCount;
                if (wait is WaitForSeconds)
                {
                    until = clock + ((WaitForSeconds)wait).seconds;
                }
            }
        }

        public static void Reset()
        {
            objects.Clear();
            sceneNames.Clear();
            sceneBuilders.Clear();
            invokes.Clear();
            routines.Clear();
            pending = -1;
            key = KeyCode.None;
            online = quit = false;
            url = null;
            Time.timeScale = AudioListener.volume = 1;
        }

        public static void AddScene(string name, Action build)
        {
            sceneNames.Add(name);
            sceneBuilders.Add(build);
        }

        // One frame of the given seconds: a pending scene load, then Awake, Start, Update, due Invokes and
        // coroutines, LateUpdate.
        public static void Frame(float seconds)
        {
            if (pending >= 0)
            {
                objects.Clear();
                invokes.Clear();
                routines.Clear();
                Application.loadedLevel = pending;
                pending = -1;
                Console.WriteLine("[scene] " + Application.loadedLevel + " " + sceneNames[Application.loadedLevel] + " loaded");
                sceneBuilders[Application.loadedLevel]();
                if (loading != null)
                {
                    loading.progress = 1;
                    loading.isDone = true;
                    loading = null;
                }
            }
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            List<MonoBehaviour> scripts = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            scripts.ForEach(s => Send(s, "Update"));
            foreach (Call call in invokes.Where(c => c.at <= clock + 1e-6).ToList())
            {
                invokes.Remove(call);
                Send(call.owner, call.method);
            }
            routines.Where(r => r.Ready).ToList().ForEach(r => r.Step());
            scripts.ForEach(s => Send(s, "LateUpdate"));
            key = KeyCode.None;
        }

        // A message to a script, found by reflection; what it throws is logged and the frame goes on.
        private static void Send(MonoBehaviour script, string message)
        {
            MethodInfo method = script.GetType().GetMethod(message, Methods, Type.EmptyTypes);
            // A disabled script gets no Awake or Start, and since Frame marks both as sent first,
            // it never gets them once enabled; Unity calls Awake on disabled scripts and Start
            // when first enabled.
            if (method == null || !script.enabled || !script.gameObject.activeSelf)
            {
                return;
            }
            try
            {
                method.Invoke(script, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
