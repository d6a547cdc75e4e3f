// Stand-in for the Unity engine's player: the host API (scene/prefab/clip tables, stepping frames, input) and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static void AddScene(int buildIndex, string name, Action build) { SceneManager.table[buildIndex] = new SceneManager.Entry { name = name, build = build }; }

        // The builder is called once, on the first load, to make the template.
        public static void AddPrefab(string resourcesPath, Func<GameObject> build) { Resources.prefabs[resourcesPath] = build; }

        public static void AddClipEvent(string state, string method, object argument, float delay) { Animator.clipEvents.Add(new Animator.ClipEvent { state = state, method = method, argument = argument, delay = delay }); }

        // A clip's m_IsActive curve: at delay the child at path is set active or not.
        public static void AddClipCurve(string state, string path, bool active, float delay) { Animator.clipEvents.Add(new Animator.ClipEvent { state = state, path = path, argument = active, delay = delay }); }

        public static void Start(int scene = 0) { SceneManager.Load(scene, LoadSceneMode.Single); }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Engine.Frame(); }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Engine.Frame();
            }
            return done();
        }

        public static void PressKey(KeyCode key) { Input.pending.Add(key); }
        // From the next frame the mouse is pressed at from, held while it moves to to over the frames, and released after.
        public static void DragMouse(Vector3 from, Vector3 to, int frames)
        {
            for (int i = 0; i <= frames; i++) Input.drag.Enqueue(Vector3.Lerp(from, to, (float)i / frames));
        }
        public static void ClickGUI(string label) { GUI.pendingClick = label; }
        // The field-th TextField drawn in the next OnGUI pass returns text.
        public static void TypeGUI(string text, int field = 0) { GUI.pendingText = text; GUI.pendingField = field; }

        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused, true); }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            foreach (GameObject g in Engine.objects.ToArray()) if (g.rt.parentT == null) Engine.DestroyNow(g);
            Engine.Clear();
            SceneManager.Clear();
            Resources.Clear();
            Animator.Clear();
            Input.Clear();
            GUI.Clear();
            Time.Clear();
            PlayerPrefs.Reload();
        }
    }

    internal static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        internal static List<GameObject> built;    // objects made while a scene or prefab is built
        internal static int suspend;
        internal static SceneData building;

        internal static SceneData CurrentScene { get { return suspend > 0 ? building : SceneManager.active; } }

        internal static void Clear()
        {
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            invokes.Clear();
            assets.Clear();
            built = null;
            suspend = 0;
            building = null;
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            g.sceneData = CurrentScene;
            if (built != null) built.Add(g);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed && !g.rt.root.go.template) yield return g;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        // ---- the frame ----

        internal static void Frame()
        {
            // This frame has no physics step, so FixedUpdate is never called, unlike Unity's
            // player loop, which runs it between frames.
            Time.Advance();
            Input.BeginFrame();
            SceneManager.ProcessQueue();
            foreach (Behaviour b in Behaviours())
                if (b.live && !b.started && !b.destroyed) { b.started = true; Call(b, "Start", null, 0); }
            foreach (Behaviour b in Behaviours()) if (b.live && b.started) Call(b, "Update", null, 0);
            RunInvokes();
            RunCoroutines(false);
            Animator.RunEvents();
            foreach (Behaviour b in Behaviours()) if (b.live && b.started) Call(b, "LateUpdate", null, 0);
            GUI.BeginPass();
            foreach (Behaviour b in Behaviours()) if (b.live && b.started) Call(b, "OnGUI", null, 0);
            GUI.EndPass();
            RunCoroutines(true);
            RunDestroys();
        }

        static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject g in objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components) if (c is Behaviour) list.Add((Behaviour)c);
            return list;
        }

        internal static void Broadcast(string method, object arg, bool oneArg)
        {
            foreach (Behaviour b in Behaviours()) if (b.live) Call(b, method, arg, oneArg ? 1 : 0);
        }

        // ---- lifecycle ----

        internal static void Sync(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || suspend > 0 || b.destroyed) return;
            bool active = c.go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null, 0);
                if (b.destroyed) return;
                active = c.go.activeInHierarchy;
            }
            bool want = active && b.enabled;
            if (want && !b.live) { b.live = true; Call(b, "OnEnable", null, 0); }
            else if (!want && b.live) { b.live = false; Call(b, "OnDisable", null, 0); }
            if (!active && b is MonoBehaviour) StopCoroutines((MonoBehaviour)b, null);
        }

        internal static void SyncTree(GameObject g)
        {
            if (suspend > 0 || g.destroyed) return;
            foreach (Component c in g.components.ToArray()) Sync(c);
            foreach (Transform t in g.rt.children.ToArray()) SyncTree(t.go);
        }

        // Ends a build: fills the layout, then Awake/OnEnable for what was made.
        internal static void EndBuild(List<GameObject> made, List<GameObject> prev)
        {
            built = prev;
            if (prev != null) prev.AddRange(made);
            suspend++;
            try { Fill(made); }
            finally { suspend--; }
            if (suspend > 0) return;
            foreach (GameObject g in made) SyncTree(g);
        }

        // ---- reflection calls ----

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        // The most-derived method of that name (any access) with argc parameters (-1: none or one).
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name + argc);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && (argc < 0 ? n <= 1 : n == argc)) { found = m; if (n == 0 || argc >= 0) break; }
                }
            methods[key] = found;
            return found;
        }

        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); }
            catch (ArgumentException e) { Debug.LogException(e, target as Object); }
            return null;
        }

        internal static void Call(Behaviour b, string name, object arg, int argc)
        {
            MethodInfo m = FindMethod(b.GetType(), name, argc);
            if (m == null) return;
            object r = Invoke(b, m, arg);
            // Any message that returns an IEnumerator is started as a coroutine, Update and Awake
            // included, whereas Unity rejects Update and Awake as coroutines.
            if (r is IEnumerator && b is MonoBehaviour && !b.destroyed) StartCoroutine((MonoBehaviour)b, (IEnumerator)r);
        }

        // A plain call on a non-component object (a ScriptableObject's Awake/OnEnable).
        internal static void CallPlain(object o, string name)
        {
            MethodInfo m = null;
            for (Type t = o.GetType(); m == null && t != null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null) Invoke(o, m, null);
        }

        // Invoke and SendMessage: by name, with or without the argument.
        internal static object CallByName(MonoBehaviour b, string name, object arg, bool logMissing)
        {
            MethodInfo m = FindMethod(b.GetType(), name, -1);
            if (m == null)
            {
                if (logMissing) Debug.LogError("Method " + b.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Invoke(b, m, arg);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object o, float delay) { doomed.Add(new KeyValuePair<Object, double>(o, Time.t + delay)); }

        static void RunDestroys()
        {
            for (int i = 0; i < doomed.Count; i++)
            {
                if (doomed[i].Value > Time.t + 1e-6) continue;
                Object o = doomed[i].Key;
                doomed.RemoveAt(i--);
                if (Object.Alive(o)) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            GameObject g = o as GameObject;
            Component c = o as Component;
            if (g != null)
            {
                DisableTree(g);
                DestroyTree(g);
                if (g.rt.parentT != null) g.rt.parentT.children.Remove(g.rt);
            }
            else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (c != null)
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.live) { b.live = false; Call(b, "OnDisable", null, 0); }
                if (b != null && b.awoken) Call(b, "OnDestroy", null, 0);
                c.destroyed = true;
                if (c.go != null) c.go.components.Remove(c);
                if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c, null); CancelInvoke((MonoBehaviour)c, null); }
            }
            else o.destroyed = true;
        }

        static void DisableTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.live) { b.live = false; Call(b, "OnDisable", null, 0); }
            }
            foreach (Transform t in g.rt.children.ToArray()) DisableTree(t.go);
        }

        static void DestroyTree(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Component c in g.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken && !b.destroyed) Call(b, "OnDestroy", null, 0);
                if (c is MonoBehaviour) { StopCoroutines((MonoBehaviour)c, null); CancelInvoke((MonoBehaviour)c, null); }
            }
            foreach (Transform t in g.rt.children.ToArray()) DestroyTree(t.go);
            foreach (Component c in g.components) c.destroyed = true;
            g.destroyed = true;
            objects.Remove(g);
        }

        internal static void MakePersistent(GameObject g)
        {
            if (g.rt.parentT != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            g.sceneData = SceneManager.Persistent;
        }
    }
}
