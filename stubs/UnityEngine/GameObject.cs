// Stand-in for UnityEngine (Unity's engine API): GameObject, Component and Transform, the object hierarchy.
// Placeholder objects (prefabs from Resources.Load, their clones) make any child that Transform.Find asks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An object of the scene: a name, a Transform and components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool asset;
        internal bool placeholder;
        internal bool keepOnLoad;
        readonly Transform transformValue;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>An asset object (a prefab) is outside the scene: it is not found, updated or awoken.</summary>
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transformValue = new Transform();
            Attach(transformValue);
            if (!asset)
            {
                Engine.Register(this);
            }
        }

        public Transform transform { get { return transformValue; } }

        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return tagValue; }
            // Any string is accepted as a tag; Unity throws for a tag that is not defined in the
            // project.
            set { tagValue = value; }
        }

        /// <summary>
        /// Any int is kept; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                return !asset && !destroyed && activeSelfValue
                    && ((object)transformValue.parentValue == null || transformValue.parentValue.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// A tag that is not defined simply gives false here; Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return tagValue == tag; }

        public void SetActive(bool value)
        {
            if (value != activeSelfValue)
            {
                activeSelfValue = value;
                Engine.Refresh(this);
            }
        }

        internal void Attach(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null && !asset)
            {
                Engine.Register(mb);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Adds a component; Awake and OnEnable run at once if the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null)
            {
                // as Unity: an error in the log, nothing added
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (activeInHierarchy)
            {
                Engine.Refresh(c);
            }
            return c;
        }

        /// <summary>
        /// The component of the given type; one of the stand-ins' own types (engine, NGUI, Spine, ...) is added on first
        /// ask, as the missing prefab would have held it. A game class is only found if it was added.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            // Unity returns null for a component the object lacks. Here a missing component of one
            // of the stubs' own concrete types is created and added instead, even on an inactive
            // object.
            if (type.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform)
                && !destroyed)
            {
                return AddComponent(type);
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeSelfValue)
            {
                return;
            }
            found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.transformValue.children.ToArray())
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; t != null; t = t.parentValue)
            {
                // Components on inactive objects are returned here too, while Unity's overload
                // without includeInactive skips inactive parents.
                T c = t.gameObject.components.Where(x => !x.destroyed).OfType<T>().FirstOrDefault();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        /// <summary>Calls the method of that name (with the value, or without an argument) on each script of an active object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(x => !x.destroyed).ToArray())
                {
                    System.Reflection.MethodInfo m = Engine.FindMethod(b.GetType(), methodName, 1) ?? Engine.FindMethod(b.GetType(), methodName, 0);
                    if (m != null)
                    {
                        received = true;
                        Engine.Invoke(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>The first active object with that name; a name with '/' is a path from a root object.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.RootObjects())
                {
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = parts.Length > 1 ? root.transform.FindExisting(parts[1]) : root.transform;
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.LiveObjects().FirstOrDefault(g => g.tagValue == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.LiveObjects().Where(g => g.tagValue == tag && g.activeInHierarchy).ToArray();
        }
    }

    /// <summary>Base of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }

        public Transform transform { get { return gameObjectValue.transform; } }

        public override string name
        {
            get { return (object)gameObjectValue != null ? gameObjectValue.name : base.name; }
            set
            {
                if ((object)gameObjectValue != null)
                {
                    gameObjectValue.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObjectValue.tag; }
            set { gameObjectValue.tag = value; }
        }

        public bool CompareTag(string tag) { return gameObjectValue.CompareTag(tag); }

        public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }

        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }

        public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }

        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
    }

    /// <summary>Whether SendMessage logs an error when no script has the method.</summary>
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    /// <summary>Coordinate space for Transform.Translate.</summary>
    public enum Space
    {
        World,
        Self
    }

    /// <summary>Position, rotation and scale of an object, and its place in the hierarchy (enumerates its children).</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPositionValue = Vector3.zero;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotationValue.eulerAngles; }
            set { localRotationValue = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = (object)parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = (object)parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return (object)parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRotationValue * Vector3.Scale(localScaleValue, p) + localPositionValue;
            return (object)parentValue == null ? v : parentValue.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRotationValue) * (((object)parentValue == null ? p : parentValue.InverseTransformPoint(p)) - localPositionValue);
            return new Vector3(Divide(v.x, localScaleValue.x), Divide(v.y, localScaleValue.y), Divide(v.z, localScaleValue.z));
        }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return (object)parentValue == null ? this : parentValue.root; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == parentValue || (object)parent == this)
            {
                return;
            }
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            if ((object)parentValue != null)
            {
                Engine.RemoveSame(parentValue.children, this);
            }
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                localScaleValue = new Vector3(Divide(s.x, ps.x), Divide(s.y, ps.y), Divide(s.z, ps.z));
            }
            Engine.Refresh(gameObject);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// A root transform gives 0 here, while Unity gives its index among the scene's root
        /// objects.
        /// </summary>
        public int GetSiblingIndex() { return (object)parentValue == null ? 0 : parentValue.children.FindIndex(x => ReferenceEquals(x, this)); }

        /// <summary>
        /// The child at the path ("a/b/c"); on a placeholder object (the prefab is not in the repo) the missing
        /// children on the way are made, as the prefab would have held them.
        /// </summary>
        public Transform Find(string n) { return Find(n, true); }

        /// <summary>The old name of Find.</summary>
        public Transform FindChild(string n) { return Find(n, true); }

        internal Transform FindExisting(string n) { return Find(n, false); }

        Transform Find(string n, bool create)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (next == null)
                {
                    // Unity returns null for a missing child. Here, on a placeholder, each missing
                    // part of the path is made as a new placeholder child. It takes the parent's
                    // layer and asset flag and keeps a default local transform.
                    if (!create || !t.gameObject.placeholder)
                    {
                        return null;
                    }
                    var child = new GameObject(part, t.gameObject.asset);
                    child.placeholder = true;
                    child.layer = t.gameObject.layer;
                    next = child.transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t;
        }

        /// <summary>Enumerates the children (a copy, so they may be destroyed or moved meanwhile).</summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
