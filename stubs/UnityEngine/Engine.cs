// Stand-in for UnityEngine (Unity's engine API): Engine plays the engine's main loop (frames, script life, coroutines,
// invokes, destroys, scene loads) for the player and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Plays the engine's main loop. Each Frame() advances the game time by DeltaTime and runs, in order: Start of
    /// new scripts, FixedUpdate, Update, due invokes, coroutines, LateUpdate, end-of-frame coroutines, due destroys,
    /// a pending scene load. Frames run on one thread.
    /// </summary>
    public static class Engine
    {
        /// <summary>Game seconds per frame.</summary>
        public const float DeltaTime = 1f / 30f;

        static readonly object gate = new object();
        static readonly object logGate = new object();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingScene;

        internal static float time;
        internal static int frameCount;
        internal static string activeScene = "";
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        internal static bool mouseDown;
        internal static Vector3 mousePosition;
        static bool nextTap;
        static Vector3 nextTapPosition;

        class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Repeat;
        }

        /// <summary>Application.dataPath: the game's Assets folder (src/Assets).</summary>
        public static string DataPath { get; set; } = FindDataPath();

        /// <summary>Application.persistentDataPath: a writable folder.</summary>
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");

        /// <summary>
        /// The screen size stays at 1080 by 1920 unless a caller sets it, where Unity's
        /// Screen.width and Screen.height report the real display or window size and follow
        /// resizes.
        /// </summary>
        public static int ScreenWidth { get; set; } = 1080;

        public static int ScreenHeight { get; set; } = 1920;

        /// <summary>SystemInfo.deviceUniqueIdentifier.</summary>
        public static string DeviceUniqueIdentifier { get; set; } = Hex(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)));

        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Where Debug writes the game's log lines (standard output when null).</summary>
        public static TextWriter Log { get; set; }

        static string FindDataPath()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(Path.Combine(d.FullName, "src"), "Assets");
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return Directory.GetCurrentDirectory();
        }

        static string Hex(byte[] bytes) { return string.Concat(bytes.Select(b => b.ToString("x2"))); }

        /// <summary>Runs one frame of the main loop.</summary>
        public static void Frame()
        {
            keysDown = nextKeys;
            nextKeys = new HashSet<KeyCode>();
            mouseDown = nextTap;
            if (nextTap)
            {
                mousePosition = nextTapPosition;
            }
            nextTap = false;
            // Game time grows by a fixed 1/30 s times timeScale per frame, whatever the wall-clock
            // time, unlike Unity, where Time.time follows the real frame duration; with timeScale
            // 0.5 each frame adds about 0.0167 s.
            time += DeltaTime * Time.timeScale;
            frameCount++;

            RunStarts();
            // FixedUpdate runs exactly once per frame, just before Update, whereas Unity runs it
            // on its own fixed timestep, zero or several times per rendered frame.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Call(b, "FixedUpdate");
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Call(b, "LateUpdate");
                }
            }
            RunCoroutines(true);
            RunDestroys();
            // A LoadScene call made during this frame takes effect at its very end, after due
            // destroys, whereas Unity completes a non-async load in the following frame;
            // sceneLoaded therefore fires before the next Frame() starts.
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
        }

        /// <summary>Clears everything: objects (without callbacks), coroutines, invokes, time, input, scene handlers, loaded resources.</summary>
        public static void Reset()
        {
            lock (gate)
            {
                foreach (GameObject go in objects)
                {
                    go.destroyed = true;
                    foreach (Component c in go.components)
                    {
                        c.destroyed = true;
                    }
                }
                objects.Clear();
                behaviours.Clear();
            }
            coroutines.Clear();
            destroys.Clear();
            invokes.Clear();
            pendingScene = null;
            activeScene = "";
            time = 0f;
            frameCount = 0;
            Time.timeScale = 1f;
            keysDown.Clear();
            nextKeys.Clear();
            mouseDown = nextTap = false;
            mousePosition = Vector3.zero;
            QuitRequested = false;
            SceneManager.ClearHandlers();
            Resources.Clear();
        }

        /// <summary>Input for the next frame: the key goes down (GetKeyDown), and up the frame after.</summary>
        public static void PressKey(KeyCode key) { nextKeys.Add(key); }

        /// <summary>Input for the next frame: a touch / left click at the screen position, released the frame after.</summary>
        public static void Tap(Vector3 screenPosition)
        {
            nextTap = true;
            nextTapPosition = screenPosition;
        }

        /// <summary>The root objects of the scene, in creation order.</summary>
        public static GameObject[] RootObjects()
        {
            return LiveObjects().Where(g => g.transform.parent == null).ToArray();
        }

        /// <summary>The object's path from its root, names joined by '/'.</summary>
        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        internal static GameObject[] LiveObjects()
        {
            lock (gate)
            {
                return objects.ToArray();
            }
        }

        static MonoBehaviour[] Behaviours()
        {
            lock (gate)
            {
                return behaviours.ToArray();
            }
        }

        internal static void Register(GameObject go)
        {
            lock (gate)
            {
                objects.Add(go);
            }
        }

        internal static void Register(MonoBehaviour b)
        {
            lock (gate)
            {
                behaviours.Add(b);
            }
        }

        static void RunStarts()
        {
            while (true)
            {
                MonoBehaviour[] pending = Behaviours().Where(b => !b.started && !b.destroyed && b.isActiveAndEnabled).ToArray();
                if (pending.Length == 0)
                {
                    return;
                }
                foreach (MonoBehaviour b in pending)
                {
                    if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
            }
        }

        // ---- script callbacks

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameterCount;
            lock (methods)
            {
                MethodInfo found;
                if (!methods.TryGetValue(key, out found))
                {
                    for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                    {
                        found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                    }
                    methods[key] = found;
                }
                return found;
            }
        }

        static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            if (m != null)
            {
                var routine = Invoke(b, m, null) as IEnumerator;
                if (routine != null && name == "Start")
                {
                    StartCoroutine(b, routine);
                }
            }
        }

        /// <summary>Calls a script's method; an exception is logged (as Unity does) and the frame goes on.</summary>
        internal static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Brings the scripts of the object and its children in line with their active/enabled state.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>Awake once the object is active; OnEnable/OnDisable as active-and-enabled changes.</summary>
        internal static void Refresh(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.destroyed)
            {
                return;
            }
            var mb = b as MonoBehaviour;
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                if (mb != null)
                {
                    Call(mb, "Awake");
                }
            }
            bool on = !b.destroyed && b.enabledValue && b.gameObject.activeInHierarchy;
            if (on != b.onEnabled)
            {
                b.onEnabled = on;
                if (mb != null)
                {
                    Call(mb, on ? "OnEnable" : "OnDisable");
                }
            }
            if (mb != null && !mb.gameObject.activeInHierarchy)
            {
                StopCoroutines(mb, x => true);
            }
        }

        // ---- destroying

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        static void RunDestroys()
        {
            KeyValuePair<Object, float>[] due = destroys.Where(d => d.Value <= time + 1e-4f).ToArray();
            destroys.RemoveAll(d => d.Value <= time + 1e-4f);
            foreach (KeyValuePair<Object, float> d in due)
            {
                DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            var go = obj as GameObject;
            var comp = obj as Component;
            if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (go == null && comp == null)
            {
                obj.destroyed = true;
                return;
            }
            var all = new List<Component>();
            var tree = new List<GameObject>();
            if ((object)go != null)
            {
                Collect(go, tree);
                all.AddRange(tree.SelectMany(g => g.components));
            }
            else
            {
                all.Add(comp);
            }
            foreach (Behaviour b in all.OfType<Behaviour>().Where(b => b.onEnabled).ToArray())
            {
                b.onEnabled = false;
                if (b is MonoBehaviour)
                {
                    Call((MonoBehaviour)b, "OnDisable");
                }
            }
            foreach (MonoBehaviour b in all.OfType<MonoBehaviour>().Where(b => b.awoken).ToArray())
            {
                Call(b, "OnDestroy");
            }
            lock (gate)
            {
                foreach (Component c in all)
                {
                    c.destroyed = true;
                    var mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        StopCoroutines(mb, x => true);
                        CancelInvokes(mb, null);
                    }
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                }
                behaviours.RemoveAll(b => b.destroyed);
                objects.RemoveAll(g => g.destroyed);
            }
            if ((object)go != null)
            {
                if ((object)go.transform.parentValue != null)
                {
                    RemoveSame(go.transform.parentValue.children, go.transform);
                }
            }
            else
            {
                RemoveSame(comp.gameObject.components, comp);
            }
        }

        /// <summary>Removes this very item (a destroyed Object equals every other destroyed one).</summary>
        internal static void RemoveSame<T>(List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, tree);
            }
        }

        // ---- scenes

        internal static void RequestScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in RootObjects())
            {
                if (!root.keepOnLoad)
                {
                    DestroyNow(root);
                }
            }
            activeScene = name;
            SceneManager.RaiseLoaded(new Scene(name));
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                c.done = true;
                foreach (Coroutine waiting in coroutines.ToArray())
                {
                    if (!waiting.done && ReferenceEquals(waiting.waitFor, c))
                    {
                        Step(waiting);
                    }
                }
                return;
            }
            object y = c.routine.Current;
            c.waitFor = y;
            c.resumeFrame = frameCount + 1;
            if (y is WaitForSeconds)
            {
                c.resumeAt = time + ((WaitForSeconds)y).seconds;
            }
            else if (y is IEnumerator)
            {
                c.waitFor = StartCoroutine(c.owner, (IEnumerator)y);
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.waitFor is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (c.waitFor is Coroutine)
            {
                return ((Coroutine)c.waitFor).done;
            }
            if (frameCount < c.resumeFrame)
            {
                return false;
            }
            if (c.waitFor is WaitForSeconds)
            {
                return time >= c.resumeAt - 1e-4f;
            }
            if (c.waitFor is WWW)
            {
                return ((WWW)c.waitFor).isDone;
            }
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && Ready(c, endOfFrame))
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)owner && which(c))
                {
                    c.done = true;
                }
            }
        }

        // ---- invokes

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = time + delay, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.At > time + 1e-4f || !invokes.Contains(i))
                {
                    continue;
                }
                if (i.Repeat > 0f)
                {
                    i.At += i.Repeat;
                }
                else if (i.Repeat == 0f)
                {
                    i.At = time + DeltaTime;
                }
                else
                {
                    invokes.Remove(i);
                }
                if (i.Owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                MethodInfo m = FindMethod(i.Owner.GetType(), i.Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
                    invokes.Remove(i);
                    continue;
                }
                Invoke(i.Owner, m, null);
            }
        }

        // ---- text and log

        /// <summary>Bytes as UTF-8 text, without a byte order mark.</summary>
        internal static string DecodeText(byte[] data)
        {
            string s = Encoding.UTF8.GetString(data);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        internal static void WriteLog(string prefix, object message)
        {
            // Only the prefixed text is written, one line per call and with no stack trace, where
            // Unity's console and player log attach a stack trace to each entry by default.
            string text = prefix + (message == null ? "Null" : message.ToString());
            lock (logGate)
            {
                TextWriter log = Log ?? Console.Out;
                log.WriteLine(text);
                log.Flush();
            }
        }
    }
}
