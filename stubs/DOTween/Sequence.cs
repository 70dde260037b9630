// Stand-in for DOTween's Sequence (DG.Tweening): a tween that plays other tweens and callbacks on one time
// line (Append, Join, Insert, Prepend, AppendCallback, AppendInterval). The tweens put in it are driven by
// the sequence only.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Entry
        {
            internal float time;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool fired;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private float lastTweenInsertTime;
        private float position;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal Sequence DoInsert(float atPosition, Tween tween)
        {
            TweenManager.Nest(tween, this);
            lastTweenInsertTime = atPosition;
            entries.Add(new Entry { time = atPosition, tween = tween });
            float end = atPosition + tween.FullDuration;
            if (end > duration)
            {
                duration = end;
            }
            return this;
        }

        internal Sequence DoJoin(Tween tween)
        {
            return DoInsert(lastTweenInsertTime, tween);
        }

        internal Sequence DoPrepend(Tween tween)
        {
            float shift = tween.FullDuration;
            foreach (Entry entry in entries)
            {
                entry.time += shift;
            }
            duration += shift;
            TweenManager.Nest(tween, this);
            lastTweenInsertTime = 0f;
            entries.Insert(0, new Entry { time = 0f, tween = tween });
            return this;
        }

        internal Sequence DoInsertCallback(float atPosition, TweenCallback callback)
        {
            entries.Add(new Entry { time = atPosition, callback = callback });
            if (atPosition > duration)
            {
                duration = atPosition;
            }
            return this;
        }

        internal Sequence DoAppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override bool Startup()
        {
            return true;
        }

        internal override void Apply(float easedShare, int loopIndex)
        {
            float newPosition = easedShare * duration;
            if (newPosition < position)
            {
                // A new loop (or the way back of a yoyo): what lies after the new position is undone, the
                // last one first, so that the earliest start values stay.
                for (int i = entries.Count - 1; i >= 0; i--)
                {
                    Entry entry = entries[i];
                    if (entry.callback != null)
                    {
                        if (entry.time >= newPosition)
                        {
                            entry.fired = false;
                        }
                        continue;
                    }
                    if (!entry.tween.startupDone)
                    {
                        continue;
                    }
                    if (entry.time >= newPosition)
                    {
                        entry.tween.Rewind();
                    }
                    else
                    {
                        entry.tween.isComplete = false;
                    }
                }
            }
            position = newPosition;
            foreach (Entry entry in entries.ToArray())
            {
                if (!active)
                {
                    return;
                }
                if (position < entry.time)
                {
                    continue;
                }
                if (entry.callback != null)
                {
                    if (!entry.fired)
                    {
                        entry.fired = true;
                        Fire(entry.callback);
                    }
                    continue;
                }
                Tween tween = entry.tween;
                if (!tween.active || (tween.isComplete && position - entry.time >= tween.FullDuration))
                {
                    continue;
                }
                tween.Goto(position - entry.time);
            }
        }

        internal void KillNested()
        {
            foreach (Entry entry in entries)
            {
                if (entry.tween != null)
                {
                    entry.tween.Kill(false);
                }
            }
        }
    }
}
