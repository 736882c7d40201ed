// The special worlds' part of the scenes: the RC car's turbo, the tank's cannon, the fire truck's water cannon with its
// helpers, and the fires of the Fire levels.
using System;
using Assets.Code;
using Assets.Code.Firefighters;
using Assets.Code.Health;
using Assets.Code.Models;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Sounds;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player {
  public static partial class Scenes {
    /// <summary>
    /// Picks the play UI by world name; any other world gets the standard one.
    /// </summary>
    static Type playUIType(string world) => world == "RC" ? typeof(RCPlayUI) : world == "Tank" ? typeof(TankPlayUI)
      : world == "Fire" ? typeof(FirefighterPlayUI) : typeof(StandardPlayUI);

    /// <summary>
    /// Sets only the emission's constantMax, 10 unless given; the flames use 40.
    /// </summary>
    static ParticleSystem particles(string name, Transform parent, float rate = 10) {
      var p = add<ParticleSystem>(name, parent);
      var em = p.emission;
      // emission is a struct view onto the system, so setting rate through the copy em still
      // changes it.
      em.rate = new ParticleSystem.MinMaxCurve { constantMax = rate };
      return p;
    }

    // A button of the play UI's controls, labelled with its name unless given a label.
    static T control<T>(Component ui, string name, string label = null) where T : Component {
      // The control goes under the UI's Controls child, where the later Find("Controls/...")
      // lookups expect it.
      var b = add<T>(name, ui.transform.Find("Controls"));
      b.gameObject.AddComponent<Text>().text = label ?? name;
      // The Image lets the play UI or the tint code colour the button, e.g. the helper starts
      // grey.
      b.gameObject.AddComponent<Image>();
      return b;
    }

    static SoundInfo sound(string name, Transform parent) {
      var s = add<SoundInfo>(name + "Sound", parent);
      // The object is the clip name plus Sound, e.g. turboSound for turbo.
      s.clip = clip(name);
      return s;
    }

    static ContinuousSoundPlayer loop(GameObject g, string name) {
      var s = g.AddComponent<ContinuousSoundPlayer>();
      set(s, "info", new ContinuousSoundInfo { clip = clip(name) });
      return s;
    }

    static FirefighterCannon cannon(Transform parent) {
      var c = add<FirefighterCannon>("Cannon", parent);
      // Placed at (0.5, 0.8) relative to whatever it is attached to, car body or helper alike.
      c.transform.localPosition = new Vector3(.5f, .8f);
      c.waterParticles = particles("Water", c.transform);
      c.sound = loop(c.gameObject, "water");
      return c;
    }

    // The world's own car and play UI, on top of the drive's.
    static void special(WorldBinding w) {
      // Every branch below uses this cast, so the world's car prefab must be a Car.
      var c = (Car) w.carPrefab;
      if (w.playUIPrefab is RCPlayUI rc) {
        var sprites = car("RC");
        // The RC sprites and the world share one sprite type list holding rc.
        sprites.types = w.spriteTypes = new[] { "rc" };
        w.cars = new[] { sprites };
        set(sprites.gameObject.AddComponent<RCTurboParticles>(), "particles", new[] { particles("Exhaust", sprites.transform) });
        // The turbo parameters start from the car, then get their own max speed of 12 and wheel
        // force of 10.
        var turbo = new RCPlayUI.CarSpeedParameters(c);
        set(turbo, "maxSpeed", 12f);
        set(turbo, "wheelForce", 10f);
        set(rc, "turboParameters", turbo);
        set(rc, "turbo", control<UIClickForwarder>(rc, "Turbo"));
        set(rc, "turboImage", rc.transform.Find("Controls/Turbo").GetComponent<Image>());
        set(rc, "turboDuration", 2f);
        set(rc, "turboCooldown", 5f);
        set(rc, "turboSound", sound("turbo", rc.transform));
      }
      else if (w.playUIPrefab is TankPlayUI tank) {
        var gun = c.gameObject.AddComponent<CarProjectileBinding>();
        // The muzzle sits under the car body at (1.7, 0.3) in its space, so shots follow the body.
        gun.shotPosition = node("Muzzle", c.body.transform);
        gun.shotPosition.localPosition = new Vector3(1.7f, .3f);
        gun.pushBackForce = 2;
        gun.fireForce = 20;
        gun.projectileDecayTimer = 1;
        gun.cooldown = 2;
        gun.projectilePrefab = GameObject.prefab("Shell", typeof(Projectile), typeof(Rigidbody2D)).GetComponent<Projectile>();
        // The shell's body field is wired to the Rigidbody2D the prefab was made with.
        gun.projectilePrefab.body = gun.projectilePrefab.GetComponent<Rigidbody2D>();
        set(tank, "fireClick", control<UIClickForwarder>(tank, "Fire"));
        set(tank, "fireImage", tank.transform.Find("Controls/Fire").GetComponent<Image>());
      }
      else if (w.playUIPrefab is FirefighterPlayUI ff) {
        // The fire truck drives slowly, capped at 3.
        c.maxSpeed = 3;
        cannon(c.body.transform);
        ff.water = control<UIClickForwarder>(ff, "Water");
        ff.monkey = control<UIClickForwarder>(ff, "Helper");
        ff.monkey.GetComponent<Image>().color = Color.gray;
        ff.mokeySpawnOffset = new Vector3(-3, 0);
        // Fresh events, so HelperButtonTint has something to add its listeners to.
        ff.monkeyOn = new UnityEvent();
        ff.monkeyOff = new UnityEvent();
        var helper = GameObject.prefab("Helper", typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(FirefighterMonkey));
        // A trigger, so the helper passes through other colliders while the collider still reports
        // overlaps.
        helper.GetComponent<BoxCollider2D>().isTrigger = true;
        var m = helper.GetComponent<FirefighterMonkey>();
        m.body = helper.GetComponent<Rigidbody2D>();
        // Each helper gets its own cannon, built the same way as the truck's.
        m.cannon = cannon(helper.transform);
        m.maxSpeed = 8;
        m.activeTime = 4;
        m.walkDistanceFromFire = 3;
        ff.monkeys = new[] { helper };
        // The world object carries the load-time parts: FirefightersOnLoad with its extinguished
        // sound, and HelperButtonTint.
        w.gameObject.AddComponent<FirefightersOnLoad>().extinguishedSound = sound("extinguished", w.transform);
        w.gameObject.AddComponent<HelperButtonTint>();
      }
    }

    // Fires in the Fire levels (the finish moved on past them), the shell's smoke in the Tank levels.
    static void worldLevel(string world) {
      // Expects an object named Level in the loaded scene; Find returning null would throw here.
      var root = GameObject.Find("Level").transform;
      if (world == "Tank") root.GetComponent<WorldBindingLevelPart>().splashParticles = GameObject.prefab("Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
      if (world != "Fire") return;
      // The finish moves to x 80, beyond the fires at 30 and 44.
      root.Find("Finish").localPosition = new Vector3(80, 1);
      foreach (var x in new[] { 30, 44 }) {
        // One trigger fire per x, each with flames at rate 40 and a looping fire sound.
        var fire = box("Fire", root, x, 1, 16, 6);
        fire.GetComponent<BoxCollider2D>().isTrigger = true;
        particles("Flames", fire.transform, 40);
        loop(fire, "fire");
        var f = fire.AddComponent<FirefighterFire>();
        f.fireExtinguished = new UnityEvent();
        // x is the foreach variable, fresh per pass, so each log names its own fire's position.
        f.fireExtinguished.AddListener(() => Debug.Log($"fire at {x} out"));
      }
    }

    // The scene's own wiring of the helper button: lit while the cannon has a target, dimmed otherwise.
    class HelperButtonTint : MonoBehaviour, IOnLevelLoad {
      /// <summary>
      /// Adds listeners to the monkey events of each Fire play UI found at load, looking up each
      /// button image once.
      /// </summary>
      public void run() {
        foreach (var ui in Object.FindObjectsOfType<FirefighterPlayUI>()) {
          var image = ui.monkey.GetComponent<Image>();
          ui.monkeyOn.AddListener(() => image.color = Color.white);
          ui.monkeyOff.AddListener(() => image.color = Color.gray);
        }
      }
    }
  }
}
