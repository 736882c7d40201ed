// The host example: plays the engine's part (builds the scenes, runs frames, feeds typed input) and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player {
  public static class Program {
    public static int Main(string[] args) {
      // The first argument not starting with -- picks the game type, defaulting to fkr; e.g.
      // advanced --prefs p.txt gives advanced.
      var type = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "fkr";
      var prefs = Array.IndexOf(args, "--prefs");
      // The argument after --prefs goes to PlayerPrefs.useFile before any scene starts.
      if (prefs >= 0) PlayerPrefs.useFile(args[prefs + 1]);
      Scenes.start(type);
      string line;
      // Reads until end of input or quit; blank lines are skipped, others are echoed with > before
      // running, and a failing command prints its message without ending the loop.
      while ((line = Console.ReadLine()) != null) {
        line = line.Trim();
        if (line == "") continue;
        if (line == "quit") break;
        Console.WriteLine("> " + line);
        try { run(line); }
        catch (Exception e) { Console.WriteLine("error: " + e.Message); }
      }
      return 0;
    }

    public static void run(string line) {
      // The first word is the command and the trimmed rest its argument, e.g. "tap Screens/Play"
      // gives tap and Screens/Play.
      var i = line.IndexOf(' ');
      var cmd = i < 0 ? line : line.Substring(0, i);
      var arg = i < 0 ? "" : line.Substring(i + 1).Trim();
      switch (cmd) {
        // Each pointer command hands a fresh event to every handler on the object; handlers of
        // other kinds get null from the cast and are skipped.
        case "tap": pointer(arg, h => (h as IPointerClickHandler)?.OnPointerClick(new PointerEventData(null)), true); break;
        case "down": pointer(arg, h => (h as IPointerDownHandler)?.OnPointerDown(new PointerEventData(null))); break;
        case "up": pointer(arg, h => (h as IPointerUpHandler)?.OnPointerUp(new PointerEventData(null))); break;
        // A frame runs after the press so the game sees the key before the next command.
        case "key": Input.press(key(arg)); Engine.frame(); break;
        case "unkey": Input.release(key(arg)); Engine.frame(); break;
        // Seconds parse with the invariant culture, so 0.5 reads the same on any locale.
        case "wait": Engine.runFor(float.Parse(arg, CultureInfo.InvariantCulture)); break;
        case "screen": screen(); break;
        case "show": show(arg); break;
        case "redeem": Scenes.redeem(arg); Engine.frame(); break;
        case "console": Scenes.console(arg); Engine.frame(); break;
        default: Console.WriteLine("unknown command: " + cmd); break;
      }
    }

    /// <summary>
    /// Names match KeyCode ignoring case; an unknown name throws, which Main reports as an error.
    /// </summary>
    static KeyCode key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    static GameObject find(string path) {
      // GameObject.Find sees only active objects, hence the message wording.
      var g = GameObject.Find(path);
      if (g == null) Console.WriteLine($"no active object at {path}");
      return g;
    }

    static void pointer(string path, Action<IEventSystemHandler> send, bool tap = false) {
      var g = find(path);
      if (g == null) return;
      foreach (var h in g.GetComponents<IEventSystemHandler>()) send(h);
      // A tap on a collider that no UI handler takes is the engine's mouse down on it.
      if (tap && g.GetComponent<Collider2D>() != null && g.GetComponent<IEventSystemHandler>() == null) g.SendMessage("OnMouseDown");
      // One frame runs after the events so their effects show in the next listing.
      Engine.frame();
    }

    /// <summary>
    /// Builds the full hierarchy path, e.g. Screens/Menu/Play, the form find accepts.
    /// </summary>
    public static string path(Transform t) => t.parent == null ? t.name : path(t.parent) + "/" + t.name;

    // The active screens, then the shared UI beside them (back, settings, coins, open dialogs ...).
    static void screen() {
      // Active screens print under their own heading; then each active child of the loader's
      // screens root that is not a screen is listed without one.
      foreach (var s in UnityEngine.Object.FindObjectsOfType<Assets.Code.Screen>().Where(s => s.gameObject.activeInHierarchy)) {
        Console.WriteLine($"screen: {s.name}");
        list(s.transform);
      }
      foreach (Transform t in Scenes.loader.screens.transform)
        if (t.gameObject.activeInHierarchy && t.GetComponent<Assets.Code.Screen>() == null) list(t);
    }

    static void list(Transform root) {
      // Includes root itself and, by default, only its active descendants; [tap] marks objects
      // with a click or down handler, the ones tap and down reach.
      foreach (var t in root.GetComponentsInChildren<Transform>()) {
        var text = t.GetComponent<Text>();
        var click = t.GetComponent<IPointerClickHandler>() != null || t.GetComponent<IPointerDownHandler>() != null;
        if (text != null) Console.WriteLine($"  {path(t)}: \"{text.text}\"{(click ? " [tap]" : "")}");
        else if (click) Console.WriteLine($"  {path(t)} [tap]");
      }
    }

    static void show(string p) {
      var g = find(p);
      if (g == null) return;
      var t = g.transform;
      Console.WriteLine($"{path(t)}: active {g.activeSelf}, position {t.position}, scale {t.localScale}");
      foreach (var text in g.GetComponents<Text>()) Console.WriteLine($"  text \"{text.text}\", colour {text.color}");
      foreach (var image in g.GetComponents<Image>()) Console.WriteLine($"  image fill {image.fillAmount}, colour {image.color}");
      // Rotation prints only when the z angle is nonzero.
      if (t.eulerAngles.z != 0) Console.WriteLine($"  rotation {t.eulerAngles.z:0}");
      // Each block prints 0 when its bar is faded below full alpha, otherwise its fill; e.g. two
      // full and one faded give 1 1 0.
      foreach (var bar in g.GetComponents<game_general.Utils.Behaviours.BlockBar>()) Console.WriteLine($"  blocks {string.Join(" ", bar.GetComponentsInChildren<game_general.Utils.Behaviours.BlockBarElement>().Select(e => e.bar.color.a < 1 ? 0 : e.bar.fillAmount))}");
      foreach (var car in g.GetComponents<Assets.Code.BaseCar>()) Console.WriteLine($"  car max speed {car.maxSpeed}, velocity {car.body.velocity}");
      foreach (var path in g.GetComponents<Ferr2DT_PathTerrain>().Select(f => f.Path.pathVerts)) Console.WriteLine($"  path {path.Count} points, {path.FirstOrDefault()} to {path.LastOrDefault()}");
      // The rate shown is the emission curve's constantMax, the field particles sets.
      foreach (var ps in g.GetComponents<ParticleSystem>()) Console.WriteLine($"  particles {(ps.emission.enabled ? "on" : "off")}, rate {ps.emission.rate.constantMax}{(ps.isPlaying ? ", playing" : "")}");
    }
  }
}
