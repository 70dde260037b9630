// Stand-in for DOTween's value tweener (DG.Tweening.Core.TweenerCore): tweens one float, Vector2 or Vector3
// through a getter and a setter, from the value read at start to the end value (or back, for
// From()), relative or not, speed based or not.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly ValueOps<T> ops;
        private T startValue;
        private T endValue;
        private T changeValue;

        /// <summary>Optional: the change from start to end (e.g. the shortest way round for rotations).</summary>
        internal Func<T, T, T> changeFunc;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValueOps<T> ops)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.ops = ops;
        }

        internal override bool Startup()
        {
            if (TargetDestroyed)
            {
                return false;
            }
            if (isFrom)
            {
                return true;
            }
            startValue = getter();
            if (isRelative)
            {
                endValue = ops.Add(startValue, endValue);
            }
            SetChange();
            return true;
        }

        internal override void StartupFrom()
        {
            isFrom = true;
            startupDone = true;
            T current = getter();
            startValue = isRelative ? ops.Add(current, endValue) : endValue;
            endValue = current;
            SetChange();
            setter(startValue);
        }

        private void SetChange()
        {
            changeValue = changeFunc != null ? changeFunc(startValue, endValue) : ops.Subtract(endValue, startValue);
            if (isSpeedBased)
            {
                // The duration given was a speed, in units per second.
                float distance = ops.Magnitude(changeValue);
                duration = duration > 0f ? distance / duration : 0f;
            }
        }

        internal override void Apply(float easedShare, int loopIndex)
        {
            int increments = loopType == LoopType.Incremental ? loopIndex : 0;
            T from = increments == 0 ? startValue : ops.Add(startValue, ops.Scale(changeValue, increments));
            T value;
            if (easedShare == 1f)
            {
                value = increments == 0 ? endValue : ops.Add(endValue, ops.Scale(changeValue, increments));
            }
            else if (easedShare == 0f)
            {
                value = from;
            }
            else
            {
                value = ops.Add(from, ops.Scale(changeValue, easedShare));
            }
            setter(value);
        }
    }

    /// <summary>The arithmetic a value tween needs on its value type.</summary>
    internal abstract class ValueOps<T>
    {
        internal abstract T Add(T a, T b);
        internal abstract T Subtract(T a, T b);
        internal abstract T Scale(T a, float factor);
        internal abstract float Magnitude(T a);
    }

    internal sealed class FloatOps : ValueOps<float>
    {
        internal static readonly FloatOps Instance = new FloatOps();
        internal override float Add(float a, float b) { return a + b; }
        internal override float Subtract(float a, float b) { return a - b; }
        internal override float Scale(float a, float factor) { return a * factor; }
        internal override float Magnitude(float a) { return Math.Abs(a); }
    }

    internal sealed class Vector2Ops : ValueOps<Vector2>
    {
        internal static readonly Vector2Ops Instance = new Vector2Ops();
        internal override Vector2 Add(Vector2 a, Vector2 b) { return a + b; }
        internal override Vector2 Subtract(Vector2 a, Vector2 b) { return a - b; }
        internal override Vector2 Scale(Vector2 a, float factor) { return a * factor; }
        internal override float Magnitude(Vector2 a) { return a.magnitude; }
    }

    internal sealed class Vector3Ops : ValueOps<Vector3>
    {
        internal static readonly Vector3Ops Instance = new Vector3Ops();
        internal override Vector3 Add(Vector3 a, Vector3 b) { return a + b; }
        internal override Vector3 Subtract(Vector3 a, Vector3 b) { return a - b; }
        internal override Vector3 Scale(Vector3 a, float factor) { return a * factor; }
        internal override float Magnitude(Vector3 a) { return a.magnitude; }
    }
}
