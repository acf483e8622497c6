// Stand-in for the Unity engine: objects, scripts, transforms, time, input and the host's frame step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // False for null and for destroyed objects.
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // Clones the object with its children and components; references among them point into the clone.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<object, object> map = original.transform.Tree().SelectMany(t => t.gameObject.components.Prepend<Object>(t.gameObject))
                .ToDictionary(o => (object)o, o => RuntimeHelpers.GetUninitializedObject(o.GetType()));
            foreach (KeyValuePair<object, object> pair in map)
            {
                for (Type type = pair.Key.GetType(); type != null; type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                    }
                }
                if (pair.Value is GameObject go)
                {
                    Host.objects.Add(go);
                }
            }
            GameObject clone = (GameObject)map[original];
            clone.name += "(Clone)";
            clone.transform.parent = null;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value is Object && map.TryGetValue(value, out object clone))
            {
                return clone;
            }
            if (value is IDictionary)
            {
                return Activator.CreateInstance(value.GetType(), value);
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType(), value is Array ? list.Count : 0);
                for (int i = 0; i < list.Count; i++)
                {
                    // An array holds its places already; a list grows.
                    if (value is Array)
                    {
                        copy[i] = Map(list[i], map);
                    }
                    else
                    {
                        copy.Add(Map(list[i], map));
                    }
                }
                return copy;
            }
            return value;
        }

        // Gone at the end of the frame, or once that much game time has passed.
        public static void Destroy(Object obj, float t = 0)
        {
            Host.doomed.Add((obj, Time.time + t));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes; unlike Unity, no OnEnable or OnDisable is sent.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        /// <summary>
        /// Unlike Unity, no Awake or OnEnable runs as the component is added; a new script is first
        /// called by Host.Step, with Start.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
        public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        // Calls the method, private or public, on each script; an inactive object gets no message.
        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy)
            {
                foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
                {
                    script.Call(methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Host.Resume(this, routine);
        }

        internal void Call(string method, object value = null)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            // The local values are kept, so the object moves with its new parent. Unity's parent
            // setter keeps world position, rotation and scale instead.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        // World values: a child follows its parent's position, rotation and scale.
        public Vector3 position
        {
            get => parent ? parent.ToWorld(localPosition) : localPosition;
            set => localPosition = parent ? parent.ToLocal(value) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 up => rotation * Vector3.up;

        internal IEnumerable<Transform> Tree() => children.SelectMany(c => c.Tree()).Prepend(this);

        Vector3 ToWorld(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        Vector3 ToLocal(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(p.x / lossyScale.x, p.y / lossyScale.y, p.z / lossyScale.z);
        }

        Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
    }

    public class WaitForSeconds(float seconds)
    {
        internal readonly float seconds = seconds;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        Space = 32
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        // True only in the first frame after the key went down.
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// The set value comes back at once, without Unity's keyboard smoothing. An unknown axis
        /// gives 0 here, where Unity throws.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        // For the host.
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        public static void Release(KeyCode key) => held.Remove(key);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        internal static void EndFrame() => down.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Application
    {
        // Recorded, so that the host can end.
        public static bool quitRequested { get; private set; }

        public static void Quit() => quitRequested = true;
    }

    // The engine's part that the host drives.
    public static class Host
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame, float until)> routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
        static int frame;

        // A prefab stays out of the running scene: no Start, no Update, and it outlives scene loads.
        public static GameObject Prefab(GameObject prefab)
        {
            prefab.transform.Tree().ToList().ForEach(t => objects.Remove(t.gameObject));
            return prefab;
        }

        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> scripts = Live<MonoBehaviour>().Where(s => s.enabled).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s && s.gameObject.activeInHierarchy))
            {
                script.Call("Update");
            }
            foreach (var r in routines.ToList().Where(r => r.frame != frame && Time.time >= r.until))
            {
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }
            // Only velocity moves a body here, over the frame's time rather than a fixed step, and
            // after Update rather than before it as in Unity. No gravity, angular velocity or
            // collisions are simulated.
            foreach (Rigidbody2D rb in Live<Rigidbody2D>().Where(rb => rb.constraints != RigidbodyConstraints2D.FreezeAll))
            {
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            }
            foreach (var d in doomed.Where(d => d.time <= Time.time).ToList())
            {
                doomed.Remove(d);
                Kill(d.obj);
            }
            Input.EndFrame();
        }

        static List<T> Live<T>() where T : Component => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToList();

        // Runs the coroutine to its next yield: null waits a frame, WaitForSeconds that much game time.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner && routine.MoveNext())
            {
                routines.Add((owner, routine, frame, routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0));
            }
        }

        /// <summary>
        /// A destroyed component stays in its object's list, so GetComponent can still return it,
        /// though it tests false; Unity removes it.
        /// </summary>
        internal static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                objects.Remove(go);
                go.transform.parent?.children.Remove(go.transform);
                go.components.ForEach(c => c.destroyed = true);
                go.transform.children.ToList().ForEach(c => Kill(c.gameObject));
            }
        }
    }
}
