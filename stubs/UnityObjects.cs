// Stand-in for the Unity engine: objects, game objects, components and transforms, with the
// engine's rules for finding, instantiating, destroying and the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed, dying;
        public virtual string name { get => _name; set => _name = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame; FindObjectOfType skips the object until then.</summary>
        public static void Destroy(Object o)
        {
            if (!Alive(o)) return;
            if (o is GameObject g) foreach (var t in g.GetComponentsInChildren<Transform>(true)) { t.gameObject.dying = true; foreach (var c in t.gameObject.components) c.dying = true; }
            o.dying = true;
            EngineHost.destroyQueue.Add(o);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var o = Instantiate(original, parent);
            var t = o is GameObject g ? g.transform : ((Component)o).transform;
            t.position = position;
            t.rotation = rotation;
            return o;
        }

        /// <summary>Copies the whole hierarchy with each component's fields and names the copy "(Clone)".</summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Anything other than a game object or component, such as a ScriptableObject, comes
            // back here as the very same instance, while the engine makes a new copy.
            if (!(original is GameObject) && !(original is Component)) return original;
            var src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                foreach (var f in AllFields(c.GetType()))
                    if (f.GetValue(c) is Object v && map.TryGetValue(v, out var nv)) f.SetValue(c, nv);
            if (parent != null) copy.transform.SetParent(parent, false);
            else EngineHost.roots.Add(copy);
            EngineHost.Wake(copy);
            return map[original];
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, false) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
            map[src] = go;
            var st = src.transform;
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            if (st is RectTransform sr) { var r = (RectTransform)go.transform; r.anchoredPosition = sr.anchoredPosition; r.sizeDelta = sr.sizeDelta; }
            map[st] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // and leaves lists and other reference-type fields shared with the original; the
                // engine copies only serialized fields, deep-copying them, and gives the others
                // their initial values.
                var n = (Component)c.MemberwiseCloneComponent();
                n.gameObject = go;
                n.Cloned();
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st) Copy(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static IEnumerable<System.Reflection.FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    yield return f;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        /// <summary>Active, not yet destroyed objects only; the array's element type is the asked type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = EngineHost.SceneObjects().Where(g => g.activeInHierarchy && !g.dying)
                .SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.dying).ToList();
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is accepted as a tag here, unlike the engine, which throws when a tag not
        /// defined in the project is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types) : this(name, types.Contains(typeof(RectTransform)), true)
        {
            foreach (var t in types) if (t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect, bool inScene)
        {
            this.name = name;
            components.Add(rect ? new RectTransform() : new Transform());
            components[0].gameObject = this;
            if (inScene) EngineHost.roots.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null ? EngineHost.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake reaches scripts here; the engine also sends OnEnable on activation and
        /// OnDisable on deactivation, which this stub never calls.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) EngineHost.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type t) => components.FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t);
            c.gameObject = this;
            components.Add(c);
            EngineHost.Wake(this);
            return c;
        }

        /// <summary>Calls the named method on every script of the object, as the engine does for trigger messages.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A missing receiver is silently skipped here, while the engine's default SendMessage
            // logs an error when no script on the object has the method.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) EngineHost.Call(b, methodName, value);
        }

        /// <summary>Active objects only: by name anywhere, or by a path from a root object.</summary>
        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return EngineHost.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            var parts = name.Split('/');
            foreach (var root in EngineHost.roots.Where(r => r.name == parts[0] && r.activeSelf).ToList())
            {
                var t = root.transform;
                foreach (var p in parts.Skip(1)) t = t?.Cast<Transform>().FirstOrDefault(c => c.name == p && c.gameObject.activeSelf);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike the engine, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => EngineHost.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched here too, while the engine's default call returns only
            // components on active objects.
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        internal object MemberwiseCloneComponent() => MemberwiseClone();
        /// <summary>Resets what a copy must not share with its original.</summary>
        internal virtual void Cloned() { destroyed = false; dying = false; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this); else EngineHost.roots.Remove(gameObject);
            _parent = p;
            if (p != null) p.children.Add(this); else EngineHost.roots.Add(gameObject);
            if (worldPositionStays) { position = pos; rotation = rot; }
            EngineHost.Wake(gameObject);
        }

        Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);

        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>Finds children by name or path, whether active or not.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var p in path.Split('/')) { t = t.children.FirstOrDefault(c => c.name == p); if (t == null) return null; }
            return t;
        }

        internal IEnumerable<Transform> Subtree() => new[] { this }.Concat(children.ToList().SelectMany(c => c.Subtree()));
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Subtree().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal override void Cloned() { base.Cloned(); awoken = started = false; }

        /// <summary>Runs to the first yield at once; the rest follows frame by frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts here even on an inactive object, while the engine refuses to
            // start it and logs an error.
            var c = new Coroutine { owner = this, routine = routine };
            EngineHost.Advance(c);
            if (!c.done) EngineHost.coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) => EngineHost.coroutines.RemoveAll(c => c.routine == routine);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal float resumeAt;
        internal int resumeFrame;
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
