/*
 * One block of a BlockBar: setting value fills its image and fires the activate or deactivate hook
 * when it reaches full or empty, for subclasses to override.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace game_general.Utils.Behaviours {
    public class BlockBarElement : MonoBehaviour {
        public Image bar;
        [Header("Optional")]
        public Image background;
        [NonSerialized] public Color inactiveColor;
        [NonSerialized] public Color activeColor;

        /// <summary>
        /// Starts at -1 so the first value of 0 or 1 always fires its hook.
        /// </summary>
        float _value = -1f;
        public float value {
            set {
                // change the color of the block if it's empty
                if( value == 0 && background == null) {
                    // An empty block without a background image is drawn full in the inactive
                    // color, so it stays visible.
                    bar.fillAmount = 1;
                    bar.color = inactiveColor;                  
                } else {
                    bar.fillAmount = value;
                    bar.color = activeColor;
                }
                // activate or deactivate event
                if (value == 1 && _value != 1) activate();
                else if (value == 0 && _value != 0) deactivate();
                _value = value;
            }
        }
        
        public Color backgroundColor {
            get { return background == null ? Color.white : background.color; }
            set {
                if (background != null) {
                    background.color = value;
                }
            }
        }

        protected virtual void activate() { }
        protected virtual void deactivate() { }
    }
}
