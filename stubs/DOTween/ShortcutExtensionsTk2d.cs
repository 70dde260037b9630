// Stand-in for DOTween's 2D Toolkit module (DG.Tweening, ShortcutExtensionsTk2d): DOFade on a tk2d sprite's colour.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTk2d
    {
        public static Tweener DOFade(this tk2dBaseSprite target, float endValue, float duration)
        {
            TweenerCore<float> tween = new TweenerCore<float>(() => target.color.a, x =>
            {
                Color c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration, FloatOps.Instance);
            tween.target = target;
            return TweenManager.Add(tween);
        }
    }
}
