// Stand-in for UnityEngine (Unity's engine API): Time, Application, Debug, Screen, SystemInfo, Input, and the
// namespaces UnityEngine.Events, UnityEngine.SceneManagement and UnityEngineInternal. Their state is kept by Engine.
using System;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Game time: a fixed step per frame (Engine.DeltaTime).</summary>
    public class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime * timeScale; } }

        public static float time { get { return Engine.time; } }

        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>Kinds of network access.</summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>The application: its folders (set through Engine) and Quit.</summary>
    public sealed class Application
    {
        public static string dataPath { get { return Engine.DataPath; } }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        /// <summary>The device's network: the NetworkReachability named by the environment variable NETWORK, else the local network.</summary>
        public static NetworkReachability internetReachability
        {
            // A NETWORK value that names no member makes Enum.Parse throw, whereas Unity's
            // property never throws.
            get { return (NetworkReachability)Enum.Parse(typeof(NetworkReachability), Environment.GetEnvironmentVariable("NETWORK") ?? "ReachableViaLocalAreaNetwork"); }
        }

        /// <summary>Asks the player to stop (Engine.QuitRequested).</summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    /// <summary>The game's log, written through Engine.Log (safe from any thread).</summary>
    public sealed class Debug
    {
        public static void Log(object message) { Engine.WriteLog("", message); }

        public static void LogError(object message) { Engine.WriteLog("Error: ", message); }

        /// <summary>Logs the exception and where it was thrown (without the engine's reflection frames).</summary>
        public static void LogException(Exception exception)
        {
            string[] lines = exception.ToString().Split('\n');
            Engine.WriteLog("Exception: ", string.Join("\n", lines.Where(l => !l.Contains("System.Reflection.") && !l.Contains("(wrapper managed-to-native)")).ToArray()));
        }
    }

    /// <summary>The screen size (set through Engine).</summary>
    public sealed class Screen
    {
        public static int width { get { return Engine.ScreenWidth; } }

        public static int height { get { return Engine.ScreenHeight; } }
    }

    /// <summary>Facts about the device.</summary>
    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Engine.DeviceUniqueIdentifier; } }
    }

    /// <summary>Keys (Escape is the phone's back key).</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Home = 278,
        Menu = 319,
        Mouse0 = 323
    }

    /// <summary>Keys and mouse of this frame, as the player set them (Engine.PressKey, Engine.Tap).</summary>
    public sealed class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }

        /// <summary>
        /// Only button 0 can report a press in this stub, whereas Unity also reports buttons 1 and
        /// 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }

        public static Vector3 mousePosition { get { return Engine.mousePosition; } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    /// <summary>A scene (only its name: engine scenes are not written).</summary>
    public struct Scene
    {
        readonly string nameValue;

        internal Scene(string name)
        {
            nameValue = name;
        }

        public string name { get { return nameValue ?? ""; } }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// Scene loading: at the end of the frame every root object not marked DontDestroyOnLoad is destroyed, then
    /// sceneLoaded is raised (what the scene would start, the game's code starts on that event).
    /// </summary>
    public class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

        internal static void RaiseLoaded(Scene scene)
        {
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                handler(scene, LoadSceneMode.Single);
            }
        }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}

namespace UnityEngineInternal
{
    // Only imported with `using` by the game; a type is needed for the namespace to exist in the built assembly.
    internal static class NamespaceAnchor
    {
    }
}
