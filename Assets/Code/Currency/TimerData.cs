/*
 * Each update call adds the frame time to an accumulator and spends it in fixed slices of
 * timerDuration divided by the start distance. Each slice moves the shared reactive value one unit
 * toward the target and fires ping first. Going from 10 to 0 over 2 seconds gives one step every
 * 0.2 seconds.
 */
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Currency
{
    /**
     * Provides update() method, which should be called every frame to move
     * currentValue step by step towards target over the given duration.
     **/
    public class TimerData
    {
        private readonly int target;
        private readonly float rate;
        private readonly RxRef<int> currentValue;
        private float delta;

        public event System.Action ping;
        public event System.Action done;

        public TimerData(RxRef<int> currentValue, int target, float timerDuration = 2f)
        {
            this.currentValue = currentValue;
            this.target = target;
            delta = 0f;
            rate = timerDuration / Mathf.Abs(currentValue.value - target);
        }

        public bool update()
        {
            // done fires, and true is returned, on the update call after the value has reached the
            // target, and again on every later call.
            if (currentValue.value == target)
            {
                done?.Invoke();
                return true;
            }
            delta += Time.deltaTime;
            // The loop lets a long frame take several steps at once. The second condition stops it
            // from stepping past the target.
            while (delta > rate && currentValue.value != target)
            {
                ping?.Invoke();
                currentValue.value += 1 * System.Math.Sign(target - currentValue.value);
                delta -= rate;
            }
            return false;
        }
    }
}
