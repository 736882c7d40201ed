/*
 * Checks single components and library helpers in isolation. These are hill generation with its
 * coin placement, the windy sprite meshes and their shared material, UI outline, aspect and scale
 * effects, the block bar, the other-thread executor wrapper, random and rounding extensions, and
 * the mouse-down forwarder. Most tests build bare GameObjects by hand; only hills starts the
 * Harness and loads a scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets;
using Assets.Code.Utils;
using Assets.Vendor.TLPLib.Components.Forwarders;
using Assets.Vendor.TLPLib.Concurrent;
using Assets.Vendor.TLPLib.Extensions;
using com.beltelor.LORVARELLib.Extensions;
using game_general.Utils.Behaviours;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests {
  public class ComponentsTests {
    [Fact]
    public void hills() {
      Harness.start("fkr");
      SceneManager.LoadScene("Desert-1");
      // Single also checks that the scene holds exactly one of each generator.
      var hill = Object.FindObjectsOfType<HillGeneratorSinus>().Single();
      var ground = Object.FindObjectsOfType<HillGenerator>().Single();
      // The path the editor's pass built, from 0 to size.
      Assert.Equal(Enumerable.Range(0, 9).Select(i => new Vector2(i * 3, (float)ground.hillFunction(i / 2f) * .5f)), ground.GetComponent<Ferr2DT_PathTerrain>().builtVerts);
      // A main camera is created and tagged when the scene has none, so coin spawning can follow
      // the camera.
      var cam = (Camera.main ?? new GameObject("Cam", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>()).transform;
      // The ground's coins at 19, 21, 23; rows of 10 coins 10 apart, from 110; the next once the camera is within 100 of
      // the last. All are the level's coin.
      foreach (var (x, rows) in new[] { (0, 1), (100, 1), (101, 2) }) {
        cam.position = new Vector3(x, 0);
        Engine.runFor(.1f);
        var coins = Object.FindObjectsOfType<Collider2D>().Where(c => c.name == "Coin(Clone)" && c.isTrigger && c.CompareTag("coin"))
          .Select(c => c.transform.position).OrderBy(p => p.x).ToArray();
        // At camera x 100 the last coin at 200 is exactly 100 away, which does not yet count as
        // within. At 101 the second row, 310 to 400, appears.
        Assert.Equal(new[] { 19f, 21, 23 }.Concat(new[] { 11, 31 }.Take(rows).SelectMany(r => Enumerable.Range(r, 10)).Select(i => i * 10f)), coins.Select(p => p.x));
        // The ground path maps vertex i to x = 3i and hillFunction(i/2), so world x maps to input
        // x/6; x = 3 gives i = 1 and input 0.5. The coins sit 1 above that half-scaled surface.
        Assert.All(coins.Take(3), p => Assert.Equal(ground.hillFunction(p.x / 6) * .5 + 1, p.y, 3));
        Assert.All(coins.Skip(3), p => Assert.Equal(hill.hillFunctionScaled(p.x) + 10, p.y, 3));
      }

      // With isPlaying false, the display component takes its editor drawing path and emits debug
      // lines for the hill. isPlaying is set back afterwards.
      Application.isPlaying = false;
      new GameObject("Display").AddComponent<HillGeneratorDisplay>().generator = hill;
      Engine.frame();
      Assert.Equal(12, Debug.lines.Count);
      Application.isPlaying = true;

      // The default coin settings place no coins, and Start returns.
      var idle = new GameObject("Idle").AddComponent<HillGenerator>();
      // Start runs on a task, and Wait returns false after 1 second if it has not finished, so a
      // Start that never returns fails the test instead of blocking it.
      Assert.True(Task.Run(idle.Start).Wait(1000));
    }

    [Fact]
    public void windySprites() {
      Engine.reset();
      var g = new GameObject("Windy", typeof(MeshFilter), typeof(MeshRenderer));
      var w = g.AddComponent<WindySprite>();
      w.sprite = Sprite.Create(new Texture2D(64, 32), new Rect(0, 0, 64, 32), Vector2.zero, 32);
      // Toggling enabled forces the sprite to rebuild its mesh with the new type and shift before
      // the shared mesh is read.
      Mesh mesh(WindySprite.Type type, byte shift) {
        w.type = type; w.shift = shift;
        w.enabled = false; w.enabled = true;
        return g.GetComponent<MeshFilter>().sharedMesh;
      }
      string colours(Mesh m) => string.Join(" ", m.colors32.Select(c => $"{c.r}/{c.g}/{c.b}"));
      var linear = mesh(WindySprite.Type.LINEAR, 7);
      // Vertices: top-left, top-right, bottom-left, bottom-right; the pivot is at bottom-left.
      Assert.Equal("254/0/7 254/254/7 0/0/7 0/254/7", colours(linear));
      // In both meshes the blue channel carries the shift of 7.
      Assert.Equal("114/0/7 255/254/7 0/0/7 228/227/7", colours(mesh(WindySprite.Type.CIRCULAR, 7)));
      Assert.Same(WindySpriteHelper.getDefaultMaterial(), g.GetComponent<MeshRenderer>().sharedMaterial);
      // The same type and shift give back the very same mesh object, while a different shift
      // builds a new one.
      Assert.Same(linear, mesh(WindySprite.Type.LINEAR, 7));
      Assert.NotSame(linear, mesh(WindySprite.Type.LINEAR, 8));

      g.AddComponent<WindySpriteManager>().speed = 5;
      Engine.frame();
      // After one frame the manager has written its speed into the shared default material's
      // _speed property.
      Assert.Equal(5, WindySpriteHelper.getDefaultMaterial().GetFloat(Shader.PropertyToID("_speed")));
    }

    [Fact]
    public void uiEffects() {
      var image = new GameObject("Label").AddComponent<Image>();
      image.gameObject.AddComponent<SuperOutline>().effectDistance = new Vector2(2, 1);
      var v = new UIVertex();
      Vector3 at(int i) { image.mesh.PopulateUIVertex(ref v, i); return v.position; }
      // The outline draws the image's 6-vertex quad 8 times, plus the original, for 9 × 6 = 54
      // vertices.
      Assert.Equal(54, image.mesh.currentVertCount);
      for (var k = 0; k < 8; k++)
        Assert.True((new Vector3(Mathf.Cos(k * Mathf.PI / 4) * 2, Mathf.Sin(k * Mathf.PI / 4)) - (at(k * 6) - at(48))).magnitude < 1e-4);

      var panel = new GameObject("Panel", typeof(RectTransform)).GetComponent<RectTransform>();
      panel.gameObject.AddComponent<UIKeepAspect>().ratio = 2;
      panel.gameObject.AddComponent<UIScaleOnChage>().target = 320;
      panel.sizeDelta = new Vector2(100, 640);
      // Keeping a ratio of 2 at a height of 640 widens the panel to 1280, and 1280 over the target
      // of 320 gives a scale of 4.
      Assert.Equal(new Vector2(1280, 640), panel.rect.size);
      Assert.Equal(Vector3.one * 4, panel.localScale);
    }

    [Fact]
    public void blockBar() {
      var g = new GameObject("Bar");
      // The object stays inactive while the first block is set, so the bar sees it when it
      // activates.
      g.SetActive(false);
      var bar = g.AddComponent<BlockBar>();
      var block = new GameObject("Block", typeof(Image)).AddComponent<BlockBarElement>();
      block.bar = block.GetComponent<Image>();
      block.transform.SetParent(g.transform, false);
      Player.Scenes.set(bar, "firstBlock", block);
      g.SetActive(true);
      bar.setColors(Color.gray, Color.white, Color.white);
      bar.activeActions = 2.4f;
      var images = bar.GetComponentsInChildren<Image>();
      // 2.4 active actions give two full blocks and one block filled to 0.4, with the bar adding
      // blocks after the first.
      Assert.Equal(new[] { 1, 1, .4f }, images.Select(i => i.fillAmount), (a, b) => Math.Abs(a - b) < 1e-4);
      Assert.All(images, i => Assert.Equal(Color.gray, i.color));
      var clicks = new List<int>();
      bar.click.subscribe(clicks.Add);
      foreach (var i in new[] { 2, 0 }) images[i].GetComponent<IPointerClickHandler>().OnPointerClick(null);
      // Clicks report 1-based block numbers: image index 2 gives 3 and index 0 gives 1.
      Assert.Equal(new[] { 3, 1 }, clicks);
    }

    class Exec(Action<Action<int>, Action<Exception>> run) : OtherThreadExecutor<int> {
      /// <summary>
      /// Runs the given body on a new thread, so success and error come back from off the calling
      /// thread.
      /// </summary>
      public void execute(Action<int> s, Action<Exception> e) => new Thread(() => run(s, e)).Start();
    }
    static int sync(Action<Action<int>, Action<Exception>> run) => new SyncOtherThreadOp<int>(new Exec(run), 50).execute();

    [Fact]
    public void libraryPieces() {
      Assert.Equal(5, sync((s, e) => s(5)));
      Assert.Throws<TimeoutException>(() => sync((s, e) => e(new TimeoutException())));
      // When neither callback is called, execute returns default(int), 0, rather than hanging. An
      // error passed to e is rethrown to the caller.
      Assert.Equal(0, sync((s, e) => { }));

      var random = new System.Random(1);
      for (var i = 0; i < 1000; i++) Assert.InRange(random.nextFloat(2, 5), 2, 5);
      // Halves round to the even neighbour: 0.5 gives 0, 2.5 gives 2 and -2.5 gives -2.
      Assert.Equal(new[] { 0, 2, 2, -2, 3 }, new[] { .5f, 1.5f, 2.5f, -2.5f, 2.6f }.Select(f => f.roundToInt()));

      Engine.reset();
      var pushes = 0;
      new GameObject("Box", typeof(BoxCollider2D)).AddComponent<OnMouseDownForwarder>().onMouseDown.subscribe(_ => pushes++);
      var ui = new GameObject("Button", typeof(BoxCollider2D));
      ui.AddComponent<OnMouseDownForwarder>().onMouseDown.subscribe(_ => pushes += 10);
      ui.uiClick();
      Harness.run("tap Box", "tap Button");
      // Only the tap on Box counts; the test expects neither uiClick nor tap to raise the Button's
      // onMouseDown.
      Assert.Equal(1, pushes);
    }
  }
}
