/*
 * Level picker screen whose levelStart stream passes on the level button clicks of its panel; the
 * property is virtual so subclasses can supply another source.
 */
using UnityEngine;
using AdvancedInspector;


using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using Assets.Code.Screens.ScreenElements;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Models;

namespace Assets.Code.Screens.Forwarded {
    [AdvancedInspector(true)]
    public class LevelSelectScreen : ForwardedScreen
    {
        [SerializeField] protected Assets.Code.Screens.ScreenElements.LevelSelectPanelBase levelSelectPanel;

        public virtual Observable<LevelId> levelStart { get { return levelSelectPanel.levelButtonClick; } }
    }

}
