// Stand-in for the game engine (namespaces UnityEngine and UnityEngine.UI), written from what the
// scripts call. It draws, plays and simulates nothing: it keeps the scene's objects, runs Start,
// Update and coroutines each frame, loads the build's scenes and keeps PlayerPrefs in memory.
// Host-side calls for the example: Application.AddScene, Application.Frame, Application.hasQuit,
// Input.Press, PlayerPrefs.DeleteAll and Object.FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Only a null reference is false here; in Unity a destroyed object also tests false.
        /// </summary>
        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null);
        }

        // Components of type T on active objects of the loaded scene, in the order they were made.
        public static List<T> FindObjectsOfType<T>()
        {
            // Returns a List, where Unity returns an array.
            List<T> found = new List<T>();
            foreach (GameObject o in GameObject.scene)
            {
                T component = o.GetComponent<T>();
                if (component != null && o.activeInHierarchy)
                {
                    found.Add(component);
                }
            }
            return found;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes, where Unity also calls OnEnable or OnDisable on the object's
            // behaviours.
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable runs here, unlike Unity, which calls them as the component is
            // added to an active object.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, where Unity also accepts a path with slashes.
            return scene.Find(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string works here, where Unity throws for a tag not defined in the project.
            return scene.Find(o => o.tag == tag && o.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string name
        {
            get { return gameObject.name; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // Itself first, then the children depth first; inactive objects only when asked for.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T found = includeInactive || gameObject.activeInHierarchy ? GetComponent<T>() : default(T);
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).GetComponentInChildren<T>(includeInactive);
            }
            return found;
        }
    }

    public class Transform : Component
    {
        List<Transform> children = new List<Transform>();
        /// <summary>
        /// A plain field, so moving a parent leaves its children's positions unchanged, where
        /// Unity's world position follows the parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        // Turns about the object's own axes, z first, then x, then y, as the engine does.
        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Turn(eulers.y, 0, 1, 0) * Turn(eulers.x, 1, 0, 0) * Turn(eulers.z, 0, 0, 1);
        }

        static Quaternion Turn(float degrees, float x, float y, float z)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(half));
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

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Application.Step(routine);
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

    public static class Time
    {
        public static float timeScale = 1;
        // Scaled seconds since the example started.
        internal static float time;
    }

    public static class Application
    {
        static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static int pendingLevel = -1;
        // Each running coroutine and the scaled time at which it goes on.
        static Dictionary<IEnumerator, float> resumeAt = new Dictionary<IEnumerator, float>();
        public static int loadedLevel = -1;
        public static bool hasQuit;

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void LoadLevel(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Console.WriteLine("Error: scene '" + name + "' couldn't be loaded because it is not in the build");
                return;
            }
            LoadLevel(index);
        }

        // The scene is swapped at the start of the next frame.
        public static void LoadLevel(int index)
        {
            pendingLevel = index;
        }

        public static void OpenURL(string url)
        {
            // Prints the address, where Unity opens it.
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            hasQuit = true;
        }

        // One frame: a pending scene load, Start for behaviours not yet started, Update, then coroutines.
        public static void Frame(float seconds)
        {
            Time.time += seconds * Time.timeScale;
            if (pendingLevel >= 0)
            {
                GameObject.scene.Clear();
                resumeAt.Clear();
                loadedLevel = pendingLevel;
                pendingLevel = -1;
                Console.WriteLine("[scene " + scenes[loadedLevel].Key + "]");
                scenes[loadedLevel].Value();
            }
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject o in GameObject.scene.ToArray())
            {
                behaviours.AddRange(o.components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c));
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && b.gameObject.activeInHierarchy)
                {
                    Call(b, "Update");
                }
            }
            foreach (IEnumerator routine in new List<IEnumerator>(resumeAt.Keys))
            {
                if (resumeAt.ContainsKey(routine) && Time.time >= resumeAt[routine])
                {
                    Step(routine);
                }
            }
            Input.pressed.Clear();
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Error in " + b.GetType().Name + "." + method + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        // Runs a coroutine to its next yield; an exception ends that coroutine alone.
        internal static void Step(IEnumerator routine)
        {
            try
            {
                if (routine.MoveNext())
                {
                    WaitForSeconds wait = routine.Current as WaitForSeconds;
                    resumeAt[routine] = wait == null ? Time.time : Time.time + wait.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error in coroutine: " + e.GetType().Name + ": " + e.Message);
            }
            resumeAt.Remove(routine);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape is defined here, so any other key name fails to parse.
        /// </summary>
        Escape
    }

    public static class Input
    {
        internal static List<KeyCode> pressed = new List<KeyCode>();

        // Host side: the key reads as pressed during the next frame.
        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Animation : Component
    {
        /// <summary>
        /// A field that Play sets and nothing clears, where Unity's isPlaying is read-only and
        /// turns false when the clip ends.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
    }

    public class Slider : Component
    {
        float current;
        float max = 1;
        public float minValue;

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get { return current; }
            set { current = Math.Max(minValue, Math.Min(max, value)); }
        }
    }
}
