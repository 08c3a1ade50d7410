// Stand-in for UnityEngine.Object: identity, destroyed-equals-null, Destroy at the end of the
// frame, DontDestroyOnLoad, Instantiate (deep clone with references remapped) and FindObjectOfType.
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
        [NonSerialized] private string _name;
        [NonSerialized] private static int _nextId;
        [NonSerialized] private readonly int _id = ++_nextId;

        public virtual string name { get { return _name; } set { _name = value; } }

        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return _id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity keeps only root GameObjects, or components on them, across scene loads and
            // warns for anything else; this stub moves the whole tree from its root, so a child
            // also makes its root survive.
            if (go != null) go.transform.root.gameObject.MoveToScene(Engine.DontDestroyScene);
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.LiveObjects().SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        /// <summary>
        /// worldPositionStays is ignored and the clone always keeps its local values under the
        /// parent, as Unity does when it is false; Unity keeps the world position when it is true.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object { return (T)Clone(original, parent, null); }

        /// <summary>
        /// The rotation is ignored; the position is applied after parenting, as a world position.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object { return (T)Clone(original, parent, position); }

        // Deep clone of the original's GameObject tree: new components run their field initializers,
        // then serialized fields are copied with every reference into the tree pointed at the copy.
        static Object Clone(Object original, Transform parent, Vector3? position)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            // An Object that is neither a GameObject nor a Component comes back as the same
            // instance, where Unity would return a copy.
            if (srcRoot == null) return original;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            Engine.suspendAwake++;
            GameObject root;
            try
            {
                root = CloneTree(srcRoot, map, made);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            }
            finally { Engine.suspendAwake--; }
            root.name = srcRoot.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            foreach (var go in made) go.MoveToScene(parent != null ? parent.gameObject.sceneRef : Engine.ActiveSceneRef);
            Engine.WakeTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
        {
            var copy = new GameObject(src.name, true);
            copy.activeSelfField = src.activeSelf;
            made.Add(copy);
            map[src] = copy;
            map[src.transform] = copy.transform;
            CopyFields(src.transform, copy.transform, map);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                map[c] = copy.AddComponentInternal(c.GetType());
            }
            foreach (Transform child in src.transform)
                CloneTree(child.gameObject, map, made).transform.SetParentRaw(copy.transform);
            return copy;
        }

        static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == EngineAssembly) yield return f;
                }
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string s: return s;
                // Delegates are copied with their targets remapped into the clone; Unity does not
                // serialize delegate fields, so its clone keeps whatever the field initializers
                // set.
                case Delegate d: return RemapDelegate(d, map);
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) copy.Add(Remap(item, map));
                    return copy;
                case Events.UnityEventBase e: return e.CloneRemapped(x => Remap(x, map));
            }
            // Other reference values, such as instances of plain serializable classes or
            // dictionaries, end up shared by the original and the clone; Unity copies serializable
            // class fields by value and leaves dictionaries at their initializer values.
            return value;
        }

        internal static Delegate RemapDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            var parts = d.GetInvocationList();
            Delegate result = null;
            foreach (var p in parts)
            {
                var target = p.Target is Object o && map.TryGetValue(o, out var m) ? m : p.Target;
                var nd = ReferenceEquals(target, p.Target) ? p : Delegate.CreateDelegate(p.GetType(), target, p.Method);
                result = Delegate.Combine(result, nd);
            }
            return result;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
