// Stand-in for the Unity engine's object model and player loop (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform, coroutines, Time, Input, Camera, Debug) and a host class of its own, Engine,
// through which a host program or a test runs frames and clears the scene. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }

        // The engine's null rule: a destroyed object equals null and converts to false.
        static bool Alive(Object o) => !(o is null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && !Alive(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        /// <summary>
        /// A source that is neither a GameObject nor a Component, such as a ScriptableObject,
        /// leaves the source null in Clone and throws, whereas Unity's Instantiate copies it.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent);
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the object alive across scene
        /// loads; Engine.Reset destroys it along with everything else.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Engine.Propagate(this, !was);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            if (activeInHierarchy && c is MonoBehaviour mb) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A method name that no component defines is skipped silently here, whereas Unity's
        /// SendMessage logs an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray()) Engine.Send(c, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            void Walk(Transform t)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) return;
                found.AddRange(t.gameObject.components.OfType<T>());
                foreach (var child in t.children) Walk(child);
            }
            Walk(transform);
            return found.ToArray();
        }
    }

    /// <summary>
    /// Has no enabled flag in this stub, unlike Unity's Behaviour, so a script can only be switched
    /// off together with its GameObject.
    /// </summary>
    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => StartCoroutine(InvokeAfter(methodName, time));

        IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Sends no Awake or OnEnable to the new instance, unlike Unity, which calls both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        Quaternion _localRotation = Quaternion.identity;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value.Normalized(); }

        public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent is null ? _localRotation : _parent.rotation * _localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// With worldPositionStays only the world position and rotation are restored; localScale is
        /// left as it was, whereas Unity also adjusts it to keep the world scale.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool was = gameObject.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            if (was != gameObject.activeInHierarchy) Engine.Propagate(gameObject, !was);
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waitFor;
        internal double resumeAt;
        internal int steppedFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        /// <summary>The pointer in screen pixels; the host sets it.</summary>
        public static Vector3 mousePosition;
    }

    /// <summary>
    /// Output goes to standard output and standard error, not to Unity's Console.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    /// <summary>An orthographic 2D camera over a 1920 x 1080 screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Fixed values here, whereas Unity's pixelWidth and pixelHeight are instance properties
        /// that follow the actual screen.
        /// </summary>
        public const float pixelWidth = 1920f, pixelHeight = 1080f;
        /// <summary>
        /// Returns the first active Camera of any kind, unlike Unity, which looks for an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>
        /// The camera's rotation is ignored here, while Unity's conversion uses the camera's full
        /// transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * pixelWidth / pixelHeight;
            return new Vector3(c.x + (p.x / pixelWidth * 2f - 1f) * w, c.y + (p.y / pixelHeight * 2f - 1f) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize, w = h * pixelWidth / pixelHeight;
            return new Vector3(((p.x - c.x) / w + 1f) * pixelWidth / 2f, ((p.y - c.y) / h + 1f) * pixelHeight / 2f, p.z - c.z);
        }
    }

    public class CircleCollider2D : Behaviour
    {
        public float radius = 0.5f;
    }

    /// <summary>The host's side of the stand-in: runs frames, holds the left button, clears the scene.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double now;
        static int frame;
        static bool wasPressed;
        static GameObject hovered, pressedOn;

        /// <summary>Whether the left mouse button is held; the host sets it.</summary>
        public static bool LeftButton;

        /// <summary>One frame: pointer events, Start, Update, coroutines, then the frame's destroys.</summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            now += deltaTime;
            SendMouseEvents();
            foreach (var mb in Behaviours())
                if (mb.awoken && !mb.started && Live(mb) && !doomed.Any(d => d.obj == mb.gameObject || d.obj == mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (var mb in Behaviours())
                if (mb.started && Live(mb)) Send(mb, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.steppedFrame != frame && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var d in doomed.Where(d => d.due <= now + 1e-6).ToArray())
            {
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Destroys every object and resets time and the pointer, for a new scene.</summary>
        public static void Reset()
        {
            while (objects.Count > 0)
                foreach (var go in objects.Where(o => o.transform.parent is null).ToArray()) DestroyNow(go);
            coroutines.Clear();
            doomed.Clear();
            now = 0;
            frame = 0;
            Time.deltaTime = 0;
            LeftButton = wasPressed = false;
            hovered = pressedOn = null;
            Input.mousePosition = Vector3.zero;
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;
        static MonoBehaviour[] Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();

        /// <summary>
        /// OnMouseOver and OnMouseUpAsButton are never sent here, though Unity sends both.
        /// </summary>
        static void SendMouseEvents()
        {
            GameObject hit = null;
            Camera cam = Camera.main;
            if (cam)
            {
                Vector2 pointer = cam.ScreenToWorldPoint(Input.mousePosition);
                float best = float.MaxValue;
                foreach (var collider in Object.FindObjectsOfType<CircleCollider2D>())
                {
                    Vector3 scale = collider.transform.lossyScale;
                    float distance = Vector2.Distance(pointer, collider.transform.position);
                    if (distance <= collider.radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)) && distance < best)
                    {
                        best = distance;
                        hit = collider.gameObject;
                    }
                }
            }
            if (LeftButton && !wasPressed)
            {
                pressedOn = hit;
                if (hit) hit.SendMessage("OnMouseDown");
            }
            else if (!LeftButton && wasPressed)
            {
                if (pressedOn) pressedOn.SendMessage("OnMouseUp");
                pressedOn = null;
            }
            else if (LeftButton && pressedOn) pressedOn.SendMessage("OnMouseDrag");
            wasPressed = LeftButton;
            if (hit != hovered)
            {
                if (hovered) hovered.SendMessage("OnMouseExit");
                if (hit) hit.SendMessage("OnMouseEnter");
                hovered = hit;
            }
        }

        /// <summary>Calls a parameterless method by name, private ones too; an exception is logged, as the engine does.</summary>
        internal static void Send(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (Type t = c.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            try { method?.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            Send(mb, "OnEnable");
        }

        internal static void Propagate(GameObject go, bool on)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (on) Wake(mb);
                else
                {
                    Send(mb, "OnDisable");
                    StopCoroutines(mb);
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, on);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        static bool Ready(Coroutine c) => c.waitFor switch
        {
            WaitForSeconds _ => now >= c.resumeAt - 1e-6,
            Coroutine other => other.done,
            CustomYieldInstruction custom => !custom.keepWaiting,
            _ => true,
        };

        static void Step(Coroutine c)
        {
            c.steppedFrame = frame;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            c.waitFor = c.routine.Current;
            if (c.waitFor is WaitForSeconds wait) c.resumeAt = now + wait.seconds;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) doomed.Add((obj, now + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses and
            // logs an error.
            if (obj is Transform t) obj = t.gameObject;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.transform.SetParent(null, false);
                go.destroyed = go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (c.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                if (mb.awoken) Send(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            if (c is Transform) return;
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        /// <summary>
        /// Clones the hierarchy of a GameObject or component, copying what the engine serializes and pointing
        /// references inside the hierarchy at their clones; an active clone wakes at once.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy.transform.SetParent(parent, false);
            if (copy.activeInHierarchy) Propagate(copy, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // The engine's own components keep all their state; a script keeps its public and [SerializeField] fields.
        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(target, Map(f.GetValue(source), map));
                }
        }

        /// <summary>
        /// A List&lt;T&gt; field comes back as the same reference, so the original and the clone
        /// share it, while Unity's Instantiate gives the clone its own list.
        /// </summary>
        static object Map(object value, Dictionary<object, object> map)
        {
            if (value is null || value is Object && !map.ContainsKey(value)) return value;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
