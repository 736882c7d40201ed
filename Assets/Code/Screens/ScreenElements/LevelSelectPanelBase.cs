using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.ScreenElements {
  /// <summary>
  /// A button per level of the selected world, named by its number and rebuilt each time the
  /// panel shows; a level the world can't play yet is greyed out and ignores clicks.
  /// </summary>
  public class LevelSelectPanelBase : MonoBehaviour {
    [SerializeField] UIClickForwarder buttonPrefab;
    [SerializeField] Transform buttonsParent;

    readonly Subject<LevelId> _levelButtonClick = new Subject<LevelId>();
    public Observable<LevelId> levelButtonClick => _levelButtonClick;

    readonly List<UIClickForwarder> buttons = new List<UIClickForwarder>();

    void OnEnable() {
      foreach (var b in buttons) Destroy(b.gameObject);
      buttons.Clear();
      var world = GetComponentInParent<Screen>().selectedWorld.value;
      for (var i = 0; i < world.binding.numberOfLevels; i++) {
        var id = new LevelId(i);
        var button = Instantiate(buttonPrefab);
        button.transform.SetParent(buttonsParent, false);
        button.gameObject.name = ((LevelNumber) id).value.ToString();
        var playable = world.canPlayLevel(id);
        var label = button.GetComponentInChildren<Text>();
        label.text = button.gameObject.name;
        label.color = playable ? Color.white : Color.gray;
        if (playable) button.onClick.subscribe(_ => _levelButtonClick.push(id));
        buttons.Add(button);
      }
    }
  }
}
