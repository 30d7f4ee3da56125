// Stand-in for the Unity engine, which can't run here: only the members the game's scripts call,
// plus what the host (example/) needs to build scenes, run frames and deliver quit and pause.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine names.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// Keeps the root of the target's object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            Transform root = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            root.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool destroyed;

        /// <summary>
        /// Creates an active root object with its Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Roots.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The first active object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects(true).FirstOrDefault(g => g.name == name);
        }

        /// <summary>
        /// The first active object with that tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Objects(true).FirstOrDefault(g => g.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        /// <summary>
        /// Setting it moves the object under the new parent, or makes it a root when null.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform == null)
                {
                    Engine.Roots.Remove(gameObject);
                }
                else
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value == null)
                {
                    Engine.Roots.Add(gameObject);
                }
                else
                {
                    value.children.Add(this);
                }
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// The direct child of that name, active or not.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield at once; Engine.Frame resumes it.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            if (coroutine.Step())
            {
                Engine.Coroutines.Add(coroutine);
            }
            return coroutine;
        }
    }

    public class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal object wait;
        internal float wakeAt;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ended
        {
            get { return owner.gameObject.destroyed; }
        }

        /// <summary>
        /// Runs to the next yield; false when the routine has ended or thrown.
        /// </summary>
        internal bool Step()
        {
            frame = Time.frameCount;
            if (!Engine.Try(routine.MoveNext))
            {
                return false;
            }
            wait = routine.Current;
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null)
            {
                wakeAt = Time.time + seconds.seconds;
            }
            return true;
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

    public class WaitForEndOfFrame
    {
    }

    /// <summary>
    /// Runs the stand-in for the host: the scenes it registers, the frames, the messages.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// The scene builders of the host, by build index.
        /// </summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static int ActiveScene;
        internal static AsyncOperation PendingLoad;

        /// <summary>
        /// Drops every object and routine, as a new launch of the game.
        /// </summary>
        public static void Reset()
        {
            Roots.Clear();
            Coroutines.Clear();
            PendingLoad = null;
            Time.time = 0;
        }

        /// <summary>
        /// Every object of every scene, or only those active in the hierarchy.
        /// </summary>
        public static IEnumerable<GameObject> Objects(bool activeOnly)
        {
            return Roots.ToList().SelectMany(r => Tree(r, activeOnly));
        }

        static IEnumerable<GameObject> Tree(GameObject root, bool activeOnly)
        {
            if (activeOnly && !root.activeSelf)
            {
                return Enumerable.Empty<GameObject>();
            }
            return new[] { root }.Concat(root.transform.Cast<Transform>().SelectMany(c => Tree(c.gameObject, activeOnly)));
        }

        /// <summary>
        /// Runs the action, and logs what it throws as the engine's console does.
        /// </summary>
        public static bool Try(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Debug.Log(cause.GetType().Name + ": " + cause.Message);
                return false;
            }
        }

        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects)
        {
            return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// Calls the message's method, private or not, on each behaviour that has one, as the engine
        /// does.
        /// </summary>
        internal static void Send(List<MonoBehaviour> behaviours, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null && !behaviour.gameObject.destroyed)
                {
                    Try(() =>
                    {
                        method.Invoke(behaviour, args);
                        return true;
                    });
                }
            }
        }

        /// <summary>
        /// Sends a message to every behaviour, active or not.
        /// </summary>
        internal static void SendAll(string message, params object[] args)
        {
            Send(Behaviours(Objects(false)), message, args);
        }

        /// <summary>
        /// One frame: Start where due, Update, the routines, a scene load that may go on, the end of
        /// the frame.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = Behaviours(Objects(true)).Where(b => b.enabled).ToList();
            List<MonoBehaviour> fresh = live.Where(b => !b.started).ToList();
            fresh.ForEach(b => b.started = true);
            Send(fresh, "Start");
            Send(live, "Update");
            Resume(c => c.frame < Time.frameCount && (c.wait == null || c.wait is WaitForSeconds && Time.time >= c.wakeAt - 0.0001f));
            if (PendingLoad != null && PendingLoad.allowSceneActivation)
            {
                AsyncOperation load = PendingLoad;
                PendingLoad = null;
                SceneManagement.SceneManager.LoadScene(load.buildIndex);
                load.progress = 1;
                load.isDone = true;
            }
            Resume(c => c.wait is WaitForEndOfFrame);
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine coroutine in Coroutines.ToList())
            {
                if (coroutine.Ended || due(coroutine) && !coroutine.Step())
                {
                    Coroutines.Remove(coroutine);
                }
            }
        }

        /// <summary>
        /// Sends OnApplicationPause, as when the app is put in the background or brought back.
        /// </summary>
        public static void Pause(bool pause)
        {
            SendAll("OnApplicationPause", pause);
        }

        internal static void Load(int buildIndex)
        {
            foreach (GameObject root in Roots.Where(r => !r.kept).ToList())
            {
                Roots.Remove(root);
                Tree(root, false).ToList().ForEach(g => g.destroyed = true);
            }
            ActiveScene = buildIndex;
            List<GameObject> before = Roots.ToList();
            Scenes[buildIndex]();
            Send(Behaviours(Roots.Except(before).SelectMany(r => Tree(r, false))), "Awake");
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class RectOffset
    {
        public int right;
        public int top;
        public int bottom;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Simulated time: every frame lasts deltaTime.
    /// </summary>
    public static class Time
    {
        public static float deltaTime = 1 / 30f;
        public static float time;
        public static int frameCount;
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    /// <summary>
    /// The paths and platform are settable by the host and the tests.
    /// </summary>
    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath = Environment.CurrentDirectory;
        public static string streamingAssetsPath = Path.Combine(Environment.CurrentDirectory, "StreamingAssets");

        /// <summary>
        /// Sends OnApplicationQuit to every behaviour.
        /// </summary>
        public static void Quit()
        {
            Engine.SendAll("OnApplicationQuit");
        }
    }

    public class AsyncOperation
    {
        public bool isDone;
        public float progress;
        public bool allowSceneActivation = true;
        internal int buildIndex;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset;
    }

    /// <summary>
    /// There is no art here: each path gives a blank asset named by that path.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            T asset = new T();
            asset.name = path;
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object, new()
        {
            ResourceRequest request = new ResourceRequest();
            request.asset = Load<T>(path);
            request.isDone = true;
            return request;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Keeps the clips played, for the host to show.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public readonly List<AudioClip> Played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            Played.Add(clip);
        }
    }

    /// <summary>
    /// Keeps how often it was played, for the host to show.
    /// </summary>
    public class ParticleSystem : Component
    {
        public int Plays;

        public void Play()
        {
            Plays++;
        }
    }

    /// <summary>
    /// Keeps the name of the state last played.
    /// </summary>
    public class Animator : Behaviour
    {
        public string State;

        public void Play(string stateName, int layer, float normalizedTime)
        {
            State = stateName;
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
        /// <summary>
        /// Destroys the roots not kept, builds the scene and sends Awake to its behaviours.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Load(sceneBuildIndex);
        }

        /// <summary>
        /// Progress stays at 0.9 while allowSceneActivation is false; then the next frame loads the
        /// scene.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation load = new AsyncOperation();
            load.progress = 0.9f;
            load.buildIndex = sceneBuildIndex;
            Engine.PendingLoad = load;
            return load;
        }

        public static Scene GetActiveScene()
        {
            Scene scene;
            scene.buildIndex = Engine.ActiveScene;
            return scene;
        }
    }
}
