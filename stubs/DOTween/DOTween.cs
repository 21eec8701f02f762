// Stand-in for DOTween's DOTween class, Ease and TweenCallback (DG.Tweening): the list of running tweens the frame loop steps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Unset means the default ease, OutQuad.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public static class DOTween
    {
        /// <summary>Times this close to an end count as reached, so ten frames of 0.1 s finish a 1 s tween.</summary>
        internal const float Epsilon = 1e-5f;

        /// <summary>The free-running tweens; a tween placed in a sequence leaves this list.</summary>
        internal static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        /// <summary>Advances the free-running tweens by the frame's scaled time; tweens made during the step start next step.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.active && tween.sequence == null) tween.Goto(tween.elapsed + deltaTime);
            }
        }

        /// <summary>Drops every tween, as the scene unload does.</summary>
        internal static void Reset()
        {
            foreach (Tween tween in running.ToArray()) tween.Deactivate();
            running.Clear();
        }

        /// <summary>Maps normalized time 0..1 to eased progress.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        /// <summary>Runs a callback; an exception is logged, not thrown into the frame loop.</summary>
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
