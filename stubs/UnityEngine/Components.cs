// Stand-in for UnityEngine (Unity's engine API): the built-in components the game touches (Camera, Canvas, colliders,
// renderers, AudioSource) and UnityEngine.UI.CanvasScaler. Nothing is drawn or heard; they hold their state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A camera. Screen and world coordinates are the same (identity mapping). Camera.main is the active camera tagged
    /// "MainCamera"; as the scene that would hold it is not written, one is made on first ask when there is none.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                {
                    if (go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        Camera c = go.components.OfType<Camera>().FirstOrDefault(x => !x.destroyed && x.enabled);
                        if (c != null)
                        {
                            return c;
                        }
                    }
                }
                var made = new GameObject("Main Camera");
                made.tag = "MainCamera";
                return made.AddComponent<Camera>();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    /// <summary>How a Canvas is drawn.</summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    /// <summary>A uGUI canvas (holds its settings).</summary>
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }
    }

    /// <summary>A collider (holds its settings; there is no physics).</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        /// <summary>Stand-in: the sibling that the collider lies over alone (null: over its whole parent), for the touch rule</summary>
        internal GameObject over;
    }

    /// <summary>A box collider.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }

    /// <summary>A renderer (nothing is drawn).</summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }
    }

    /// <summary>A mesh renderer.</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>An audio source: Play sets isPlaying until the (blank, zero-length) clip ends or Stop; a looping one plays on.</summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        float playedAt;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1f;

        public bool isPlaying { get { return playing && (loop || Time.time <= playedAt); } }

        public void Play()
        {
            playing = true;
            playedAt = Time.time;
        }

        public void Stop() { playing = false; }
    }

    /// <summary>Layer names: Unity's built-in ones, and the project's others numbered from 8 as first asked.</summary>
    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public static int NameToLayer(string layerName)
        {
            lock (layers)
            {
                int layer;
                if (!layers.TryGetValue(layerName, out layer))
                {
                    layer = 8 + layers.Count - 5;
                    layers[layerName] = layer;
                }
                return layer;
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Scales a uGUI canvas (holds its settings).</summary>
    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public ScaleMode uiScaleMode { get; set; }

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}
