// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): data files from the Resources folder, prefabs from the host's table (EngineHost.AddPrefab), blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];

        public TextAsset() { }

        public string text { get { return Encoding.UTF8.GetString(data); } }

        internal static TextAsset FromFile(string file)
        {
            TextAsset t = new TextAsset();
            t.data = File.ReadAllBytes(file);
            if (t.data.Length >= 3 && t.data[0] == 0xEF && t.data[1] == 0xBB && t.data[2] == 0xBF) t.data = t.data[3..];
            t.name = Path.GetFileNameWithoutExtension(file);
            return t;
        }

        public override string ToString() { return text; }
    }

    public class Resources
    {
        static readonly string[] extensions = { "", ".txt", ".csv", ".json", ".bytes", ".xml", ".html", ".htm", ".yaml" };
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        internal static string Folder { get { return Path.Combine(Application.dataPath, "Bubble Shooter Original", "Resources"); } }

        internal static void Clear()
        {
            prefabs.Clear();
            templates.Clear();
            cache.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            o = Find(path, systemTypeInstance);
            if (o != null) cache[key] = o;
            return o;
        }

        static Object Find(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in extensions)
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return TextAsset.FromFile(file);
                }
            if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = Prefab(path, last);
                if (g != null) return type.IsInstanceOfType(g) ? g : g.GetComponent(type);
            }
            if (type == typeof(Object) || type.IsAbstract || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type)) return null;
            // Any other type whose asset is not found still comes back as a new blank object of
            // that type, named after the last path segment, unlike Unity, which returns null when
            // nothing exists at the path.
            return Engine.MakeAsset(type, last);
        }

        static GameObject Prefab(string path, string last)
        {
            GameObject g;
            if (templates.TryGetValue(path, out g) && g) return g;
            Func<GameObject> build;
            Type t;
            if (prefabs.TryGetValue(path, out build)) g = Engine.BuildPrefab(build);
            else if ((t = ComponentType(last)) != null) g = Engine.BuildPrefab(() => new GameObject(last, t));
            if (g != null) templates[path] = g;
            return g;
        }

        // A project MonoBehaviour named like the prefab.
        static Type ComponentType(string name)
        {
            Type found;
            if (componentTypes.TryGetValue(name, out found)) return found;
            List<Assembly> asms = new List<Assembly> { typeof(Object).Assembly };
            asms.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly a in asms)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition && !Engine.IsEngineType(t)) { found = t; break; }
                if (found != null) break;
            }
            componentTypes[name] = found;
            return found;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string dir = Path.Combine(Folder, path);
            // A path naming one file rather than a folder gives an empty array here, unlike Unity,
            // which then returns the assets in that file.
            if (!Directory.Exists(dir)) return list.ToArray();
            List<string> names = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
                if (!f.EndsWith(".meta")) names.Add(Path.GetFileNameWithoutExtension(f));
            names.Sort(StringComparer.Ordinal);
            foreach (string n in names)
            {
                T o = Load<T>(path.TrimEnd('/') + "/" + n);
                if (o != null && !list.Contains(o)) list.Add(o);
            }
            return list.ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (g.destroyed) continue;
                if (g is T) list.Add(g as T);
                foreach (Component c in g.components) if (c is T && !c.destroyed) list.Add(c as T);
            }
            foreach (Object o in Engine.assets) if (o is T && !o.destroyed && !list.Contains((T)o)) list.Add((T)o);
            foreach (Object o in cache.Values) if (o is T && !o.destroyed && !list.Contains((T)o)) list.Add((T)o);
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is freed, and the operation comes back already finished, unlike Unity, which
            // unloads unreferenced assets over later frames.
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }

    internal static partial class Engine
    {
        // Builds a prefab template: outside every scene, no lifecycle until instantiated.
        internal static GameObject BuildPrefab(Func<GameObject> build)
        {
            List<GameObject> prev = built, made = new List<GameObject>();
            SceneData scene = building;
            built = made;
            building = null;
            suspend++;
            GameObject root = null;
            try { root = build(); }
            catch (Exception e) { Debug.LogException(e); }
            suspend--;
            building = scene;
            if (root != null)
            {
                root = root.Root;
                root.template = true;
                root.sceneData = null;
            }
            EndBuild(made, prev);
            return root;
        }
    }
}
