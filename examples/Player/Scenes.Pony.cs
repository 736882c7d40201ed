// The pony type's customization screen: three items, each locked until the whole game is unlocked, and the button
// that buys the whole game.
using System.Linq;
using Assets.Code.Screens;
using UnityEngine.UI;

namespace Player {
  public static partial class Scenes {
    static void ponyScreen(PonyCustomizeScreen p) {
      p.play.GetComponent<Text>().text = "Play";
      p.buy.GetComponent<Text>().text = "Buy the whole game";
      p.wholeGame.sku = "whole_game";
      p.itemLocks = Enumerable.Range(1, 3).Select(i => {
        var item = add<Text>("Item" + i, p.transform);
        item.text = "Item " + i;
        var l = add<Text>("Lock", item.transform);
        l.text = "Locked";
        return l.gameObject;
      }).ToArray();
    }
  }
}
