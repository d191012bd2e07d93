// Stand-in for the Unity engine: Object (null for destroyed objects, Instantiate, Destroy), GameObject, Component, Behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Defines Object, which reads as null once destroyed, GameObject with its component list and
    /// hierarchy queries, and Component and Behaviour. Instantiate clones a GameObject tree and
    /// records each original and its copy in a map. It then copies the serialized fields of every
    /// non-Transform component through that map, so references into the cloned tree point at the
    /// copies. Finally it hands the new tree to Engine.SyncTree.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity: a destroyed object equals null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an || bn) return (an || a.destroyed) && (bn || b.destroyed);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
        public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        // Takes effect at the end of the frame in which the engine's time reaches now + t.
        public static void Destroy(Object obj, float t = 0f) { Engine.AddDestroy(obj, t); }

        // Copies keep the original's local values (as a prefab's).
        public static T Instantiate<T>(T original) where T : Object { return Clone(original, false, default, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, true, position, rotation);
        }

        static T Clone<T>(T original, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Unity can also instantiate other Object types, such as ScriptableObject. This stub
            // accepts only GameObjects and components and throws for anything else.
            if (source == null) throw new NotSupportedException("Instantiate copies GameObjects and components only");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<object, object> kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
            copy.name = source.name + "(Clone)";
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Engine.SyncTree(copy);
            return (T)map[original];
        }

        // Makes the objects and components (no life cycle yet) and records original -> copy.
        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            g.self = source.self;
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.CopyLocal(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).on = b.on;
                Engine.Attach(g, n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.Reparent(g.transform);
            return g;
        }

        // Unity's rule: public and [SerializeField] fields of scripts (all fields of the engine's own types),
        // never [NonSerialized] ones; references into the copied hierarchy point at the copies.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (CopyValue(f.GetValue(from), f.FieldType, map, out object v)) f.SetValue(to, v);
                }
            }
        }

        static bool Serializable(Type t)
        {
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
        }

        // Values, strings and references are kept (references into the copy remapped); arrays are
        // copied; anything else Unity would not save keeps its initial value.
        static bool CopyValue(object value, Type type, Dictionary<object, object> map, out object result)
        {
            result = value;
            Type element = type.IsArray && type.GetArrayRank() == 1 ? type.GetElementType() : null;
            // This stub copies only value types, strings, Object references and one-dimensional
            // arrays of those. Unity also copies List<T> fields and fields of [Serializable]
            // classes, which keep their constructor values here.
            if (element != null ? !Serializable(element) : !Serializable(type)) return false;
            if (value == null || type.IsValueType || type == typeof(string)) return true;
            if (value is Object)
            {
                if (map.TryGetValue(value, out object copy)) result = copy;
                return true;
            }
            IList src = (IList)value, dst = Array.CreateInstance(element, src.Count);
            for (int i = 0; i < src.Count; i++)
            {
                CopyValue(src[i], element, map, out object v);
                dst[i] = v;
            }
            result = dst;
            return true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool self = true;
        string tagName = "Untagged";

        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = new Transform();
            Engine.Attach(this, transform);
        }

        /// <summary>
        /// Any string is accepted here. Unity throws when the tag is not defined in its tag list.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return tagName == tag; }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        // Awake/OnEnable or OnDisable at once, down the hierarchy.
        public void SetActive(bool value)
        {
            if (self == value || destroyed) return;
            self = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        // The object itself first, then its descendants depth first; inactive ones only when asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in g.transform.children)
                Collect(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        // Calls the method (public or private, 0 or 1 parameter) on every script of an active object.
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed) Engine.Call(m, methodName, value, value != null);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject g in Engine.objects)
                if (g.tagName == tag && g.activeInHierarchy) list.Add(g);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live; // live: enabled, active and OnEnable sent

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        // Life-cycle hooks the engine calls (scripts get Awake/OnEnable/OnDisable/OnDestroy through them).
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                Engine.Sync(this);
            }
        }
    }
}
