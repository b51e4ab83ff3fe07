// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// the lifecycle, Instantiate, Destroy and the "== null" rule that the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneHierarchy(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            copy.Refresh();
            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { activeSelfValue = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.rectTransform.anchoredPosition = source.rectTransform.anchoredPosition;
            foreach (Component component in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                if (component is Behaviour behaviour) ((Behaviour)clone).enabledValue = behaviour.enabledValue;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        // Copies the script's own fields; references into the original point at their copies.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Every instance field is copied here, private ones without SerializeField included,
            // unlike Unity, which copies only serialized fields.
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object obj:
                    return obj is not null && map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                // A UnityEvent gets a new empty instance here, so the copy loses its listeners,
                // unlike Unity, which copies the persistent listeners.
                case Events.UnityEventBase unityEvent:
                    return Activator.CreateInstance(unityEvent.GetType());
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CopyValue(item, map));
                    return copy;
                // Arrays and other reference values fall through here and stay shared between
                // original and copy, unlike Unity, which gives the copy its own serialized arrays.
                default:
                    return value;
            }
        }

        // Destroy takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only GameObjects are destroyed here, and a component passed in is ignored, unlike
            // Unity, which removes that component from its object.
            if (obj is GameObject go) Host.pendingDestroy.Add(go);
        }

        /// <summary>
        /// This does nothing here, unlike Unity, which keeps the object alive when another scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        public GameObject(string name) : this(name, true)
        {
            roots.Add(this);
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeSelfValue = active;
            components.Add(new RectTransform { gameObject = this });
        }

        public Transform transform { get { return (Transform)components[0]; } }

        internal RectTransform rectTransform { get { return (RectTransform)components[0]; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Refresh();
        }

        // Brings each behaviour below this object in line with its state: Awake on first activation,
        // OnEnable/OnDisable on each change. Hierarchy order, checked again at each step.
        internal void Refresh()
        {
            foreach (Component component in components.ToList())
            {
                if (component is MonoBehaviour behaviour) behaviour.Sync();
            }
            foreach (Transform child in transform.ToList())
            {
                child.gameObject.Refresh();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) behaviour.Sync();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform) child.gameObject.Collect(found, includeInactive);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>(false).FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Host.AllObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                enabledValue = value;
                (this as MonoBehaviour)?.Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private bool awoken;
        private bool running;

        internal void Sync()
        {
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                Call("Awake");
            }
            bool shouldRun = awoken && enabledValue && gameObject.activeInHierarchy;
            if (shouldRun == running) return;
            running = shouldRun;
            if (running)
            {
                Call("OnEnable");
                if (!Host.started.Contains(this) && !Host.pendingStart.Contains(this)) Host.pendingStart.Add(this);
            }
            else
            {
                // Coroutines stop here whenever the behaviour stops running, so setting enabled to
                // false also ends them, unlike Unity, which stops them only when the game object
                // goes inactive.
                foreach (Coroutine coroutine in Host.coroutines.FindAll(c => c.owner == this)) StopCoroutine(coroutine);
                Call("OnDisable");
            }
        }

        internal void Call(string method)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            Host.Safely(() => info?.Invoke(this, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.done = true;
                Host.coroutines.Remove(coroutine);
            }
        }

        public void Invoke(string methodName, float delay)
        {
            Host.invokes.Add((this, methodName, Time.time + delay));
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                switch (waitingFor)
                {
                    case WaitForSeconds _: return Time.time >= resumeAt;
                    case AsyncOperation operation: return operation.isDone;
                    // A yielded Coroutine lands here and is ready at once, unlike Unity, which
                    // waits until that coroutine has finished.
                    default: return true;
                }
            }
        }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool more = false;
                Host.Safely(() => more = top.MoveNext());
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (waitingFor is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                return;
            }
            done = true;
            Host.coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public virtual bool isDone { get { return true; } }
    }
}
