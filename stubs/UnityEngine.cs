// Stand-in for the Unity engine, which can't be had here: only the members that the game's scripts,
// Drag, the other stand-ins and the example call. Host does the engine's part: frames and the pointer.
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
        /// The stub removes a component at once and leaves a GameObject as it is; Unity destroys
        /// either kind, at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>
        /// The components of type T on active objects, in the order the objects were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return SceneManagement.SceneManager.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Host.schedule(time, () => call(methodName, null));
        }

        /// <summary>
        /// Runs the routine to its first yield now, and each further step when its WaitForSeconds is over.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Host.schedule(routine.Current is WaitForSeconds wait ? wait.seconds : 0, () => StartCoroutine(routine));
            }
        }

        internal void call(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A missing method is passed over without a word; Unity's SendMessage logs an error by
            // default when no script has the method.
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManagement.SceneManager.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            return SceneManagement.SceneManager.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneManagement.SceneManager.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here: no OnEnable or OnDisable runs, unlike Unity.
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            // Only Awake runs when a component is added; Unity also calls OnEnable on an enabled
            // script of an active object.
            components.Add(component);
            (component as MonoBehaviour)?.call("Awake", null);
            return component;
        }

        /// <summary>
        /// Its own and its descendants' components, depth first in child order, disabled ones included.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            if (!activeInHierarchy)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>
        /// Calls the method of that name, private ones too, on each of its MonoBehaviours that has it.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.call(methodName, value);
            }
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// The world position is kept apart from the parent's, so moving a parent leaves its
        /// children where they are, unlike Unity.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];
    }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            // The stub prints the clip's name instead of playing it.
            Console.WriteLine($"sound: {clip?.name}");
        }
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class ParticleSystem : Component
    {
        public float duration;
        public bool isPlaying;

        public void Play(bool withChildren)
        {
            // Play only sets the flag and prints; withChildren is ignored, and nothing here clears
            // isPlaying.
            isPlaying = true;
            Console.WriteLine($"particles: {gameObject.name} plays");
        }
    }

    public class Animator : Behaviour
    {
    }

    public class Camera
    {
        public static Camera main { get; } = new Camera();

        /// <summary>
        /// The screen maps to the world 1:1.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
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

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }
    }

    /// <summary>
    /// Holds its Euler angles only: the scripts set and read rotations about z alone.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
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
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Time
    {
        internal static int frameCount;

        /// <summary>
        /// Every frame is a fixed 1/60 s and time counts frames, unlike Unity's measured times.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => frameCount / 60f;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are held in memory for the run only, unlike Unity, which saves them to disk.
        /// </summary>
        private static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key) => _ints.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            _ints[key] = value;
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            // The URL is printed instead of opened.
            Console.WriteLine($"open: {url}");
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// Does Unity's part: runs frames of 1/60 s and presses, moves and releases the pointer.
    /// </summary>
    public static class Host
    {
        private static readonly List<(float at, Action run)> _due = new List<(float at, Action run)>();
        private static HashSet<(BoxCollider, BoxCollider)> _touching = new HashSet<(BoxCollider, BoxCollider)>();
        private static GameObject _held;
        private static bool _pressed, _released;

        public static void Press(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            _pressed = true;
            Frame();
        }

        public static void Move(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Frame();
        }

        public static void Release()
        {
            _released = true;
            Frame();
        }

        public static void Wait(float seconds)
        {
            for (int frames = (int)Math.Ceiling(seconds * 60); frames > 0; frames--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Start, the pointer's messages, Update, what is due, then the triggers of boxes that began to overlap.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && !b.started && attached(b)))
            {
                behaviour.started = true;
                behaviour.call("Start", null);
            }

            if (_pressed)
            {
                _held = Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled && overlap(c, Input.mousePosition, new Vector3()))
                    .OrderByDescending(c => c.GetComponent<SpriteRenderer>()?.sortingOrder ?? 0).FirstOrDefault()?.gameObject;
                _held?.SendMessage("OnMouseDown");
            }
            else
            {
                _held?.SendMessage("OnMouseDrag");
            }
            if (_released)
            {
                _held?.SendMessage("OnMouseUp");
                _held = null;
            }
            _pressed = _released = false;

            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled && b.started && attached(b)))
            {
                behaviour.call("Update", null);
            }

            List<(float at, Action run)> due = _due.FindAll(d => d.at <= Time.time);
            _due.RemoveAll(d => d.at <= Time.time);
            due.ForEach(d => d.run());

            BoxCollider[] colliders = Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled).ToArray();
            HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    // Any two enabled boxes that begin to overlap get OnTriggerEnter both ways,
                    // after Update. Unity sends it only where a trigger collider and a Rigidbody
                    // take part, and does so from its physics step.
                    if (overlap(colliders[i], colliders[j].transform.position, colliders[j].size)
                        && touching.Add((colliders[i], colliders[j])) && !_touching.Contains((colliders[i], colliders[j])))
                    {
                        enter(colliders[i], colliders[j]);
                        enter(colliders[j], colliders[i]);
                    }
                }
            }
            _touching = touching;
        }

        internal static void schedule(float delay, Action run)
        {
            _due.Add((Time.time + delay, run));
        }

        /// <summary>
        /// Drops what the scene before had scheduled, touched or held.
        /// </summary>
        internal static void clear()
        {
            _due.Clear();
            _touching.Clear();
            _held = null;
        }

        /// <summary>
        /// False once the component is destroyed, so that a frame's later steps pass it by.
        /// </summary>
        private static bool attached(Component component) => component.gameObject.components.Contains(component);

        private static bool overlap(BoxCollider box, Vector3 position, Vector3 size)
        {
            Vector3 centre = box.transform.position;
            return Math.Abs(centre.x - position.x) < (box.size.x + size.x) / 2 && Math.Abs(centre.y - position.y) < (box.size.y + size.y) / 2;
        }

        private static void enter(BoxCollider collider, BoxCollider other)
        {
            foreach (MonoBehaviour behaviour in collider.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray())
            {
                behaviour.call("OnTriggerEnter", other);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static Scene _active;

        public static Scene GetActiveScene() => _active;

        /// <summary>
        /// Makes that scene the active one and drops the objects of the one before.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // LoadScene here only clears state, and it takes effect at once. Unity builds the
            // scene's saved objects and completes the load on the next frame.
            objects.Clear();
            Host.clear();
            _active = new Scene { name = sceneName };
            Console.WriteLine($"scene: {sceneName} loaded");
        }
    }
}
