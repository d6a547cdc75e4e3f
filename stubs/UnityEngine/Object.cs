// Stand-in for the Unity engine (UnityEngine.Object): names, instance ids, destroy-aware null checks, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }

        internal Object Copy()
        {
            Object o = (Object)MemberwiseClone();
            o.instanceId = ++nextId;
            o.name = name + "(Clone)";
            return o;
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object ? ReferenceEquals(this, other) : other == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, null, Quaternion.identity); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Engine.Clone(original, parent, worldPositionStays, null, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Engine.Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        // Destroyed at the end of the frame (or after t seconds of game time).
        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// allowDestroyingAssets is ignored, so any live object is destroyed at once; Unity refuses
        /// to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (Alive(obj)) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null) Engine.MakePersistent(go);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type, false)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T), false)) list.Add((T)o);
            return list.ToArray();
        }
    }

    internal static partial class Engine
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            // An object that is neither a GameObject nor a component is copied memberwise, a
            // shallow copy whose reference fields point at the same objects as the original's.
            if (src == null) return original.Copy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
            RectTransform t = root.rt;
            Vector3 wp = src.rt.position;
            Quaternion wr = src.rt.rotation;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
                if (worldStays) { t.position = wp; t.rotation = wr; }
            }
            else { t.localPos = wp; t.localRot = wr; }
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot; }
            SyncTree(root);
            return original is Component ? map[original] : root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name);
            g.selfActive = src.selfActive;
            g.layer = src.layer;
            RectTransform a = src.rt, b = g.rt;
            b.localPos = a.localPos; b.localRot = a.localRot; b.localScl = a.localScl;
            b.anchorMin = a.anchorMin; b.anchorMax = a.anchorMax; b.pivot = a.pivot; b.sizeDelta = a.sizeDelta;
            map[src] = g;
            map[a] = b;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                if (c is Behaviour) ((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
                g.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in a.children)
            {
                if (child.destroyed) continue;
                GameObject k = CopyTree(child.go, map, pairs);
                k.rt.parentT = b;
                b.children.Add(k.rt);
            }
            return g;
        }

        internal static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro";
        }

        // Fields the engine would serialize: public or [SerializeField], not static/readonly/[NonSerialized].
        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized || !SerializableType(f.FieldType, 0)) return false;
            if (f.IsPublic) return true;
            foreach (object a in f.GetCustomAttributes(false)) if (a.GetType().Name.StartsWith("SerializeField")) return true;
            return false;
        }

        static bool SerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || depth > 1) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType(), depth + 1);
            // Nested collections pass here: for int[][] the outer array checks int[] at depth 1
            // and that checks int at depth 2, which is primitive, so it counts as serialized,
            // unlike Unity, which serializes neither nested arrays nor nested lists.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0], depth + 1);
            // A type from another assembly counts only as a non-generic struct, with or without
            // [Serializable]; Unity needs [Serializable] on a custom struct and also serializes
            // custom classes that carry it.
            if (t.Assembly != typeof(Object).Assembly) return t.IsValueType && !t.IsGenericType;
            return t.IsValueType || IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // Project components: the serialized fields; engine stand-ins: all their fields.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType(), null))
                if (IsEngineType(f.DeclaringType) || Serialized(f))
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string) return v;
            Object o = v as Object;
            if (!ReferenceEquals(o, null)) { Object n; return map.TryGetValue(o, out n) ? n : o; }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            Delegate d = v as Delegate;
            if (d != null)
            {
                Delegate r = null;
                foreach (Delegate one in d.GetInvocationList())
                {
                    Object target = one.Target as Object, n;
                    // A listener with an argument (the host's lambda over the layout's objects) calls the copies, as a persistent call does.
                    if (one.Target != null && one.Target.GetType().Name.Contains("DisplayClass"))
                    {
                        object closure = RuntimeHelpers.GetUninitializedObject(one.Target.GetType());
                        foreach (FieldInfo f in Fields(closure.GetType(), null)) f.SetValue(closure, CopyValue(f.GetValue(one.Target), map, depth + 1));
                        r = Delegate.Combine(r, Delegate.CreateDelegate(t, closure, one.Method));
                        continue;
                    }
                    r = Delegate.Combine(r, !ReferenceEquals(target, null) && map.TryGetValue(target, out n) && !one.Method.IsStatic
                        ? Delegate.CreateDelegate(t, n, one.Method, false) ?? one : one);
                }
                return r;
            }
            if (depth > 4) return v;
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
                return l;
            }
            if (t.Assembly != typeof(Object).Assembly || !(IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false))) return v;
            object c = RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in Fields(t, null)) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
            return c;
        }
    }
}
