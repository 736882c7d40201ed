/*
 * Shows a fractional count as a row of BlockBarElement blocks, cloning the first block when more
 * are needed and destroying trailing ones when fewer are. Setting activeActions refreshes each
 * block's fill, and clicking a block pushes its 1-based position to click. Awake must run before
 * anything else touches the bar, since it builds the block list and reads the template's colors.
 */
using UnityEngine;
using System;
using System.Linq;
using com.beltelor.LORVARELLib.Components.Interfaces;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace game_general.Utils.Behaviours {
    public class BlockBar : MonoBehaviour, IMB_Start, IMB_Awake {
        [SerializeField] BlockBarElement firstBlock;
        List<BlockBarElement> blockList;
        [SerializeField] Color inactiveColor = new Color(1, 1, 1, 0.3f);
        [SerializeField] bool activeOnlyLast = false;
        float _activeActions = 1;
        Transform blockContainer;
        Color activeColor;
        Color backgroundColor;
        Subject<int> _click = new Subject<int>();

        public com.beltelor.LORVARELLib.Reactive.IObservable<int> click { get { return _click; } }

        public float activeActions {
            get { return _activeActions; }
            set {
                if (_activeActions != value) {
                    _activeActions = value;
                    // set block values
                    refreshValues();
                }
            }
        }

        public uint maxActions {
            get { return (uint) blockList.Count; }
            set {
                // There is never fewer than one block. New blocks are clones of the first, with
                // their colors and a zero value set afresh.
                value = Math.Max(value, 1);
                while (blockList.Count < value) {
                    var newBlock = UnityEngine.Object.Instantiate(blockList[0]);
                    newBlock.transform.SetParent(blockContainer.transform, false);
                    newBlock.activeColor = activeColor;
                    newBlock.inactiveColor = inactiveColor;
                    newBlock.backgroundColor = backgroundColor;
                    newBlock.value = 0;
                    blockList.Add(newBlock);
                    // The count is read after Add, so the nth block always reports n; each closure
                    // keeps its own copy.
                    var number = blockList.Count;
                    newBlock.gameObject.uiClick().subscribe(_ => _click.push(number));
                }
                // Blocks are removed from the end, so the template at index 0 always stays.
                while (blockList.Count > value) {
                    UnityEngine.Object.Destroy(blockList.Last().gameObject);
                    blockList.RemoveAt(blockList.Count - 1);
                }
            }
        }
        public void Awake() {
            blockContainer = transform;
            activeColor = firstBlock.bar.color;
            backgroundColor = firstBlock.backgroundColor;
            firstBlock.gameObject.uiClick().subscribe(_ => _click.push(1));
            blockList = new List<BlockBarElement> { firstBlock };
            refreshColors();
        }

        public void Start() {
            refreshValues();
        }

        void refreshValues() {
            var activeBlocks = Mathf.CeilToInt(activeActions);
            // The bar grows to fit the value but is never shrunk here.
            if (blockList.Count < activeBlocks) maxActions = (uint)activeBlocks;
            for (int i = 0; i < blockList.Count; i++) {
                // For activeActions 2.3, blocks 0 and 1 get 1 and block 2 gets 0.3. For 3, the
                // epsilon makes floor give 2, so the last block gets 1 rather than 0. With
                // activeOnlyLast only the last active block is filled, and a value of 0 empties
                // every block.
                blockList[i].value =
                    i == activeBlocks - 1 ?
                    activeActions - Mathf.Floor(activeActions - 0.00001f) :
                    activeOnlyLast ? 0 : i < activeBlocks ? 1 : 0;
            }
        }
        void refreshColors() {
            for (int i = 0; i < blockList.Count; i++) {
                blockList[i].activeColor = activeColor;
                blockList[i].inactiveColor = inactiveColor;
                blockList[i].backgroundColor = backgroundColor;
            }
        }
        public void setColors(Color active, Color inactive, Color background) {
            activeColor = active;
            inactiveColor = inactive;
            backgroundColor = background;
            refreshColors();
            refreshValues();
        }

        public void setColors(Color active) {
            // The derived colors keep the current inactive and background alpha values, passed to
            // withAlpha.
            setColors(
                active: active,
                inactive: active.withAlpha(inactiveColor.a),
                background: active.withAlpha(backgroundColor.a)
            );
        }

        public void withEachElemet<T>(Action<T> f) where T : BlockBarElement {
            foreach(var block in blockList) {
                // Blocks that are not a T are skipped.
                F.opt(block as T).each(f);
            }
        }

        /// <summary>
        /// ind is zero-based; a block there that is not a T is ignored.
        /// </summary>
        public void withIndElemet<T>(int ind, Action<T> f) where T : BlockBarElement {
            F.opt(blockList[ind] as T).each(f);
        }
    }
}
