// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI, audio and sprite
// modules): DO* methods that tween a property of a Transform, RectTransform, Camera, AudioSource, UI
// graphic or SpriteRenderer, with that object as the tween's target, and DOKill.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Vector3Tween(Object target, DG.Tweening.Core.DOGetter<Vector3> getter, DG.Tweening.Core.DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            TweenerCore<Vector3> tween = new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3Ops.Instance);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        private static Tweener FloatTween(Object target, DG.Tweening.Core.DOGetter<float> getter, DG.Tweening.Core.DOSetter<float> setter, float endValue, float duration)
        {
            TweenerCore<float> tween = new TweenerCore<float>(getter, setter, endValue, duration, FloatOps.Instance);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        private static float Snap(float v, bool snapping)
        {
            return snapping ? Mathf.Round(v) : v;
        }

        // ---- Transform

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.position, x => target.position = Snap(x, snapping), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = Snap(y, snapping);
                target.position = p;
            }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.localPosition, x => target.localPosition = Snap(x, snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = Snap(y, snapping);
                target.localPosition = p;
            }, endValue, duration);
        }

        /// <summary>Moves by the given amount, adding each step to the position, so other moves can run with it.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            return Vector3Tween(target, () => applied, x =>
            {
                target.position = Snap(target.position + (x - applied), snapping);
                applied = x;
            }, byValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        /// <summary>
        /// Rotates to the given euler angles. Fast takes the short way round each axis; FastBeyond360 turns
        /// all the way from the current angles to the given ones (e.g. -720 on z: two turns).
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Vector3> tween = new TweenerCore<Vector3>(() => target.eulerAngles, x => target.rotation = Quaternion.Euler(x), endValue, duration, Vector3Ops.Instance);
            tween.target = target;
            if (mode == RotateMode.Fast)
            {
                tween.changeFunc = (start, end) => new Vector3(ShortAngle(end.x - start.x), ShortAngle(end.y - start.y), ShortAngle(end.z - start.z));
            }
            return TweenManager.Add(tween);
        }

        private static float ShortAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        /// <summary>Swings the scale towards start + punch and back, vibrato times, ending on the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            PunchTweener tween = new PunchTweener(() => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        /// <summary>Shakes the position by up to strength on x and y, vibrato shakes a second, ending where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, 0f), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            ShakeTweener tween = new ShakeTweener(() => target.position, x => target.position = x, duration, strength, vibrato, randomness, snapping, fadeOut);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        /// <summary>Moves along the waypoints, starting from the current position, at even speed.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // pathMode is never passed on, so it is ignored here, unlike DOTween, where it sets
            // how the target is oriented along the path (3D, top-down 2D or side-scroller 2D).
            PathTweener tween = new PathTweener(() => target.position, x => target.position = x, path, duration, pathType);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        // ---- RectTransform

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            TweenerCore<Vector2> tween = new TweenerCore<Vector2>(() => target.anchoredPosition, x => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(x.x), Mathf.Round(x.y)) : x, endValue, duration, Vector2Ops.Instance);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = Snap(y, snapping);
                target.anchoredPosition = p;
            }, endValue, duration);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.anchoredPosition3D, x => target.anchoredPosition3D = Snap(x, snapping), endValue, duration);
        }

        // ---- Camera

        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Transform t = target.transform;
            ShakeTweener tween = new ShakeTweener(() => t.localPosition, x => t.localPosition = x, duration, strength, vibrato, randomness, false, fadeOut);
            tween.target = target;
            return TweenManager.Add(tween);
        }

        // ---- Audio

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return FloatTween(target, () => target.volume, x => target.volume = x, Mathf.Clamp01(endValue), duration);
        }

        // ---- UI and sprites: the alpha of the colour

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return FloatTween(target, () => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration);
        }

        // ---- Any component

        /// <summary>Kills the tweens whose target is this component; with complete, they first jump to their end.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, null, complete);
        }
    }
}
