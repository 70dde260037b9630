// Stand-in for DOTween's static entry (DG.Tweening.DOTween): the value tweens (To), and killing or asking
// about the tweens of a target or id.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Tweens a float from startValue to endValue, handing each value to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float value = startValue;
            return To(() => value, x =>
            {
                value = x;
                setter(x);
            }, endValue, duration);
        }

        internal static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<float>(getter, setter, endValue, duration, FloatOps.Instance));
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3Ops.Instance));
        }

        /// <summary>Kills the tweens with this target or id; with complete, they first jump to their end. Returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            return TweenManager.Kill(targetOrId, null, complete);
        }

        /// <summary>True while a tween with this target or id is alive (not killed).</summary>
        public static bool IsTweening(object targetOrId)
        {
            return TweenManager.IsTweening(targetOrId);
        }
    }
}
