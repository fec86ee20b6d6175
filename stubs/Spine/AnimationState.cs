// Stand-in for Spine (the Spine runtime's animation state): Animation, Event, EventData, TrackEntry, AnimationState and
// Skeleton as the game uses them. Nothing is drawn; the tracks run over frames and raise Start, Event, Complete and End
// at the times the skeleton data gives (see Spine.Unity.SkeletonDataAsset).
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// An animation of a skeleton: its length and the events it raises.
    /// </summary>
    public class Animation
    {
        internal readonly List<Event> events = new List<Event>();

        internal Animation(string name, float duration)
        {
            this.name = name;
            Duration = duration;
        }

        public string name { get; private set; }

        /// <summary>
        /// Length in seconds of one pass.
        /// </summary>
        public float Duration { get; set; }
    }

    /// <summary>
    /// The description of an event (its name).
    /// </summary>
    public class EventData
    {
        internal EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// An event keyed on an animation's timeline.
    /// </summary>
    public class Event
    {
        internal readonly float time;

        internal Event(EventData data, float time)
        {
            Data = data;
            this.time = time;
        }

        public EventData Data { get; private set; }
    }

    /// <summary>
    /// An animation played on a track.
    /// </summary>
    public class TrackEntry
    {
        internal readonly bool loop;
        internal float delay;
        internal float time;
        internal bool updated;

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
        }

        public Animation animation { get; private set; }

        /// <summary>
        /// The entry queued to play after this one on the same track, or null.
        /// </summary>
        public TrackEntry next { get; internal set; }

        /// <summary>
        /// Raised when a pass of the animation ends, with the number of passes done.
        /// </summary>
        public event AnimationState.CompleteDelegate Complete;

        internal void OnComplete(AnimationState state, int trackIndex, int loopCount)
        {
            if (Complete != null)
            {
                Complete(state, trackIndex, loopCount);
            }
        }
    }

    /// <summary>
    /// Plays animations on numbered tracks, one current entry per track, with a queue behind it.
    /// </summary>
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();
        private readonly Func<string, Animation> findAnimation;

        internal AnimationState(Func<string, Animation> findAnimation)
        {
            this.findAnimation = findAnimation;
        }

        /// <summary>
        /// Raised when an entry becomes the current one of its track (GetCurrent gives it).
        /// </summary>
        public event StartEndDelegate Start;

        /// <summary>
        /// Raised when the current entry of a track is replaced or cleared, or has played out (GetCurrent still gives it).
        /// </summary>
        public event StartEndDelegate End;

        /// <summary>
        /// Raised when the play time of a current entry passes one of its animation's events.
        /// </summary>
        public event EventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>
        /// Plays the animation on the track at once, in place of the current one and the queue.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(findAnimation(animationName), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last one of the track; a delay of 0 or less starts it when that one's first pass ends
        /// (plus the delay). On an empty track it plays at once.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = new TrackEntry(findAnimation(animationName), loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            entry.delay = delay <= 0 ? last.animation.Duration + delay : delay;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
            {
                return;
            }
            if (End != null)
            {
                End(this, trackIndex);
            }
            if (tracks[trackIndex] == current)
            {
                tracks[trackIndex] = null;
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
        }

        /// <summary>
        /// Advances every track by delta seconds and raises what falls in that time.
        /// </summary>
        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current != null)
                {
                    UpdateTrack(i, current, delta);
                }
            }
        }

        private void UpdateTrack(int trackIndex, TrackEntry current, float delta)
        {
            float duration = current.animation.Duration;
            float lastTime = current.time;
            float time = lastTime + delta;
            bool first = !current.updated;
            current.time = time;
            current.updated = true;

            // events in (lastTime, time], on the first update in [0, time]
            if (duration > 0f)
            {
                int firstPass = current.loop ? (int)(lastTime / duration) : 0;
                int lastPass = current.loop ? (int)(time / duration) : 0;
                for (int pass = firstPass; pass <= lastPass; pass++)
                {
                    foreach (Event e in current.animation.events.ToArray())
                    {
                        float at = pass * duration + e.time;
                        bool passed = at <= time && (at > lastTime || (first && at == lastTime));
                        if (!passed || Event == null)
                        {
                            continue;
                        }
                        Event(this, trackIndex, e);
                        if (tracks[trackIndex] != current)
                        {
                            return;
                        }
                    }
                }
            }

            // end of a pass
            bool complete;
            int loopCount;
            if (current.loop && duration > 0f)
            {
                loopCount = (int)(time / duration);
                complete = loopCount > (int)(lastTime / duration);
            }
            else
            {
                loopCount = 1;
                complete = (lastTime < duration || first) && time >= duration;
            }
            if (complete)
            {
                current.OnComplete(this, trackIndex, loopCount);
                if (tracks[trackIndex] != current)
                {
                    return;
                }
            }

            // the queued entry takes over, or a played-out entry ends
            TrackEntry next = current.next;
            if (next != null)
            {
                if (current.time >= next.delay)
                {
                    float carried = current.time - next.delay;
                    SetCurrent(trackIndex, next);
                    if (tracks[trackIndex] == next)
                    {
                        UpdateTrack(trackIndex, next, carried);
                    }
                }
            }
            else if (!current.loop && current.time >= duration)
            {
                ClearTrack(trackIndex);
            }
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            if (tracks[trackIndex] != null && End != null)
            {
                End(this, trackIndex);
            }
            tracks[trackIndex] = entry;
            entry.time = 0f;
            if (Start != null)
            {
                Start(this, trackIndex);
            }
        }
    }

    /// <summary>
    /// The pose of a skeleton; there is no pose to keep, as nothing is drawn.
    /// </summary>
    public class Skeleton
    {
        internal Skeleton()
        {
        }

        /// <summary>
        /// Puts the slots back as set up; nothing to do without drawing.
        /// </summary>
        public void SetSlotsToSetupPose()
        {
        }
    }
}
