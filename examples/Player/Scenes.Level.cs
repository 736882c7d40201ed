// The drive's part of the scenes: each world's car and HUD, the finished screen's panels, and a level (road, coins,
// a star, two bumps, the Finish).
using System.Linq;
using Assets.Code;
using Assets.Code.Advanced;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
  public static partial class Scenes {
    static Sprite sprite(string name) {
      // Pivot at the centre and 32 pixels per unit make each sprite one world unit square.
      var s = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(.5f, .5f), 32);
      s.name = name;
      return s;
    }

    /// <summary>
    /// The clip carries only a name, so it is told apart in output.
    /// </summary>
    static AudioClip clip(string name) => new AudioClip { name = name };

    // The level's coin: a trigger tagged coin.
    static GameObject coinAt(Transform parent, float x) => box("Coin", parent, x, 1, .5f, .5f, tag: "coin");

    // A box at (x, y) under parent, with a collider and a sprite.
    static GameObject box(string name, Transform parent, float x, float y, float w, float h, Sprite s = null, string tag = "Untagged") {
      var g = new GameObject(name, typeof(BoxCollider2D), typeof(SpriteRenderer)) { tag = tag };
      g.transform.SetParent(parent, false);
      g.transform.localPosition = new Vector3(x, y);
      g.GetComponent<BoxCollider2D>().size = new Vector2(w, h);
      // Any tagged box (coin, star, Finish) becomes a trigger; untagged ones such as the road and
      // bumps stay solid.
      g.GetComponent<BoxCollider2D>().isTrigger = tag != "Untagged";
      // Without a given sprite each box gets a fresh one named after it; the road and bumps pass
      // the shared sprites that level's sound data lists.
      g.GetComponent<SpriteRenderer>().sprite = s ?? sprite(name);
      return g;
    }

    // The world's car (a body on two wheels) and its HUD: the go button and the tilt buttons, tinted per world.
    static void drive(WorldBinding w) {
      // The advanced game type gets an AdvancedCar component, any other type a plain Car.
      var car = GameObject.prefab(w.name + "Car", gameType == "advanced" ? typeof(AdvancedCar) : typeof(Car)).GetComponent<Car>();
      car.body = box("Body", car.transform, 0, 0, 3, 1).AddComponent<Rigidbody2D>();
      set(car, "wheels", new[] { -1, 1 }.Select(x => box("Wheel", car.body.transform, x, -.7f, .8f, .8f).AddComponent<Rigidbody2D>()).ToArray());
      car.maxSpeed = 6;
      car.wheelForce = 5;
      car.rotationForce = 3;
      w.carPrefab = car;
      // Red is 1 and green grows with the world name's length: a 4-letter name gives green 0.5, an
      // 8-letter one gives yellow.
      w.worldButtonLockEffectColor = new Color(1, w.name.Length / 8f, 0);
      var ui = GameObject.prefab("PlayUI", typeof(RectTransform), playUIType(w.name)).GetComponent<StandardPlayUI>();
      var controls = node("Controls", ui.transform);
      set(ui, "controls", controls);
      set(ui, "goButton", control<UIDownUp>(ui, "Go"));
      // Takes the first Image found under the UI, inactive ones included.
      ui.goButtonImage = ui.GetComponentInChildren<Image>(true);
      set(ui, "leftTilt", control<UIDownUp>(ui, "LeftTilt", "<"));
      set(ui, "rightTilt", control<UIDownUp>(ui, "RightTilt", ">"));
      set(ui, "leftTiltImage", controls.Find("LeftTilt").GetComponent<Image>());
      set(ui, "rigthTiltImage", controls.Find("RightTilt").GetComponent<Image>());
      w.playUIPrefab = ui;
    }

    // The finished screen's won and lost panels, each with its restart and home; next in the won panel.
    static void levelFinished(Assets.Code.Screens.Forwarded.LevelFinishedScreenBase s) {
      // Won and lost labels act as parents of their panels' buttons; Next goes under Won only.
      Transform won = label("Won", s.transform, "Won").transform, lost = label("Lost", s.transform, "Lost").transform;
      set(s, "wonGO", won.gameObject);
      set(s, "lostGO", lost.gameObject);
      set(s, "restartOnWin", button("Restart", won, "Restart"));
      set(s, "homeOnWin", button("Home", won, "Home"));
      set(s, "restartOnLose", button("Restart", lost, "Restart"));
      set(s, "homeOnLose", button("Home", lost, "Home"));
      set(s, "next", button("Next", won, "Next"));
    }

    static void level(Transform root) {
      var play = loader.screens.play;
      play.coinAudio = new Audio { clip = clip("coin") };
      play.GetComponentInChildren<AudioSource>(true).clip = clip("engine");
      Sprite road = sprite("road"), bump = sprite("bump");
      var level = root.gameObject.AddComponent<Level>();
      level.useFinishDelay = true;
      level.finishDelaySeconds = 1;
      var lp = level.worldBindingLp = root.gameObject.AddComponent<WorldBindingLevelPart>();
      // Pairs the bump sprite with a hit sound; the two Bump boxes below use that same sprite
      // instance, and the Road uses the road sprite paired with the drive sound.
      lp.hitSoundData = new[] { new HitSoundData { sprite = bump, sound = sound("hit", root) } };
      lp.driveSoundData = new[] { new DriveSoundData { sprite = road, sound = new ContinuousSoundInfo { clip = clip("drive") } } };
      lp.finishSound = sound("finish", root);
      // The road below is centred at (100, -1) and 2 tall, so its top is y 0 and it spans x -20 to
      // 220; the start sits one unit above it.
      node("Start Position", root).localPosition = new Vector3(0, 1);
      box("Road", root, 100, -1, 240, 2, road);
      // Three coins at x 5, 7 and 9, each at height 1.
      foreach (var x in new[] { 5, 7, 9 }) coinAt(root, x);
      box("Star", root, 12, 1, .5f, .5f, tag: "star").AddComponent<AchievementStar>();
      // Bumps are 0.6 square centred at y 0.3, so their bottoms rest on the road's top at y 0.
      box("Bump", root, 16, .3f, .6f, .6f, bump);
      box("Bump", root, 17, .3f, .6f, .6f, bump);
      // The finish is a 1-wide, 10-tall trigger centred at (26, 1), spanning y -4 to 6.
      box("Finish", root, 26, 1, 1, 10, tag: "Finish");
    }
  }
}
