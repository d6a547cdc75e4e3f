// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): scenes come from the host's table (EngineHost.AddScene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
    }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data != null ? data.name : null; } }
        public int buildIndex { get { return data != null ? data.buildIndex : -1; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (data != null)
                foreach (GameObject g in Engine.LiveObjects()) if (g.rt.parentT == null && g.sceneData == data) roots.Add(g);
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene && (Scene)o == this; }
        public override int GetHashCode() { return data != null ? data.GetHashCode() : 0; }
    }

    public class SceneManager
    {
        internal sealed class Entry
        {
            public string name;
            public Action build;
        }

        sealed class Request
        {
            public int index;
            public LoadSceneMode mode;
            public AsyncOperation op;
            public int age;
        }

        internal static readonly SortedDictionary<int, Entry> table = new SortedDictionary<int, Entry>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Request> queue = new List<Request>();
        internal static SceneData active;
        static SceneData persistent;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData Persistent
        {
            get { return persistent ?? (persistent = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 }); }
        }

        internal static void Clear()
        {
            table.Clear();
            loaded.Clear();
            queue.Clear();
            active = persistent = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        public static Scene GetActiveScene() { return new Scene(active); }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in loaded) if (s.name == name) return new Scene(s);
            return new Scene(null);
        }

        static SceneData Find(Scene scene)
        {
            foreach (SceneData s in loaded) if (new Scene(s) == scene) return s;
            return null;
        }

        static int IndexOf(string sceneName)
        {
            foreach (KeyValuePair<int, Entry> e in table) if (e.Value.name == sceneName) return e.Key;
            return -1;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return Enqueue(sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Enqueue(IndexOf(sceneName), mode); }

        public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName)); }

        static AsyncOperation Enqueue(int index, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            queue.Add(new Request { index = index, mode = mode, op = op });
            return op;
        }

        // Loads reach 0.9 on the next frame and run a frame later (if activation is allowed).
        internal static void ProcessQueue()
        {
            while (queue.Count > 0)
            {
                Request r = queue[0];
                r.age++;
                if (r.age < 2 || !r.op.allowSceneActivation) { r.op.progress = 0.9f; return; }
                queue.RemoveAt(0);
                Load(r.index, r.mode);
                r.op.Finish();
            }
        }

        internal static void Load(int index, LoadSceneMode mode)
        {
            Entry entry;
            if (!table.TryGetValue(index, out entry))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in Engine.LiveObjects())
                    if (g.rt.parentT == null && g.sceneData != persistent && !g.destroyed) Engine.DestroyNow(g);
                foreach (SceneData gone in loaded.ToArray()) Drop(gone);
                Time.sinceLoad = 0;
            }
            SceneData s = new SceneData { name = entry.name, buildIndex = index };
            loaded.Add(s);
            SceneData prevBuilding = Engine.building;
            List<GameObject> prevBuilt = Engine.built, made = new List<GameObject>();
            Engine.building = s;
            Engine.built = made;
            Engine.suspend++;
            try { if (entry.build != null) entry.build(); }
            catch (Exception e) { Debug.LogException(e); }
            Engine.suspend--;
            Engine.building = prevBuilding;
            SceneData old = active;
            if (mode == LoadSceneMode.Single || active == null) active = s;
            Engine.EndBuild(made, prevBuilt);
            if (old != active && activeSceneChanged != null) Raise(() => activeSceneChanged(new Scene(old), new Scene(s)));
            if (sceneLoaded != null) Raise(() => sceneLoaded(new Scene(s), mode));
        }

        static void SetActive(SceneData s)
        {
            SceneData old = active;
            active = s;
            if (old != s && activeSceneChanged != null) Raise(() => activeSceneChanged(new Scene(old), new Scene(s)));
        }

        static bool Unload(Scene scene)
        {
            SceneData s = Find(scene);
            if (s == null) return false;
            foreach (GameObject g in Engine.LiveObjects())
                if (g.rt.parentT == null && g.sceneData == s && !g.destroyed) Engine.DestroyNow(g);
            Drop(s);
            // The last loaded scene can be unloaded too, which leaves no active scene, unlike
            // Unity, which refuses to unload the only loaded scene.
            if (active == s) SetActive(loaded.Count > 0 ? loaded[0] : null);
            return true;
        }

        // A handler's exception is logged, as the engine does.
        internal static void Raise(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Drop(SceneData s)
        {
            loaded.Remove(s);
            if (sceneUnloaded != null) Raise(() => sceneUnloaded(new Scene(s)));
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    internal static partial class Engine
    {
        internal static readonly List<Object> assets = new List<Object>();

        internal static Object MakeAsset(Type type, string name)
        {
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (Exception) { return null; }
            o.name = name;
            assets.Add(o);
            return o;
        }

        // Fills what a scene or prefab layout would hold: null serialized references get an object
        // of that type in the same scene, a new child carrying it, or a blank asset; strings, arrays,
        // lists and serializable classes get the engine's empty values.
        internal static void Fill(List<GameObject> made)
        {
            List<Component> level = new List<Component>();
            foreach (GameObject g in made) foreach (Component c in g.components) if (!IsEngineType(c.GetType())) level.Add(c);
            for (int depth = 0; level.Count > 0; depth++)
            {
                List<Component> next = new List<Component>();
                foreach (Component c in level) FillOne(c, made, depth < 2 ? next : null);
                level = next;
            }
        }

        internal static void InitSerialized(object target) { FillFields(target, null, null, null); }

        static void FillOne(Component c, List<GameObject> scope, List<Component> next)
        {
            FillFields(c, c.go, scope, next);
        }

        static void FillFields(object target, GameObject owner, List<GameObject> scope, List<Component> next)
        {
            foreach (FieldInfo f in Fields(target.GetType(), null))
            {
                if (IsEngineType(f.DeclaringType) || !Serialized(f) || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (!typeof(Object).IsAssignableFrom(t))
                {
                    if (!t.IsValueType && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(t);
                }
                else if (owner == null || next == null || t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                else if (t == typeof(GameObject)) v = Child(owner, f.Name);
                else if (typeof(Transform).IsAssignableFrom(t)) v = Child(owner, f.Name).transform;
                else if (typeof(Component).IsAssignableFrom(t))
                {
                    Component found = null;
                    if (!IsEngineType(t))
                        foreach (GameObject g in scope.ToArray())
                            if (!g.destroyed && (found = g.GetComponent(t)) != null) break;
                    if (found == null)
                    {
                        GameObject child = Child(owner, f.Name);
                        found = child.AddComponent(t);
                        scope.Add(child);
                        if (!IsEngineType(t)) next.Add(found);
                    }
                    v = found;
                }
                else v = MakeAsset(t, f.Name);
                if (v != null) f.SetValue(target, v);
            }
        }

        static GameObject Child(GameObject owner, string name)
        {
            GameObject g = new GameObject(name);
            g.rt.parentT = owner.rt;
            owner.rt.children.Add(g.rt);
            return g;
        }
    }
}
