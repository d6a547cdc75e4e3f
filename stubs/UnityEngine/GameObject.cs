// Stand-in for the Unity engine (UnityEngine.GameObject): activation, components, tags, scenes, Find and messages.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rt;
        internal bool selfActive = true;
        internal bool template;          // root of a prefab tree: never active, no lifecycle
        internal SceneData sceneData;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a new object a plain
            // Transform unless a RectTransform is asked for.
            rt = new RectTransform();
            rt.go = this;
            this.components.Add(rt);
            Engine.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return rt; } }
        public int layer { get; set; }
        public bool activeSelf { get { return selfActive; } }
        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy { get { return ActiveChain && !rt.root.go.template; } }

        // Active up the parent chain (a prefab template counts as active for lookups).
        internal bool ActiveChain
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = rt; t != null; t = t.parentT) if (!t.go.selfActive) return false;
                return true;
            }
        }

        internal GameObject Root { get { return rt.root.go; } }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            selfActive = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return rt;
            foreach (object a in componentType.GetCustomAttributes(true))
                if (a.GetType().Name.StartsWith("RequireComponent"))
                    foreach (FieldInfo f in a.GetType().GetFields())
                        if (f.FieldType == typeof(Type) && f.GetValue(a) != null && GetComponent((Type)f.GetValue(a)) == null) AddComponent((Type)f.GetValue(a));
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            Engine.InitSerialized(c);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T && Alive(c)) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && Alive(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (Component c in Collect(type, includeInactive)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            foreach (Component c in Collect(typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = rt; t != null; t = t.parent)
            {
                if (!t.go.ActiveChain) continue;
                Component c = t.go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        // Depth-first, this object first, as the engine orders them.
        internal List<Component> Collect(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInto(type, includeInactive, list);
            return list;
        }

        void CollectInto(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !ActiveChain) return;
            foreach (Component c in components) if (type.IsInstanceOfType(c) && Alive(c)) list.Add(c);
            foreach (Transform child in rt.children) child.go.CollectInto(type, includeInactive, list);
        }

        // Calls the named method on every MonoBehaviour of this object (with the argument if it takes one).
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && Alive(c)) Engine.CallByName((MonoBehaviour)c, methodName, value, false);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int cut = path.IndexOf('/');
                foreach (GameObject g in Engine.LiveObjects())
                    if (g.rt.parent == null && g.activeInHierarchy && g.name == path.Substring(0, cut))
                    {
                        Transform t = g.rt.Find(path.Substring(cut + 1));
                        if (t != null && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (GameObject g in Engine.LiveObjects()) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
