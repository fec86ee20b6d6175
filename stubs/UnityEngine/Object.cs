// Stand-in for UnityEngine (Unity's engine API): Object (null semantics of destroyed objects, Instantiate, Destroy,
// DontDestroyOnLoad, FindObjectsOfType) and the asset types, which are blank placeholders except TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return exists != null; }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            return (other == null || o != null) && this == o;
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        /// <summary>Keeps a root object (or the root object of a component) alive across SceneManager.LoadScene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null)
            {
                go.keepOnLoad = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            GameObject[] active = Engine.LiveObjects().Where(g => g.activeInHierarchy).ToArray();
            return active.OfType<T>()
                .Concat(active.SelectMany(g => g.components.Where(c => !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled))).OfType<T>())
                .ToArray();
        }
    }

    /// <summary>Copies objects as Instantiate does: a GameObject with all its children and components.</summary>
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // Assets that are neither a GameObject nor a Component get a shallow memberwise
                // copy here, so their list and array fields stay shared with the original; Unity
                // instead copies the serialized data of such an asset.
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            Engine.Refresh(clone);
            return go != null ? clone : map[comp];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.activeSelfValue = source.activeSelf;
            copy.placeholder = source.placeholder;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                var b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)cc).enabledValue = b.enabledValue;
                }
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields that Unity would serialize: all fields of the stand-ins' own classes, and of the game's
        /// classes the public ones and those marked [SerializeField]. References into the cloned tree are remapped.
        /// </summary>
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool ours = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!ours && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (depth > 7)
            {
                return value;
            }
            Type type = value.GetType();
            Array array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            var dictionary = value as IDictionary;
            // Unity does not serialize dictionaries, so its clones do not get their entries; this
            // stub copies each entry into a new dictionary of the same type, remapping the values
            // but not the keys.
            if (dictionary != null && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary)
                {
                    copy[entry.Key] = CopyValue(entry.Value, map, depth + 1);
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null
                && type.Namespace != "System" && !(type.Namespace ?? "").StartsWith("System."))
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, type, map);
                return copy;
            }
            return value;
        }
    }

    /// <summary>A ScriptableObject: a plain data object.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Unity's CreateInstance also calls the new object's Awake and OnEnable; this stub
            // only runs the constructor (non-public ones too), so neither is called.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    /// <summary>Marks a private field as serialized (copied by Instantiate).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>A text or binary resource file.</summary>
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0])
        {
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? ""))
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes { get { return (byte[])data.Clone(); } }

        public string text { get { return Engine.DecodeText(data); } }

        public override string ToString() { return text; }
    }

    /// <summary>A font (blank placeholder).</summary>
    public sealed class Font : Object
    {
    }

    /// <summary>A material (blank placeholder).</summary>
    public class Material : Object
    {
    }

    /// <summary>A texture (blank placeholder).</summary>
    public class Texture : Object
    {
    }

    /// <summary>A sprite (blank placeholder).</summary>
    public class Sprite : Object
    {
    }

    /// <summary>An audio clip (blank placeholder: nothing is heard).</summary>
    public sealed class AudioClip : Object
    {
    }

    /// <summary>An asset bundle; each asset asked of it is a placeholder GameObject named after it.</summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Unlike Unity, whose LoadAsset gives null for a name the bundle does not hold, this stub
        /// makes a placeholder GameObject for any name and caches it until Unload; a cached asset
        /// that was destroyed is replaced by a fresh placeholder.
        /// </summary>
        public Object LoadAsset(string name)
        {
            Object asset;
            if (!loaded.TryGetValue(name, out asset) || asset == null)
            {
                asset = Resources.Placeholder(name);
                loaded[name] = asset;
            }
            return asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loaded.Values)
                {
                    asset.destroyed = true;
                }
            }
            loaded.Clear();
        }
    }
}
