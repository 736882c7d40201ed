/*
 * Holds a RectTransform to a fixed width-to-height ratio by rewriting one side of sizeDelta
 * whenever its dimensions change. calculateRatio, an inspector button, captures the current ratio.
 */
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [AdvancedInspector.AdvancedInspector(true)]
    [RequireComponent(typeof(RectTransform))]
    public class UIKeepAspect : UIBehaviour {

        public enum Type {
            RESIZE_WIDTH,
            RESIZE_HEIGHT,
        }

        public Type resizeType;
        public float ratio = 1f;

        RectTransform rt;

        [AdvancedInspector.Inspect]
        void calculateRatio() {
            var rect = GetComponent<RectTransform>();
            ratio = rect.rect.width / rect.rect.height;
        }

        protected override void OnRectTransformDimensionsChange() {
            if (rt == null) {
                rt = GetComponent<RectTransform>();
            }

            var d = rt.sizeDelta;
            if (resizeType == Type.RESIZE_HEIGHT) {
                // Height follows width: ratio 2 and a width of 300 give a height of 150.
                d.y = rt.rect.width / ratio;
            }
            else if (resizeType == Type.RESIZE_WIDTH) { 
                // Width follows height: ratio 2 and a height of 150 give a width of 300.
                d.x = rt.rect.height * ratio;
            }

            rt.sizeDelta = d;
        }
    }
}
