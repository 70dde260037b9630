// Stand-in for DOTween's ease functions (DG.Tweening.Core.Easing.EaseManager): maps the elapsed share of a
// tween (0..1) to its eased share. Every ease gives exactly 0 at the start and 1 at the end.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class EaseManager
    {
        // DOTween's default overshoot (Back) and amplitude (Elastic).
        private const float Overshoot = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2.0);
        private const float Pi = (float)Math.PI;

        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null)
            {
                // The curve is read over its own time span, from 0 to its last key.
                Keyframe[] keys = curve.keys;
                float length = keys != null && keys.Length > 0 ? keys[keys.Length - 1].time : 1f;
                return curve.Evaluate(t * length);
            }
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Pi * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.InElastic:
                    return InElastic(t);
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                case Ease.OutBounce:
                    return OutBounce(t);
                // Any ease without a case of its own is eased as OutQuad. DOTween itself gives
                // each of its eases, such as InOutQuad, InQuart or InOutBack, its own curve, while
                // this stub's Ease enum lists only the eleven handled here.
                default:
                    // OutQuad: DOTween's default ease.
                    return -t * (t - 2f);
            }
        }

        private static float InElastic(float t)
        {
            const float period = 0.3f;
            float amplitude = Overshoot;
            float s = period / (2f * Pi) * (float)Math.Asin(1f / amplitude);
            t -= 1f;
            return -(amplitude * (float)Math.Pow(2.0, 10.0 * t) * (float)Math.Sin((t - s) * (2f * Pi) / period));
        }

        private static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
