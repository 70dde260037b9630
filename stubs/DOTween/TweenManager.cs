// Stand-in for DOTween's tween manager and its hidden component (DG.Tweening.Core.TweenManager,
// DOTweenComponent): holds the live tweens and advances them each frame from the Update of a MonoBehaviour
// on a hidden GameObject, by Time.deltaTime. A tween whose target object has been destroyed is killed; a
// tween whose setter fails is killed with a warning (DOTween's safe mode).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent runner;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (runner == null)
            {
                GameObject host = new GameObject("[DOTween]");
                host.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(host);
                runner = host.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.active || !tween.isPlaying)
                {
                    continue;
                }
                if (tween.TargetDestroyed)
                {
                    tween.Kill(false);
                    continue;
                }
                try
                {
                    tween.Update(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e.Message);
                    tween.Kill(false);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        /// <summary>The host object was destroyed (the engine was reset): its tweens go with it, without callbacks.</summary>
        internal static void Clear(DOTweenComponent destroyed)
        {
            if (!ReferenceEquals(destroyed, runner))
            {
                return;
            }
            foreach (Tween tween in tweens)
            {
                tween.active = false;
                tween.isPlaying = false;
            }
            tweens.Clear();
            runner = null;
        }

        private static bool Matches(Tween tween, object targetOrId)
        {
            if (targetOrId == null)
            {
                return false;
            }
            return ReferenceEquals(tween.target, targetOrId) || (tween.id != null && tween.id.Equals(targetOrId));
        }

        internal static List<Tween> Find(object target, object id)
        {
            List<Tween> found = new List<Tween>();
            foreach (Tween tween in tweens)
            {
                if (!tween.active)
                {
                    continue;
                }
                bool match = id == null ? Matches(tween, target) : ReferenceEquals(tween.target, target) && id.Equals(tween.id);
                if (match)
                {
                    found.Add(tween);
                }
            }
            return found;
        }

        internal static int Kill(object target, object id, bool complete)
        {
            List<Tween> found = Find(target, id);
            foreach (Tween tween in found)
            {
                tween.Kill(complete);
            }
            return found.Count;
        }

        internal static bool IsTweening(object targetOrId)
        {
            return Find(targetOrId, null).Count > 0;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }

        private void OnDestroy()
        {
            TweenManager.Clear(this);
        }
    }
}
