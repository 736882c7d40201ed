// Stand-in for DOTween (DG.Tweening): tweens advance in the engine's frame loop (default ease OutQuad) and call OnComplete at their end.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { Engine.onFrame.Add(update); }

        static void update() {
            foreach (var t in tweens.ToArray())
                if (t.step(Time.deltaTime)) tweens.Remove(t);
        }
    }

    public abstract class Tween {
        public TweenCallback onComplete;
        internal float duration, elapsed;
        internal bool playing = true, backwards, started, autoKill = true;

        protected Tween(float duration) { this.duration = duration; DOTween.tweens.Add(this); }

        internal abstract void startup();
        internal abstract void apply(float t);

        // Returns true when the tween is over and killed.
        internal bool step(float dt) {
            if (!playing) return false;
            if (!started) { started = true; startup(); }
            elapsed = Mathf.Clamp(elapsed + (backwards ? -dt : dt), 0, duration);
            var t = duration > 0 ? elapsed / duration : (backwards ? 0 : 1);
            apply(t * (2 - t));
            if (backwards ? elapsed > 0 : elapsed < duration) return false;
            playing = false;
            if (backwards) return false;
            if (onComplete != null) onComplete();
            return autoKill;
        }
    }

    public class Tweener : Tween {
        readonly System.Action onStart;
        readonly System.Action<float> onApply;

        internal Tweener(float duration, System.Action onStart, System.Action<float> onApply) : base(duration) {
            this.onStart = onStart;
            this.onApply = onApply;
        }

        internal override void startup() { if (onStart != null) onStart(); }
        internal override void apply(float t) { if (onApply != null) onApply(t); }
    }

    public static class ShortcutExtensions {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
            var from = Vector3.zero;
            return new Tweener(duration, () => from = target.localScale, t => target.localScale = from + (endValue - from) * t);
        }
    }

    public static class TweenSettingsExtensions {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions {
        public static T Play<T>(this T t) where T : Tween {
            t.playing = true;
            return t;
        }
    }
}
