/*
 * Scales the object uniformly by how far its RectTransform's width or height has moved from a
 * stored target size. calculateTarget, an inspector button, records the current size on the chosen
 * axis as that target.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    [AdvancedInspector.AdvancedInspector(true)]
    [RequireComponent(typeof(RectTransform))]
    public class UIScaleOnChage : UIBehaviour {

        public enum Type {
            ON_WIDTH,
            ON_HEIGHT,
        }

        public Type constraintType;
        public float target = 1f;

        RectTransform rt;

        [AdvancedInspector.Inspect]
        void calculateTarget() {
            var rect = GetComponent<RectTransform>();
            if (constraintType == Type.ON_WIDTH) {
                target = rect.rect.width;
            } else {
                target = rect.rect.height;
            }
        }

        protected override void OnRectTransformDimensionsChange() {

            if (rt == null) {
                rt = GetComponent<RectTransform>();
            }

            float scaleF;
            if (constraintType == Type.ON_WIDTH) {
                // A target of 200 with a width of 400 gives a scale of 2 on all three axes.
                scaleF = rt.rect.width / target;
            } else {
                scaleF = rt.rect.height / target;
            }

            transform.localScale = Vector3.one * scaleF;
        }
    }
}
