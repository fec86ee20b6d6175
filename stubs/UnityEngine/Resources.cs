// Stand-in for UnityEngine (Unity's engine API): Resources. A TextAsset is read from a real file under
// <dataPath>/Resources; prefabs and art are not in the repo, so the rest are blank placeholders named after the path
// (a prefab with as much of its shape as a job needs where a "path.prefab.json" file gives it).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>Loads assets by path from the Resources folder.</summary>
    public sealed class Resources
    {
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>A TextAsset when a file exists at the path, else a placeholder GameObject (a prefab).</summary>
        public static Object Load(string path)
        {
            return Load(path, TextFile(path) != null ? typeof(TextAsset) : typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>
        /// A TextAsset from the file (null when there is none); a GameObject or component as a placeholder prefab
        /// (with the component on it); any other asset type as a blank object.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance == typeof(Object) ? (TextFile(path) != null ? typeof(TextAsset) : typeof(GameObject)) : systemTypeInstance;
            string key = Application.dataPath + "|" + path + "|" + type.FullName;
            Object asset;
            if (cache.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            if (type == typeof(TextAsset))
            {
                string file = TextFile(path);
                asset = file == null ? null : new TextAsset(File.ReadAllBytes(file));
            }
            else if (type == typeof(GameObject))
            {
                asset = Placeholder(path);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                var go = (GameObject)Load(path, typeof(GameObject));
                asset = go.GetComponent(type) ?? go.AddComponent(type);
            }
            else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                asset = (Object)Activator.CreateInstance(type);
            }
            if (asset != null)
            {
                asset.name = LastPart(path);
                cache[key] = asset;
            }
            return asset;
        }

        internal static void Clear()
        {
            cache.Clear();
        }

        /// <summary>
        /// A blank prefab: an asset object outside the scene that makes any child asked of it. Where a job needs more of
        /// the missing prefab, the file "path.prefab.json" beside the data files gives that much of it, as a tree of
        /// {"name", "tag", "active" (false: hidden at first), "collider" (true: takes the touches), "over" (the sibling that
        /// the collider lies over alone, a mask over a button), "components" (the names of the game's scripts that it holds, or
        /// {name: {field: value, ...}}: a script or control with the fields that the prefab sets), "children" (in order)}.
        /// </summary>
        internal static GameObject Placeholder(string path)
        {
            var go = new GameObject(LastPart(path), true);
            go.placeholder = true;
            string shape = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path + ".prefab.json");
            if (File.Exists(shape))
            {
                Shape(go, JObject.Parse(File.ReadAllText(shape)));
            }
            return go;
        }

        static void Shape(GameObject go, JObject node)
        {
            go.tag = (string)node["tag"] ?? go.tag;
            go.activeSelfValue = (bool?)node["active"] ?? true;
            if ((bool?)node["collider"] == true)
            {
                go.AddComponent<BoxCollider>().over = node["over"] == null ? null : go.transform.parent.Find((string)node["over"]).gameObject;
            }
            foreach (JToken component in node["components"] ?? new JArray())
            {
                JProperty fields = component is JObject ? (JProperty)component.First : null;
                Component added = go.AddComponent(ScriptType(fields == null ? (string)component : fields.Name));
                if (fields != null)
                {
                    JsonConvert.PopulateObject(fields.Value.ToString(), added);
                }
            }
            foreach (JObject child in node["children"] ?? new JArray())
            {
                Shape(go.transform.Find((string)child["name"]).gameObject, child);
            }
        }

        /// <summary>A script's class by its name, from the loaded assemblies (the game's)</summary>
        static Type ScriptType(string name)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            throw new ArgumentException("no script " + name);
        }

        static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        static string TextFile(string path)
        {
            string baseName = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path);
            foreach (string ext in textExtensions)
            {
                if (File.Exists(baseName + ext))
                {
                    return baseName + ext;
                }
            }
            return null;
        }
    }
}
