// Stand-in for the Unity engine (not Unity): objects, components, transforms and the frame loop,
// with only the members that src/ calls and the few that the example host needs to build and run scenes.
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
        public string name;
        internal bool destroyed;

        // Unity's equality: a destroyed object compares equal to null.
        static bool Gone(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Takes only a GameObject, unlike Unity's Destroy, which also takes a component or any
        /// other Object.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0f) => Engine.destroys.Add((obj, Engine.now + t));

        /// <summary>
        /// The copy keeps the original's name, where Unity appends "(Clone)"; every field, private
        /// ones included, is copied by reflection, where Unity copies only serialized fields; and
        /// no Awake runs here, where Unity calls it during Instantiate.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Copy(original, null, map);
            foreach (var (from, to) in map.Where(p => p.Key is Behaviour))
            {
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(to, Engine.Remap(f.GetValue(from), map));
                ((Behaviour)to).started = false;
            }
            copy.transform.position = position;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when a tag is
        /// not defined.
        /// </summary>
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        // A prefab is a template: it is never active in the scene and never runs.
        public bool isPrefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && !isPrefab
            && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// No OnEnable or OnDisable is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Awake and OnEnable are not called when a component is added here, unlike Unity, which
        /// calls them at once on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour { }

    // Positions and angles are kept in world space; moving or turning a transform carries its children.
    public class Transform : Component, IEnumerable
    {
        Vector3 pos;
        float angle;
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => up;
            set { up?.children.Remove(this); up = value; up?.children.Add(this); }
        }

        public Vector3 position
        {
            get => pos;
            set => Shift(value - pos);
        }

        void Shift(Vector3 d)
        {
            pos += d;
            foreach (var c in children) c.Shift(d);
        }

        /// <summary>
        /// Only the sign of axis.z is used, so every turn is about the z axis; Unity turns about
        /// any axis.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float degrees)
        {
            float a = degrees * Math.Sign(axis.z);
            pos = point + Turn(pos - point, a);
            angle += a;
            foreach (var c in children) c.RotateAround(point, axis, degrees);
        }

        /// <summary>
        /// No scale is applied, unlike Unity's TransformPoint.
        /// </summary>
        public Vector3 TransformPoint(Vector3 local) => pos + Turn(local, angle);

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
            return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    // The frame loop that the host runs; Unity's player loop in the plainest form.
    public static class Engine
    {
        public const float frame = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject obj, double due)> destroys = new List<(GameObject, double)>();
        internal static double now;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // One frame: key edges, Starts, Updates, triggers, due destroys, a pending scene load.
        public static void Frame()
        {
            Input.NextFrame();
            Time.deltaTime = frame * Time.timeScale;
            now += Time.deltaTime;
            foreach (var b in Running().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in Running())
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");
            Triggers();
            foreach (var d in destroys.Where(d => d.due <= now).ToList())
            {
                destroys.Remove(d);
                Remove(d.obj);
            }
            if (SceneManager.pending != null) Load();
        }

        static List<Behaviour> Running() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.enabled).ToList();

        // Messages reach private methods too, found by name as Unity does.
        static void Send(Component c, string message, params object[] args) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);

        /// <summary>
        /// Every pair of colliders is tested, with no Rigidbody2D or isTrigger needed, and only
        /// enter messages are sent, never exit or stay, unlike Unity.
        /// </summary>
        static void Triggers()
        {
            var colliders = Object.FindObjectsOfType<Collider2D>();
            var now_touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 d = a.transform.position - b.transform.position;
                    if (Math.Abs(d.x) * 2 >= a.size.x + b.size.x || Math.Abs(d.y) * 2 >= a.size.y + b.size.y) continue;
                    now_touching.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var m in a.gameObject.components.OfType<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", b);
                    foreach (var m in b.gameObject.components.OfType<MonoBehaviour>()) Send(m, "OnTriggerEnter2D", a);
                }
            touching = now_touching;
        }

        static void Load()
        {
            string scene = SceneManager.pending;
            SceneManager.pending = null;
            foreach (var g in objects.ToList()) Remove(g);
            destroys.Clear();
            SceneManager.builders[scene]();
        }

        static void Remove(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.transform.children.ToList()) Remove(c.gameObject);
            g.destroyed = g.transform.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            g.transform.parent = null;
            objects.Remove(g);
        }

        internal static GameObject Copy(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var to = new GameObject(from.name) { tag = from.tag };
            to.SetActive(from.activeSelf);
            to.transform.parent = parent;
            to.transform.position = from.transform.position;
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (var c in from.components)
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = to;
                to.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in from.transform) Copy(child.gameObject, to.transform, map);
            return to;
        }

        // References into the original's own hierarchy point at the copy's parts.
        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            if (!(value is Object[] list)) return value;
            var copy = Array.CreateInstance(list.GetType().GetElementType(), list.Length);
            for (int i = 0; i < list.Length; i++) copy.SetValue(Remap(list[i], map), i);
            return copy;
        }
    }
}
