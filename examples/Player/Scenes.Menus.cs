// The menus' part of the main scene: the car buttons in a row with a lock mark each, a car icon off-centre, scaled and offset, the world unlock screen's buy button, and in
// the advanced type a car that stars unlock.
using System.Linq;
using Assets.Code;
using Assets.Code.Models;
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
  public static partial class Scenes {
    static void menus(ScreensBinding binding, CarSprites[] cars) {
      binding.carLocks = binding.carButtons.Select(b => {
        var t = node("Locked", b.transform, false);
        t.gameObject.AddComponent<Text>().text = "Locked";
        return t.gameObject;
      }).ToArray();
      for (var i = 0; i < 3; i++) binding.carButtons[i].transform.localPosition = new Vector3(4 * i - 4, 0);
      cars[1].iconScaleFactor = .5f;
      cars[1].iconOffset = new Vector2(0, 1);
      cars[1].transform.GetChild(0).localPosition = new Vector3(1, 0);
      binding.worldUnlock.buy = button("Buy", binding.worldUnlock.transform, "Buy");
      if (gameType == "advanced") cars[2].gameObject.AddComponent<CarUnlockCondition>().starCount = 2;
    }
  }
}
