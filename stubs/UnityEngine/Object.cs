// Part of the Unity engine stand-in: UnityEngine.Object, GameObject, Component, Behaviour, Transform,
// RectTransform, and the scene's lifecycle (activation, Destroy at the end of the frame, Instantiate).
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
        [NonSerialized] string objectName = string.Empty;
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object || other == null ? this == (Object)other : false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            return IsNull(x) && IsNull(y) || (object)x == (object)y && !IsNull(x);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return (T)Lifecycle.Clone(original);
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Scene.destroyQueue.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Only the warning for a non-root object is given, and the object stays where it is,
            // whereas Unity moves it into a separate scene that outlives scene loads.
            if (go != null && go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true;
        [NonSerialized] internal bool template;

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws a UnityException when
        /// the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool template)
        {
            this.name = name;
            this.template = template;
            // Every object gets a RectTransform as its first component, where Unity gives objects
            // outside the UI a plain Transform.
            AddRaw(typeof(RectTransform));
            if (!template)
            {
                Scene.roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeFlag && !template && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeFlag = value;
            Lifecycle.Changed(this, was);
        }

        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = AddRaw(typeof(T));
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.Wake();
            }
            return (T)c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var p = transform.parent; p != null && !includeInactive; p = p.parent)
            {
                if (!p.gameObject.activeFlag)
                {
                    return list.ToArray();
                }
            }
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeFlag)
            {
                return;
            }
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= Messages.Send(mb, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            foreach (var go in Scene.ActiveObjects())
            {
                var t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.name == parts[i]; i--)
                {
                    t = t.parent;
                }
                if (i < 0)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (this is MonoBehaviour mb && go.activeInHierarchy)
                {
                    if (value)
                    {
                        mb.Wake();
                    }
                    else
                    {
                        mb.Sleep();
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && go.activeInHierarchy; }
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
        }

        // Parents' positions plus the local one; rotation and scale do not move children.
        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>
        /// With worldPositionStays only the world position is restored afterwards, and rotation and
        /// scale keep their local values, whereas Unity also keeps the world rotation and scale.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p == parentT)
            {
                return;
            }
            var world = position;
            bool was = go.activeInHierarchy;
            Detach();
            parentT = p;
            if (p != null)
            {
                p.children.Add(this);
                Lifecycle.SetTemplate(go, p.go.template);
            }
            else if (!go.template)
            {
                Scene.roots.Add(go);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Lifecycle.Changed(go, was);
        }

        internal void Detach()
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
            }
            else
            {
                Scene.roots.Remove(go);
            }
            parentT = null;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        // Moves along the object's own axes (Space.Self), as Unity does.
        public void Translate(Vector3 v)
        {
            var q = rotation;
            float xx = q.x * q.x * 2, yy = q.y * q.y * 2, zz = q.z * q.z * 2, xy = q.x * q.y * 2, xz = q.x * q.z * 2, yz = q.y * q.z * 2;
            float wx = q.w * q.x * 2, wy = q.w * q.y * 2, wz = q.w * q.z * 2;
            position = position + new Vector3(
                (1 - yy - zz) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1 - xx - zz) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1 - xx - yy) * v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }

    // Activation, Destroy and Instantiate, as Unity runs them.
    internal static class Lifecycle
    {
        // Runs Awake/OnEnable or OnDisable when a change made go become active or inactive in the hierarchy.
        internal static void Changed(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (go.activeInHierarchy && !mb.destroyed)
                {
                    mb.Wake();
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.go.activeInHierarchy)
                {
                    Activate(child.go);
                }
            }
        }

        // go was active in the hierarchy and is not any more.
        internal static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.go.activeFlag)
                {
                    Deactivate(child.go);
                }
            }
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                mb.Sleep();
                Coroutines.StopAll(mb);
            }
        }

        internal static void SetTemplate(GameObject go, bool template)
        {
            go.template = template;
            foreach (var child in go.transform.children)
            {
                SetTemplate(child.go, template);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                go.transform.Detach();
                Dispose(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (c.go.activeInHierarchy)
                    {
                        mb.Sleep();
                    }
                    Dispose(mb);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Dispose(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray())
            {
                Dispose(child.go);
            }
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Dispose(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        static void Dispose(MonoBehaviour mb)
        {
            Coroutines.StopAll(mb);
            Scene.invokes.RemoveAll(i => i.owner == mb);
            if (mb.awoken)
            {
                Messages.Call(mb, "OnDestroy");
            }
        }

        // Copies a GameObject's hierarchy (or a component's) with new components; references inside
        // the copied hierarchy are pointed at their copies, as Unity does for a prefab.
        internal static Object Clone(Object original)
        {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = CopyTree(root, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, c.GetType(), map);
                }
            }
            clone.name = root.name + "(Clone)";
            clone.transform.localPosition = root.transform.position;
            clone.transform.localRotation = root.transform.rotation;
            Scene.roots.Add(clone);
            if (clone.activeInHierarchy)
            {
                Activate(clone);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true) { tag = src.tag, activeFlag = src.activeFlag };
            map[src] = dst;
            map[src.transform] = dst.transform;
            var st = (RectTransform)src.transform;
            var dt = (RectTransform)dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            dt.sizeDelta = st.sizeDelta;
            foreach (var c in src.components.Skip(1))
            {
                var copy = dst.AddRaw(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                }
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var childCopy = CopyTree(child.go, map);
                childCopy.transform.parentT = dt;
                dt.children.Add(childCopy.transform);
            }
            dst.template = false;
            return dst;
        }

        // Built-in components keep all their state; a script keeps its public fields of types Unity
        // serializes. Events and delegates are not copied.
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            bool builtIn = type.Assembly == typeof(Object).Assembly;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A script's non-public fields are skipped even where Unity would copy them
                    // because they carry [SerializeField], and UnityEvent fields are skipped
                    // although Unity copies their persistent listeners.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly && !builtIn || typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)
                        || !builtIn && !f.IsPublic || !builtIn && !Serializable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : o;
            }
            if (value is Array a)
            {
                var arr = (Array)a.Clone();
                for (int i = 0; i < arr.Length; i++)
                {
                    arr.SetValue(Remap(arr.GetValue(i), map), i);
                }
                return arr;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value != null && !value.GetType().IsValueType && !(value is string))
            {
                var type = value.GetType();
                var copy = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }
    }
}
