// Stand-in for the Spine runtime (Spine): animation tracks that play named clips over time and report each completed loop; no skeleton data is read, so every clip lasts Animation.DefaultDuration.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public const float DefaultDuration = 1f;

        public readonly string name;

        public Animation(string name) { this.name = name; }

        public float Duration { get { return DefaultDuration; } }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal bool loop;
        internal float delay, time;
        internal int completed;
        internal TrackEntry next;
    }

    public class AnimationState
    {
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public float TimeScale = 1f;

        public event Action<TrackEntry> Complete;

        /// <summary>
        /// Any name is accepted here and gets a clip of the fixed length, whereas the Spine runtime
        /// looks the name up in the skeleton data and throws an ArgumentException when it is not
        /// there; AddAnimation below accepts any name in the same way.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = new TrackEntry { animation = new Animation(animationName), loop = loop };
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = e;
            return e;
        }

        // Queues after the last entry of the track; a delay <= 0 counts from the end of that entry's (current) loop.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = trackIndex < tracks.Count ? tracks[trackIndex] : null;
            if (last == null)
            {
                TrackEntry first = SetAnimation(trackIndex, animationName, loop);
                first.delay = Math.Max(0f, delay);
                first.time = -first.delay;
                return first;
            }
            while (last.next != null) last = last.next;
            if (delay <= 0f)
            {
                float d = last.animation.Duration;
                delay += last.loop ? d * (1 + (int)(Math.Max(0f, last.time) / d)) : Math.Max(d, last.time);
            }
            TrackEntry e = new TrackEntry { animation = new Animation(animationName), loop = loop, delay = delay };
            last.next = e;
            return e;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>
        /// Internal in this stub, so only the skeleton components here advance the tracks; in the
        /// Spine runtime, AnimationState.Update is public and any caller may drive it.
        /// </summary>
        internal void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                e.time += delta;
                float d = e.animation.Duration;
                // One Complete per finished loop; a non-looping clip completes once and holds.
                while (e.time >= d * (e.completed + 1) && (e.loop || e.completed == 0))
                {
                    e.completed++;
                    if (Complete != null) Complete(e);
                    if (tracks[i] != e) break;
                }
                if (tracks[i] == e && e.next != null && e.time >= e.next.delay)
                {
                    e.next.time = e.time - e.next.delay;
                    tracks[i] = e.next;
                }
            }
        }
    }
}
