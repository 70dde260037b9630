// Stand-in for DOTween's Tween and Tweener (DG.Tweening): a tween's settings (duration, delay, loops, ease,
// id, callbacks) and its playback. TweenManager advances every playing tween on the frame loop; a tween
// starts after its delay (reading its start value then), moves by its ease, fires OnStart, OnUpdate,
// OnStepComplete and OnComplete, and ends on its exact end value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool isRelative;
        internal bool isFrom;
        internal bool isSpeedBased;
        internal bool autoKill = true;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal TweenCallback<int> onWaypointChange;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool startupDone;
        internal bool startFired;
        internal bool isComplete;
        internal float elapsed;
        internal int completedLoops;

        /// <summary>Reads the start values (after the delay, or at From()). False when the target is gone.</summary>
        internal abstract bool Startup();

        /// <summary>Sets the target to the value at the given eased share of the given loop.</summary>
        internal abstract void Apply(float easedShare, int loopIndex);

        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        internal bool TargetDestroyed
        {
            get
            {
                UnityEngine.Object unityTarget = target as UnityEngine.Object;
                return !ReferenceEquals(unityTarget, null) && unityTarget == null;
            }
        }

        internal void Update(float deltaTime)
        {
            Goto(elapsed + deltaTime);
        }

        /// <summary>Moves the tween to the given time since it was started, delay included.</summary>
        internal void Goto(float time)
        {
            elapsed = time < 0f ? 0f : time;
            if (elapsed < delay)
            {
                return;
            }
            if (!startupDone)
            {
                startupDone = true;
                if (!Startup())
                {
                    Kill(false);
                    return;
                }
            }
            if (!startFired)
            {
                startFired = true;
                Fire(onStart);
                if (!active)
                {
                    return;
                }
            }
            float t = elapsed - delay;
            bool complete;
            int loopIndex;
            float position;
            if (duration <= 0f)
            {
                complete = loops >= 0;
                loopIndex = loops > 0 ? loops - 1 : 0;
                position = duration;
            }
            else if (loops >= 0 && t >= duration * loops)
            {
                complete = true;
                loopIndex = loops > 0 ? loops - 1 : 0;
                position = duration;
            }
            else
            {
                complete = false;
                loopIndex = (int)(t / duration);
                position = t - loopIndex * duration;
            }
            Apply(EasedShare(position, loopIndex), loopIndex);
            Fire(onUpdate);
            int loopsDone = complete ? Math.Max(loops, 1) : loopIndex;
            while (active && completedLoops < loopsDone)
            {
                completedLoops++;
                Fire(onStepComplete);
            }
            if (complete && active && !isComplete)
            {
                isComplete = true;
                isPlaying = false;
                Fire(onComplete);
                if (autoKill && active)
                {
                    Kill(false);
                }
            }
        }

        internal float EasedShare(float position, int loopIndex)
        {
            float share = duration > 0f ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                share = 1f - share;
            }
            return EaseManager.Evaluate(easeType, easeCurve, share);
        }

        /// <summary>Back to the start values, to play again from the beginning (delay included).</summary>
        internal virtual void Rewind()
        {
            elapsed = 0f;
            completedLoops = 0;
            isComplete = false;
            if (startupDone)
            {
                Apply(EasedShare(0f, 0), 0);
            }
        }

        internal void Restart()
        {
            if (!active)
            {
                return;
            }
            Rewind();
            isPlaying = true;
        }

        internal void Complete()
        {
            if (!active || isComplete || loops < 0)
            {
                return;
            }
            Goto(FullDuration);
        }

        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
                if (!active)
                {
                    return;
                }
            }
            active = false;
            isPlaying = false;
        }

        /// <summary>Calls a callback; an error inside it is logged and does not stop the other tweens.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal void FireWaypoint(int index)
        {
            if (onWaypointChange == null)
            {
                return;
            }
            try
            {
                onWaypointChange(index);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Reads the current value as the end and jumps to the given end value, to tween back (From()).</summary>
        internal abstract void StartupFrom();
    }
}
