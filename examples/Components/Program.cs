// The components example: plays the engine's part for the components that no game code uses or places
// (the windy sprite, the UI outline and sizers, the mouse-down forwarder, the library's sync op and number extensions)
// and prints what each computed.
using System;
using System.Linq;
using System.Threading;
using Assets;
using Assets.Vendor.TLPLib.Components.Forwarders;
using Assets.Vendor.TLPLib.Concurrent;
using Assets.Vendor.TLPLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Components {
  public static class Program {
    // Runs on its own thread and calls back from there, as a plugin does.
    class Executor : OtherThreadExecutor<int> {
      /// <summary>
      /// The action gets the success and error callbacks and decides which one to call, or neither,
      /// so each sync case below is just a lambda.
      /// </summary>
      readonly Action<Action<int>, Action<Exception>> run;
      public Executor(Action<Action<int>, Action<Exception>> run) { this.run = run; }
      /// <summary>
      /// Each call starts a new thread and returns at once, so the callbacks arrive from that
      /// thread and never from the caller's.
      /// </summary>
      public void execute(Action<int> success, Action<Exception> error) => new Thread(() => run(success, error)).Start();
    }

    /// <summary>
    /// Wraps the action in an Executor, runs it through SyncOtherThreadOp and turns the result into
    /// text; an exception escaping execute is caught and printed by its message as rethrown "…", so
    /// a failing case still lets Main print the rest.
    /// </summary>
    static string sync(Action<Action<int>, Action<Exception>> run) {
      try { return new SyncOtherThreadOp<int>(new Executor(run), 100).execute().ToString(); }
      catch (Exception e) { return "rethrown \"" + e.Message + "\""; }
    }

    public static void Main() {
      // Set up inactive, then enabled as a scene loads it.
      var windy = new GameObject("Windy", typeof(MeshFilter), typeof(MeshRenderer));
      // The object is made inactive before WindySprite is added, so its OnEnable waits until
      // sprite, type and shift are set below; OnEnable reads all three to build the mesh.
      windy.SetActive(false);
      var sprite = windy.AddComponent<WindySprite>();
      sprite.sprite = Sprite.Create(new Texture2D(64, 32), new Rect(0, 0, 64, 32), Vector2.zero, 32);
      sprite.type = WindySprite.Type.CIRCULAR;
      sprite.shift = 7;
      windy.AddComponent<WindySpriteManager>().speed = 5;
      // Activating fires WindySprite.OnEnable, which builds the shared mesh from the sprite data
      // and assigns the shared windy material.
      windy.SetActive(true);
      Engine.runFor(.5f);
      var mesh = windy.GetComponent<MeshFilter>().sharedMesh;
      // Prints the vertex count, each vertex colour as r/g/b, and the material's _speed float.
      Console.WriteLine($"windy sprite: {mesh.vertices.Length} vertices, wind colours " +
        $"{string.Join(" ", mesh.colors32.Select(c => $"{c.r}/{c.g}/{c.b}"))}; shared material speed " +
        windy.GetComponent<MeshRenderer>().sharedMaterial.GetFloat(Shader.PropertyToID("_speed")));

      var image = new GameObject("Image", typeof(RectTransform)).AddComponent<Image>();
      // The plain count is the base Graphic mesh, which OnPopulateMesh builds as one quad of four
      // vertices.
      var plain = image.mesh.currentVertCount;
      image.gameObject.AddComponent<SuperOutline>().effectDistance = new Vector2(2, 1);
      Console.WriteLine($"outlined image: {plain} vertices plain, {image.mesh.currentVertCount} outlined");

      var panel = new GameObject("Panel", typeof(RectTransform)).GetComponent<RectTransform>();
      panel.gameObject.AddComponent<UIKeepAspect>().ratio = 2;
      panel.gameObject.AddComponent<UIScaleOnChage>().target = 320;
      // The size is set only after both sizers are on the object; the printed size and localScale
      // are what they made of the 100x640 request.
      panel.sizeDelta = new Vector2(100, 640);
      Console.WriteLine($"rect resized to 100x640 (aspect 2, scale 1 at width 320): size {panel.rect.size}, scale {panel.localScale}");

      var box = new GameObject("Box", typeof(BoxCollider2D));
      box.AddComponent<OnMouseDownForwarder>().onMouseDown.subscribe(_ => Console.WriteLine("mouse down on Box: the subscriber got it"));
      // SendMessage plays the engine's part for a click on the collider; the line prints only if
      // the forwarder passes it to its subscriber.
      box.SendMessage("OnMouseDown");

      // The three cases are success with 5, an error, and an action that calls neither callback,
      // which leaves the op to run into its time-out.
      Console.WriteLine($"sync op: value {sync((s, e) => s(5))}, error {sync((s, e) => e(new Exception("no answer")))}, " +
        $"time-out gives {sync((s, e) => { })} (the default; nothing thrown)");
      // The inputs include the .5 ties and a negative tie, so the output shows how halves round.
      Console.WriteLine("roundToInt: " + string.Join(" ", new[] { .5f, 1.5f, 2.5f, -2.5f, 2.6f }.Select(f => $"{f} -> {f.roundToInt()}")));
      // Seed 1 makes the five values the same on every run.
      var random = new System.Random(1);
      Console.WriteLine("nextFloat(2, 5): " + string.Join(" ", Enumerable.Range(0, 5).Select(_ => random.nextFloat(2, 5).ToString("0.000"))));
    }
  }
}
