// Stand-in for DOTween Pro's DOTweenAnimation component: a reusable tween of `duration` seconds that can restart, pause and play backwards; it animates nothing.
using UnityEngine;

namespace DG.Tweening {
    public class DOTweenAnimation : MonoBehaviour {
        public float duration = 1;
        [System.NonSerialized] public Tween tween;

        Tween get() {
            if (tween == null) tween = new Tweener(duration, null, null) { playing = false, autoKill = false };
            tween.duration = duration;
            return tween;
        }

        public void DORestart(bool fromHere = false) {
            var t = get();
            t.elapsed = 0;
            t.backwards = false;
            t.playing = true;
        }

        public void DOPause() { get().playing = false; }

        public void DOPlayBackwards() {
            var t = get();
            t.backwards = true;
            t.playing = true;
        }
    }
}
