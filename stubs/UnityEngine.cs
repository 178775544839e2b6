// Stand-in for the UnityEngine game engine, which can't be had here: only the members that the
// plug-in and its host call, plus Engine.Frame, one frame step for the host to run.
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
        public string name;

        /// <summary>
        /// Only a null reference gives false here, while Unity's Object also gives false for a
        /// destroyed object.
        /// </summary>
        public static implicit operator bool(Object o) => (object)o != null;

        /// <summary>
        /// Does nothing in this stub, while Unity keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "")
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                Engine.starting.Add(m);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t; t = t.parent)
            {
                T c = t.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation = new Quaternion { w = 1f };

        public Vector3 forward => new Vector3(2f * (rotation.x * rotation.z + rotation.w * rotation.y), 2f * (rotation.y * rotation.z - rotation.w * rotation.x), 1f - 2f * (rotation.x * rotation.x + rotation.y * rotation.y));
        public Transform root => parentTransform ? parentTransform.root : this;
        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
        }

        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.SelectMany(c => c.Tree()));
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);
    }

    /// <summary>
    /// The engine's loop, one frame at a time: the host calls Frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<IEnumerator> waiting = new List<IEnumerator>();

        internal static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                waiting.Add(routine);
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.time += deltaTime;
            foreach (MonoBehaviour m in starting.ToArray())
            {
                starting.Remove(m);
                m.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(m, null);
            }
            foreach (IEnumerator routine in waiting.ToArray())
            {
                if (!(routine.Current is WaitUntil wait) || wait.done())
                {
                    waiting.Remove(routine);
                    Resume(routine);
                }
            }
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> done;

        public WaitUntil(Func<bool> predicate)
        {
            done = predicate;
        }
    }

    public class WaitForSeconds : WaitUntil
    {
        public WaitForSeconds(float seconds) : base(After(Time.time + seconds))
        {
        }

        static Func<bool> After(float end) => () => Time.time >= end;
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public enum ForceMode
    {
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        /// <summary>
        /// Only the force is added to velocity, and position and mode are ignored. In Unity, a
        /// force off the centre of mass also changes angular velocity.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => velocity += force;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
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

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// A zero vector divides by zero here and gives NaN components, while Unity returns a zero
        /// vector when the magnitude is very small.
        /// </summary>
        public Vector3 normalized => this * (1f / magnitude);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1f;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static Vector3 insideUnitSphere => new Vector3(Next(), Next(), Next()).normalized * (float)random.NextDouble();

        static float Next() => (float)random.NextDouble() * 2f - 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class AssetBundle : Object
    {
        string[] assetNames;

        /// <summary>
        /// The file is read as text, one asset name per line, and LoadAllAssets makes an empty
        /// object for each name, while Unity reads a built bundle and returns its stored assets.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { assetNames = File.ReadAllLines(path) } : null;

        public T[] LoadAllAssets<T>() where T : Object, new() => assetNames.Select(n => new T { name = n }).ToArray();
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;

        public void AddListener(Action call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T>
    {
        Action<T> listeners;

        public void AddListener(Action<T> call) => listeners += call;

        public void Invoke(T arg) => listeners?.Invoke(arg);
    }
}
