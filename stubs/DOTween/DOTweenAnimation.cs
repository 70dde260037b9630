// Stand-in for DOTween Pro's DOTweenAnimation component (DG.Tweening): one tween of its GameObject described
// by fields (in Unity set in the inspector; here the scripts set only id and endValueV3, so the others are
// internal and keep their defaults). The tween is made on Awake, or on Start if the fields were set
// after the component was added, and again by CreateTween; it plays at once if autoPlay, else waits for
// DOPlayById / DORestartById. Its target is the GameObject and its id the component's id, so DOPlayById /
// DORestartById act on the tweens of this GameObject with that id.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        internal DOTweenAnimationType animationType;
        public string id = "";
        internal float duration = 1f;
        internal float delay;
        internal Ease easeType = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool isRelative;
        internal bool isFrom;
        internal bool autoPlay = true;
        internal bool autoKill = true;
        internal float endValueFloat;
        public Vector3 endValueV3;
        internal UnityEvent onComplete = new UnityEvent();

        private Tween tween;
        private bool tweenCreated;

        private void Awake()
        {
            // A copy made by Instantiate makes its own tween.
            tween = null;
            tweenCreated = false;
            if (animationType != DOTweenAnimationType.None)
            {
                CreateTween();
            }
        }

        private void Start()
        {
            if (!tweenCreated && animationType != DOTweenAnimationType.None)
            {
                CreateTween();
            }
        }

        private void OnDestroy()
        {
            if (tween != null)
            {
                tween.Kill(false);
                tween = null;
            }
        }

        /// <summary>Makes the tween from the fields as they are now, in place of the one made before.</summary>
        public void CreateTween()
        {
            if (tween != null)
            {
                tween.Kill(false);
                tween = null;
            }
            tweenCreated = true;
            Tweener created = null;
            Transform t = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    RectTransform rectTransform = t as RectTransform;
                    created = rectTransform != null ? rectTransform.DOAnchorPos3D(endValueV3, duration) : t.DOMove(endValueV3, duration);
                    break;
                case DOTweenAnimationType.LocalMove:
                    created = t.DOLocalMove(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Rotate:
                    created = t.DORotate(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Scale:
                    created = t.DOScale(endValueV3, duration);
                    break;
                case DOTweenAnimationType.Fade:
                    Graphic graphic = GetComponent<Graphic>();
                    SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
                    if (graphic != null)
                    {
                        created = graphic.DOFade(endValueFloat, duration);
                    }
                    else if (spriteRenderer != null)
                    {
                        created = spriteRenderer.DOFade(endValueFloat, duration);
                    }
                    break;
            }
            if (created == null)
            {
                return;
            }
            created.isRelative = isRelative;
            if (isFrom)
            {
                created.From();
            }
            created.target = gameObject;
            created.id = id;
            created.delay = delay;
            created.SetLoops(loops, loopType);
            created.easeType = easeType;
            created.autoKill = autoKill;
            created.onComplete = () => onComplete.Invoke();
            created.isPlaying = autoPlay;
            tween = created;
        }

        /// <summary>Plays the paused tweens of this GameObject that have this id.</summary>
        public void DOPlayById(string id)
        {
            foreach (Tween t in TweenManager.Find(gameObject, id))
            {
                if (!t.isComplete)
                {
                    t.isPlaying = true;
                }
            }
        }

        /// <summary>Plays the tweens of this GameObject that have this id again from their start (delay included).</summary>
        public void DORestartById(string id)
        {
            foreach (Tween t in TweenManager.Find(gameObject, id))
            {
                t.Restart();
            }
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>What a DOTweenAnimation tweens.</summary>
    internal enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        Scale,
        Fade
    }
}
