// Stand-in for DOTween's punch, shake, path and blendable tweens (DOPunchScale, DOShakePosition, DOPath,
// DOBlendableMoveBy): a punch swings round the start value and settles back on it, a shake jumps between
// random offsets that fade out and ends on the start value, a path moves at even speed along its points
// (straight lines or a Catmull-Rom curve) and reports each waypoint it reaches.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A tween that moves round its start value and ends on it (punch, shake).</summary>
    internal abstract class VibrateTweener : Tweener
    {
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private readonly bool snapping;
        protected Vector3 startValue;

        protected VibrateTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, bool snapping)
        {
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            this.snapping = snapping;
        }

        protected abstract Vector3 Offset(float share);

        protected virtual void Prepare()
        {
        }

        internal override bool Startup()
        {
            if (TargetDestroyed)
            {
                return false;
            }
            startValue = getter();
            Prepare();
            return true;
        }

        internal override void StartupFrom()
        {
            startupDone = true;
            Startup();
        }

        internal override void Apply(float easedShare, int loopIndex)
        {
            Vector3 value = easedShare >= 1f || easedShare <= 0f ? startValue : startValue + Offset(easedShare);
            if (snapping)
            {
                value = new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z));
            }
            setter(value);
        }
    }

    internal sealed class PunchTweener : VibrateTweener
    {
        private readonly Vector3 punch;
        private readonly int vibrato;
        private readonly float elasticity;

        internal PunchTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
            : base(getter, setter, duration, false)
        {
            this.punch = punch;
            this.vibrato = vibrato < 1 ? 1 : vibrato;
            this.elasticity = Mathf.Clamp01(elasticity);
        }

        protected override Vector3 Offset(float share)
        {
            // Swings towards the punch first, then back past the start (less so with a low elasticity),
            // vibrato half-swings in all, each smaller than the one before.
            float swing = Mathf.Sin(share * Mathf.PI * vibrato);
            if (swing < 0f)
            {
                swing *= elasticity;
            }
            return punch * (swing * (1f - share));
        }
    }

    internal sealed class ShakeTweener : VibrateTweener
    {
        private readonly Vector3 strength;
        private readonly int vibrato;
        private readonly float randomness;
        private readonly bool fadeOut;
        private Vector3[] offsets;

        internal ShakeTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
            : base(getter, setter, duration, snapping)
        {
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.fadeOut = fadeOut;
        }

        protected override void Prepare()
        {
            // vibrato shakes a second; each goes the opposite way of the one before, turned by up to
            // randomness degrees.
            int count = Mathf.Max(2, (int)(vibrato * duration));
            offsets = new Vector3[count + 1];
            float angle = Random.Range(0f, 360f);
            for (int i = 1; i < count; i++)
            {
                float scale = fadeOut ? (count - i) / (float)count : 1f;
                float radians = angle * Mathf.Deg2Rad;
                offsets[i] = new Vector3(Mathf.Cos(radians) * strength.x, Mathf.Sin(radians) * strength.y, 0f) * scale;
                angle = angle - 180f + Random.Range(-randomness, randomness);
            }
        }

        protected override Vector3 Offset(float share)
        {
            float position = Mathf.Clamp01(share) * (offsets.Length - 1);
            int index = Mathf.Min((int)position, offsets.Length - 2);
            return Vector3.LerpUnclamped(offsets[index], offsets[index + 1], position - index);
        }
    }

    internal sealed class PathTweener : Tweener
    {
        private const int Resolution = 10;
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private readonly Vector3[] waypoints;
        private readonly PathType pathType;
        private readonly List<Vector3> samples = new List<Vector3>();
        private readonly List<float> distances = new List<float>();
        private readonly List<int> sampleWaypoint = new List<int>();
        private float length;
        private int currentWaypoint = -1;

        internal PathTweener(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] waypoints, float duration, PathType pathType)
        {
            this.getter = getter;
            this.setter = setter;
            this.waypoints = waypoints;
            this.duration = duration;
            this.pathType = pathType;
        }

        internal override bool Startup()
        {
            if (TargetDestroyed)
            {
                return false;
            }
            // The path starts where the target is; a first waypoint on that spot is not doubled.
            Vector3 start = getter();
            List<Vector3> points = new List<Vector3>();
            if (waypoints.Length == 0 || waypoints[0] != start)
            {
                points.Add(start);
            }
            points.AddRange(waypoints);
            samples.Add(points[0]);
            distances.Add(0f);
            sampleWaypoint.Add(0);
            for (int i = 0; i < points.Count - 1; i++)
            {
                if (pathType == PathType.Linear)
                {
                    AddSample(points[i + 1], i);
                    continue;
                }
                Vector3 before = i > 0 ? points[i - 1] : 2f * points[i] - points[i + 1];
                Vector3 after = i + 2 < points.Count ? points[i + 2] : 2f * points[i + 1] - points[i];
                for (int s = 1; s <= Resolution; s++)
                {
                    AddSample(s == Resolution ? points[i + 1] : CatmullRom(before, points[i], points[i + 1], after, s / (float)Resolution), i);
                }
            }
            sampleWaypoint[sampleWaypoint.Count - 1] = points.Count - 1;
            if (isSpeedBased)
            {
                duration = duration > 0f ? length / duration : 0f;
            }
            return true;
        }

        internal override void StartupFrom()
        {
            startupDone = true;
            Startup();
        }

        private void AddSample(Vector3 point, int segment)
        {
            length += Vector3.Distance(samples[samples.Count - 1], point);
            samples.Add(point);
            distances.Add(length);
            sampleWaypoint.Add(segment);
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        internal override void Apply(float easedShare, int loopIndex)
        {
            Vector3 position;
            int waypoint;
            if (easedShare >= 1f || length <= 0f)
            {
                position = samples[samples.Count - 1];
                waypoint = sampleWaypoint[sampleWaypoint.Count - 1];
            }
            else if (easedShare <= 0f)
            {
                position = samples[0];
                waypoint = 0;
            }
            else
            {
                float distance = easedShare * length;
                int i = 1;
                while (i < distances.Count - 1 && distances[i] < distance)
                {
                    i++;
                }
                float span = distances[i] - distances[i - 1];
                position = span > 0f ? Vector3.LerpUnclamped(samples[i - 1], samples[i], (distance - distances[i - 1]) / span) : samples[i];
                waypoint = sampleWaypoint[i];
            }
            setter(position);
            if (waypoint != currentWaypoint)
            {
                currentWaypoint = waypoint;
                FireWaypoint(waypoint);
            }
        }
    }
}
