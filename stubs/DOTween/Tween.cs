// Stand-in for DOTween's Tween, Tweener, Sequence and their settings (DG.Tweening): only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true;
        internal bool completed;
        internal Sequence sequence;
        internal GameObject link;
        internal TweenCallback onComplete;

        internal Tween()
        {
            DOTween.running.Add(this);
        }

        /// <summary>True once the linked object (or a tweener's target) is destroyed: the tween dies silently.</summary>
        internal virtual bool IsDead => !ReferenceEquals(link, null) && link == null;

        /// <summary>Moves the tween to the given time of its own clock, completing it at its end.</summary>
        internal abstract void Goto(float time);

        internal virtual void Deactivate()
        {
            active = false;
            DOTween.running.Remove(this);
        }

        /// <summary>Sets completed, leaves the running list, then calls OnComplete once.</summary>
        internal void Complete()
        {
            completed = true;
            Deactivate();
            DOTween.Invoke(onComplete);
        }

        /// <summary>Stops the tween; with complete it first jumps to its end and runs its OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Goto(float.PositiveInfinity);
            if (active) Deactivate();
        }

        /// <summary>A yield instruction that waits while the tween is alive and not complete.</summary>
        public CustomYieldInstruction WaitForCompletion() => new TweenWait(this);

        private sealed class TweenWait : CustomYieldInstruction
        {
            private readonly Tween tween;

            public TweenWait(Tween tween) { this.tween = tween; }

            public override bool keepWaiting => tween.active && !tween.completed;
        }
    }

    /// <summary>A tween of one value of one target: begin reads the start value, update sets an eased progress, finish sets the exact end.</summary>
    public class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        private readonly Action begin;
        private readonly Action<float> update;
        private readonly Action finish;
        private bool begun;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> update, Action finish)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.update = update;
            this.finish = finish;
        }

        internal override bool IsDead => target == null || base.IsDead;

        internal override void Goto(float time)
        {
            if (!active) return;
            if (IsDead)
            {
                Deactivate();
                return;
            }
            if (!begun)
            {
                begun = true;
                begin();
            }
            elapsed = Math.Max(0f, time);
            if (elapsed >= duration - DOTween.Epsilon)
            {
                finish();
                Complete();
            }
            else
            {
                update(DOTween.Evaluate(ease, elapsed / duration));
            }
        }
    }

    /// <summary>A timeline of tweens and callbacks on its own linear clock; it completes after its last item.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float position;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> items = new List<Item>();

        internal Sequence()
        {
        }

        public Sequence Append(Tween tween) => Insert(duration, tween);

        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        /// <summary>The tween leaves the free-running list and is driven by this sequence from the given position.</summary>
        public Sequence Insert(float atPosition, Tween tween)
        {
            if (tween == null || tween == this || tween.sequence != null || !tween.active) return this;
            DOTween.running.Remove(tween);
            tween.sequence = this;
            tween.elapsed = 0f;
            Add(new Item { position = atPosition, tween = tween });
            duration = Math.Max(duration, atPosition + tween.duration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Add(new Item { position = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        // Kept in order of position (insertion order among equals), so earlier items act first in a long step.
        private void Add(Item item)
        {
            int index = items.Count;
            while (index > 0 && items[index - 1].position > item.position) index--;
            items.Insert(index, item);
        }

        internal override void Goto(float time)
        {
            if (!active) return;
            if (IsDead)
            {
                Deactivate();
                return;
            }
            float now = Math.Min(Math.Max(0f, time), duration);
            elapsed = now;
            foreach (Item item in items.ToArray())
            {
                if (!active) return;
                if (now < item.position - DOTween.Epsilon) break;
                if (item.callback != null)
                {
                    if (item.fired) continue;
                    item.fired = true;
                    DOTween.Invoke(item.callback);
                }
                else if (item.tween.active)
                {
                    item.tween.Goto(now - item.position);
                }
            }
            if (active && time >= duration - DOTween.Epsilon) Complete();
        }

        /// <summary>The tweens inside die with the sequence.</summary>
        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item item in items)
            {
                if (item.tween != null && item.tween.active) item.tween.Deactivate();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return tween;
        }

        /// <summary>The tween is killed once the object is destroyed.</summary>
        public static T SetLink<T>(this T tween, GameObject gameObject) where T : Tween
        {
            tween.link = gameObject;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
