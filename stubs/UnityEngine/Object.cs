// Stands in for the Unity engine: Object, GameObject, Component, Transform (scene graph, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name;
        static int nextId;
        [NonSerialized] readonly int id = ++nextId;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string v) => _name = v;
        public int GetInstanceID() => id;
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) Engine.DelayedDestroy(obj, t); else Engine.ScheduleDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.AllObjects(type, false).FirstOrDefault();

        public static Object Instantiate(Object original) => Instantiate(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);
    }


    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform _transform;
        [NonSerialized] internal bool _active = true;
        [NonSerialized] internal bool dontDestroy;
        [NonSerialized] internal bool placeholder;
        [ThreadStatic] internal static GameObject creating;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddSilent(typeof(RectTransform));
            Engine.roots.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value || destroyed) return;
            bool was = activeInHierarchy;
            if (!value) { _active = false; if (was) Engine.Deactivate(this); }
            else { _active = true; if (!was && activeInHierarchy) Engine.Activate(this); }
        }

        internal Component AddSilent(Type t)
        {
            var prev = creating;
            creating = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            finally { creating = prev; }
            c._gameObject = this;
            if (c is Transform tr) _transform = tr;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var c = AddSilent(componentType);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // On an object flagged placeholder, asking for a concrete component type that is not
            // attached adds one through AddComponent and returns it. Unity's GetComponent returns
            // null for a missing component.
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface) return AddComponent(type);
            return null;
        }
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => Subtree(includeInactive).SelectMany(g => g.components).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components) if (c is T r && !c.destroyed) return r;
            return default;
        }

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in _transform.children.ToArray())
                foreach (var g in ch.gameObject.Subtree(includeInactive)) yield return g;
        }

        /// <summary>Calls the method on every MonoBehaviour of an active object (any access level, inherited).</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) Engine.Call(mb, methodName, value, true);
        }

        /// <summary>Active objects only; a name with '/' is a path.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/');
                var rest = string.Join("/", parts.Skip(1));
                foreach (var g in Engine.AllGameObjects(false))
                {
                    if (g.name != parts[0] || (name.StartsWith("/") && g._transform.parent != null)) continue;
                    var t = parts.Length == 1 ? g._transform : g._transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.AllGameObjects(false).FirstOrDefault(g => g.name == name);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject = GameObject.creating;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;
        internal override string GetName() => _gameObject?.name;
        internal override void SetName(string v) { if (_gameObject != null) _gameObject.name = v; }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => _gameObject.SendMessage(methodName, value);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        /// <summary>
        /// World position is the parent's world position plus localPosition, so parent rotation and
        /// scale are ignored in both getter and setter, unlike Unity, which applies the parent's
        /// full transform. Example here: parent at (1,0,0) turned 90° about Y with child local
        /// (0,0,1) gives (1,0,1).
        /// </summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            // The setter stores the value as localRotation without taking out the parent's
            // rotation, so under a rotated parent reading rotation back gives parent.rotation *
            // value. Unity converts a world rotation to local before storing it.
            set => localRotation = value;
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            var go = gameObject;
            bool was = go.activeInHierarchy;
            var world = position;
            if (_parent != null) Engine.RemoveRef(_parent.children, this); else Engine.RemoveRef(Engine.roots, go);
            _parent = p;
            if (p != null) p.children.Add(this); else if (!go.destroyed) Engine.roots.Add(go);
            // Only world position is restored when worldPositionStays is true, and it is computed
            // without parent rotation or scale as in the position property. Rotation and scale
            // keep their local values, whereas Unity also preserves world rotation and scale.
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (was && !now) Engine.Deactivate(go);
            else if (!was && now) Engine.Activate(go);
        }

        /// <summary>Relative path ("a/b/c"), inactive children included.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { t = t._parent; if (t == null) return null; continue; }
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    /// <summary>Every GameObject here gets a RectTransform, so UI code that casts its transform finds one.</summary>
    public class RectTransform : Transform { }

    /// <summary>Instantiate: deep copy of a GameObject tree, fields copied, references inside the tree re-pointed.</summary>
    internal static class Cloner
    {
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (IsNullObj(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                var copy = (Object)CreateLike(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = CopyTree(srcGo, map, new List<(Component, Component)>());
            var pairs = new List<(Component, Component)>();
            foreach (var kv in map) if (kv.Key is Component sc && !(sc is Transform)) pairs.Add((sc, (Component)kv.Value));
            foreach (var kv in map) if (kv.Key is Transform st) CopyTransform(st, (Transform)kv.Value);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            root.name = srcGo.name + "(Clone)";
            var rt = root._transform;
            rt._parent = null;
            bool active = root._active;
            root._active = false;
            if (parent != null) rt.SetParent(parent, worldSpace);
            if (pos.HasValue) rt.position = pos.Value;
            if (rot.HasValue) rt.rotation = rot.Value;
            if (active) root.SetActive(true);
            return original is GameObject ? root : (Object)map[original];
        }

        static bool IsNullObj(Object o) => Object.IsNull(o);

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> _)
        {
            var go = new GameObject(src.name);
            go._active = src._active; go.placeholder = src.placeholder;
            map[src] = go;
            map[src._transform] = go._transform;
            foreach (var c in src.components)
                if (!(c is Transform) && !c.destroyed)
                {
                    var d = go.AddSilent(c.GetType());
                    if (c is Behaviour b) ((Behaviour)d)._enabled = b._enabled;
                    map[c] = d;
                }
            foreach (var ch in src._transform.children.ToArray())
            {
                var cc = CopyTree(ch.gameObject, map, _);
                Engine.RemoveRef(Engine.roots, cc);
                cc._transform._parent = go._transform;
                go._transform.children.Add(cc._transform);
            }
            return go;
        }

        static void CopyTransform(Transform s, Transform d)
        {
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
        }

        static object CreateLike(Type t)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t);
            return Activator.CreateInstance(t, true);
        }

        internal static IEnumerable<FieldInfo> InstanceFields(Type t)
        {
            for (; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in InstanceFields(src.GetType()))
            {
                // Every non-readonly instance field is copied, private ones included, unless it is
                // marked NonSerialized or holds a delegate. Unity's Instantiate copies only fields
                // its serializer keeps (public or SerializeField), so other private fields keep
                // their initializer values there.
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue; // runtime listeners are not copied
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            var t = v.GetType();
            if (t.IsArray)
            {
                var a = (Array)v;
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) r.Add(CopyValue(e, map));
                return r;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
                return Activator.CreateInstance(t, v);
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType && t.Assembly != typeof(object).Assembly && !(v is Delegate))
            {
                // A serializable class object reached twice during one clone maps to a single
                // copy, so shared references stay shared. Unity's default serializer writes such
                // objects inline at each field, giving each field its own copy.
                if (map.TryGetValue(v, out var done)) return done;
                var r = Activator.CreateInstance(t, true);
                map[v] = r;
                CopyFields(v, r, map);
                return r;
            }
            return v;
        }
    }
}
