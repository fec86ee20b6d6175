// Stand-in for Spine.Unity (the Spine runtime's Unity components): AtlasAsset, SkeletonDataAsset, SkeletonRenderer and
// SkeletonAnimation as the game uses them. Nothing is drawn; SkeletonAnimation runs its AnimationState each frame.
// Skeleton data, where there is any, is a plain JSON file: {"animations":[{"name":..,"duration":..,"events":[{"name":..,"time":..}]}]},
// given as skeletonJSON or found at Resources "spine/<object name>". Without data an animation lasts 1 s and has no events.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>
    /// A texture atlas of a skeleton (nothing is drawn, so it is only held).
    /// </summary>
    public class AtlasAsset : ScriptableObject
    {
        public TextAsset atlasFile;
        public Material[] materials;

        /// <summary>
        /// Forgets the loaded atlas; nothing is loaded here.
        /// </summary>
        public void Reset()
        {
        }
    }

    /// <summary>
    /// The skeleton data of a Spine object: its animations, read from skeletonJSON.
    /// </summary>
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets;
        public float scale;
        public TextAsset skeletonJSON;
        public string[] fromAnimation;
        public string[] toAnimation;
        public float[] duration;
        public float defaultMix;

        [NonSerialized]
        private Dictionary<string, Animation> animations;

        /// <summary>
        /// Forgets the data read, so that skeletonJSON is read again.
        /// </summary>
        public void Reset()
        {
            animations = null;
        }

        /// <summary>
        /// The animations of skeletonJSON by name, null when there is no such file or it is not of that form.
        /// </summary>
        internal Dictionary<string, Animation> GetAnimations()
        {
            if (animations == null && skeletonJSON != null)
            {
                animations = Read(skeletonJSON.text);
            }
            return animations;
        }

        internal static Dictionary<string, Animation> Read(string json)
        {
            JObject root;
            try
            {
                root = JObject.Parse(json);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
            JArray list = root["animations"] as JArray;
            if (list == null)
            {
                return null;
            }
            Dictionary<string, Animation> result = new Dictionary<string, Animation>();
            foreach (JToken item in list)
            {
                Animation animation = new Animation((string)item["name"], (float?)item["duration"] ?? 0f);
                JArray events = item["events"] as JArray;
                if (events != null)
                {
                    foreach (JToken e in events)
                    {
                        animation.events.Add(new Event(new EventData((string)e["name"]), (float?)e["time"] ?? 0f));
                    }
                    animation.events.Sort((a, b) => a.time.CompareTo(b.time));
                }
                result[animation.name] = animation;
            }
            return result;
        }
    }

    /// <summary>
    /// Holds a skeleton and its data; draws nothing.
    /// </summary>
    public class SkeletonRenderer : MonoBehaviour
    {
        /// <summary>
        /// Length of an animation that the skeleton data does not have.
        /// </summary>
        internal const float DefaultDuration = 1f;

        public SkeletonDataAsset skeletonDataAsset;
        public bool calculateNormals;

        [NonSerialized]
        private Skeleton skeletonValue;
        [NonSerialized]
        private Dictionary<string, Animation> ownAnimations;

        public Skeleton Skeleton
        {
            get
            {
                if (skeletonValue == null)
                {
                    skeletonValue = new Skeleton();
                }
                return skeletonValue;
            }
        }

        public Skeleton skeleton
        {
            get { return Skeleton; }
        }

        void Awake()
        {
            if (skeletonDataAsset == null)
            {
                // the prefab would have held its data asset
                skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            }
            Initialize(false);
        }

        /// <summary>
        /// Sets up the skeleton; overwrite makes it anew.
        /// </summary>
        public virtual void Initialize(bool overwrite)
        {
            if (overwrite || skeletonValue == null)
            {
                skeletonValue = new Skeleton();
                ownAnimations = null;
            }
        }

        /// <summary>
        /// The animation of that name: from skeletonJSON, else from Resources "spine/&lt;object name&gt;", else one of 1 s
        /// with no events.
        /// </summary>
        internal Animation FindAnimation(string animationName)
        {
            Dictionary<string, Animation> animations = skeletonDataAsset != null ? skeletonDataAsset.GetAnimations() : null;
            if (animations == null)
            {
                if (ownAnimations == null)
                {
                    TextAsset file = Resources.Load("spine/" + gameObject.name.Replace("(Clone)", string.Empty).Trim()) as TextAsset;
                    ownAnimations = (file != null ? SkeletonDataAsset.Read(file.text) : null) ?? new Dictionary<string, Animation>();
                }
                animations = ownAnimations;
            }
            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, DefaultDuration);
                animations[animationName] = animation;
            }
            return animation;
        }
    }

    /// <summary>
    /// A skeleton that plays animations; its AnimationState advances each frame by deltaTime * timeScale.
    /// </summary>
    public class SkeletonAnimation : SkeletonRenderer
    {
        public bool loop;
        public float timeScale = 1f;

        [SerializeField]
        private string animationName;
        [NonSerialized]
        private AnimationState stateValue;

        public AnimationState state
        {
            get
            {
                if (stateValue == null)
                {
                    Initialize(false);
                }
                return stateValue;
            }
        }

        /// <summary>
        /// The animation of track 0; setting it plays it there (with loop), an empty name clears the track.
        /// </summary>
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state.GetCurrent(0);
                return entry == null ? null : entry.animation.name;
            }
            set
            {
                animationName = value;
                TrackEntry entry = state.GetCurrent(0);
                if (entry != null && entry.animation.name == value)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                }
                else
                {
                    state.SetAnimation(0, value, loop);
                }
            }
        }

        /// <summary>
        /// Sets up the skeleton and its AnimationState, and starts the animation named in AnimationName.
        /// </summary>
        public override void Initialize(bool overwrite)
        {
            base.Initialize(overwrite);
            if (overwrite || stateValue == null)
            {
                stateValue = new AnimationState(FindAnimation);
                if (!string.IsNullOrEmpty(animationName))
                {
                    stateValue.SetAnimation(0, animationName, loop);
                }
            }
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
