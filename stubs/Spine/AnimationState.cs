// Stand-in for Spine's AnimationState (Spine runtime): the animations playing on each track and the ones
// queued after them. SetAnimation (or AddAnimation on an empty track) starts an animation at once and
// raises Start; Update (from SkeletonAnimation, each frame) moves the play time on and raises Complete each
// time an animation reaches its end (every loop of a looping one), then starts what was queued after it
// (raising Start for it). ToString gives the names of the animations playing.
using System;
using System.Collections.Generic;
using System.Text;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryDelegate Start;

        public event TrackEntryDelegate Complete;

        public event TrackEntryEventDelegate Event;

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry current = Current(trackIndex);
            if (current != null)
            {
                current.next = null;
            }
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues the animation after the last one on the track; a delay of 0 or less counts from the end of
        /// that one (of its current loop, if it loops). On an empty track it starts at once.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = NewEntry(trackIndex, animationName, loop);
            TrackEntry last = Current(trackIndex);
            if (last == null)
            {
                entry.delay = Math.Max(delay, 0f);
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            if (delay <= 0f)
            {
                float duration = last.animation.duration;
                if (last.loop && duration > 0f)
                {
                    delay += duration * (1 + (int)(last.trackTime / duration));
                }
                else
                {
                    delay += Math.Max(duration, last.trackTime);
                }
            }
            entry.delay = delay;
            return entry;
        }

        public void ClearTracks()
        {
            tracks.Clear();
        }

        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }
                float currentDelta = delta;
                if (current.delay > 0f)
                {
                    current.delay -= delta;
                    if (current.delay > 0f)
                    {
                        continue;
                    }
                    currentDelta = -current.delay;
                    current.delay = 0f;
                }
                float previousTime = current.trackTime;
                current.trackTime += currentDelta;
                float duration = current.animation.duration;
                int completions;
                if (current.loop && duration > 0f)
                {
                    completions = (int)(current.trackTime / duration) - (int)(previousTime / duration);
                }
                else
                {
                    completions = previousTime < duration && current.trackTime >= duration ? 1 : 0;
                }
                for (int c = 0; c < completions && tracks[i] == current; c++)
                {
                    Complete?.Invoke(current);
                }
                if (tracks[i] != current)
                {
                    continue;
                }
                TrackEntry next = current.next;
                if (next != null && current.trackTime >= next.delay)
                {
                    next.trackTime = current.trackTime - next.delay;
                    next.delay = 0f;
                    SetCurrent(i, next);
                }
            }
        }

        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();
            foreach (TrackEntry entry in tracks)
            {
                if (entry == null)
                {
                    continue;
                }
                if (buffer.Length > 0)
                {
                    buffer.Append(", ");
                }
                buffer.Append(entry.ToString());
            }
            return buffer.Length == 0 ? "<none>" : buffer.ToString();
        }

        private TrackEntry Current(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        private static TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry
            {
                animation = new Animation(animationName, Animation.DefaultDuration),
                trackIndex = trackIndex,
                loop = loop
            };
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
            Start?.Invoke(entry);
        }
    }
}
