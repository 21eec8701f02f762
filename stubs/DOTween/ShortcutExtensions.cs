// Stand-in for DOTween's shortcut extensions (DG.Tweening): DOFade, DOScale, DOPunchRotation, DOPunchScale and DOKill as the game calls them.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Fades the group's alpha from its value when the tween starts.</summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => To(target, () => target.alpha, v => target.alpha = v, endValue, duration);

        /// <summary>Fades the source's volume.</summary>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => To(target, () => target.volume, v => target.volume = v, endValue, duration);

        /// <summary>Tweens a float of the target from its value when the tween starts.</summary>
        internal static Tweener To(Component target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = get(), p => set(start + (endValue - start) * p), () => set(endValue));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Tweens localScale.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration,
                () => start = target.localScale,
                p => target.localScale = start + (endValue - start) * p,
                () => target.localScale = endValue);
        }

        /// <summary>Shakes localRotation by up to punch (Euler degrees) around its start and ends exactly at the start.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Quaternion start = Quaternion.identity;
            Tweener tween = new Tweener(target, duration,
                () => start = target.localRotation,
                p => target.localRotation = start * Quaternion.Euler(punch * Punch(p, vibrato, elasticity)),
                () => target.localRotation = start);
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>Shakes localScale by up to punch around its start and ends exactly at the start.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 start = Vector3.zero;
            Tweener tween = new Tweener(target, duration,
                () => start = target.localScale,
                p => target.localScale = start + punch * Punch(p, vibrato, elasticity),
                () => target.localScale = start);
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>
        /// Kills the free-running tweens whose target is this component; with complete they first jump to their end
        /// and run their OnComplete. Returns how many were killed.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int killed = 0;
            foreach (Tween tween in DOTween.running.ToArray())
            {
                if (tween is Tweener tweener && ReferenceEquals(tweener.target, target) && tween.active)
                {
                    tween.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        /// <summary>
        /// The punch's share at time t (0..1): vibrato half-swings, the first toward the punch, the swings back scaled by
        /// elasticity, fading out linearly to nothing at the end.
        /// </summary>
        private static float Punch(float t, int vibrato, float elasticity)
        {
            float swing = (float)Math.Sin(Math.PI * Math.Max(1, vibrato) * t);
            if (swing < 0f) swing *= Math.Clamp(elasticity, 0f, 1f);
            return swing * (1f - t);
        }
    }
}
