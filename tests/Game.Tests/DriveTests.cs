/*
 * Drives City-1 through the Harness for the "pony" and "advanced" game types and checks what the
 * play screen does. This covers winning, losing by turning over, restarts, the drive sounds,
 * config-driven tilt buttons, the speed cap, the camera floor and death line, pickups, hit-sound
 * throttling and the linear tween. The level helper resets the game and navigates the menus, and
 * the tests then hold controls down and wait in game time. The car and play screen are read fresh
 * on each access, because every Harness.start rebuilds them.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Code;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class DriveTests {
    const string Done = "Screens/LevelFinished/";
    static PlayScreen play => Player.Scenes.loader.screens.play;
    static BaseCar car => PlayScreen.carInstance.get;
    /// <summary>
    /// Regex.Escape makes the part match literally, so counts include every occurrence in the log.
    /// </summary>
    static int count(string s, string part) => Regex.Matches(s, Regex.Escape(part)).Count;
    // The path of the play UI's control (the standard go button or the advanced gas pedal, a tilt button).
    static string ui(params string[] names) => Player.Program.path(play.GetComponentsInChildren<Transform>().First(t => names.Contains(t.name)));
    /// <summary>
    /// "down" holds the control pressed until a matching "up".
    /// </summary>
    static string go => "down " + ui("Go", "Gas");

    // Starts City-1 through the menus of the game type.
    static void level(string type, Func<string, string> config = null) {
      Harness.start(type, config);
      // The pony type passes through a Customize screen and has no car select. The other types
      // pick Car1 and press Play on the level info.
      Harness.run(type == "pony"
        ? new[] { "tap Screens/Start/Play", "tap Customize(Clone)/Play", "tap Screens/WorldSelect/City", "tap Screens/LevelSelect/LevelSelectPanel/ButtonsParent/1" }
        : new[] { "tap Screens/Start/Play", "tap Screens/WorldSelect/City", "tap Screens/CarSelect/Car1", "tap Screens/LevelSelect/LevelSelectPanel/ButtonsParent/1", "tap Screens/LevelSelect/LevelInfo/Play" });
      Assert.Contains("level_started | Started | City-1", Harness.printed);
    }

    [Theory, InlineData("pony", "level_started | Started | City-2"), InlineData("advanced", "\"Level 2\"")]
    public void driveAndWin(string type, string next) {
      level(type);
      var body = car.body;
      var o = Harness.run(go, "wait 3");
      Assert.True(body.transform.position.x > 10);
      o += Harness.run("wait 3");
      Assert.Equal(3, count(o, "sound: coin"));
      // City-1 has three coins and one star along its track.
      Assert.Equal(1, play.achievementStars.value);
      foreach (var s in new[] { "sound: finish", "level_finished | Won | City-1", "avg_fps City-1 | 55-60", "tries_till_first_completion City-1 | 1" })
        Assert.Contains(s, o);
      Assert.True(GameObject.Find(Done + "Won"));
      // The Next button is not shown straight after the win; 2 seconds later it has appeared at
      // full scale next to the final coin count of 35.
      Assert.Null(GameObject.Find(Done + "Won/Next"));
      Harness.run("wait 2");
      Assert.Equal("35", GameObject.Find(Done + "CoinsText").GetComponent<Text>().text);
      Assert.Equal(Vector3.one, GameObject.Find(Done + "Won/Next").transform.localScale);
      // Pony starts City-2 directly, while advanced opens the info panel of level 2.
      Assert.Contains(next, Harness.run("tap " + Done + "Won/Next", "screen"));
    }

    [Fact]
    public void backAfterARestartFromTheFinishReachesLevelSelect() {
      level("pony");
      Harness.run(go, "wait 9", "tap " + Done + "Won/Restart", "wait 0.1", go, "wait 9", "tap Screens/Back");
      Assert.True(Player.Scenes.loader.screens.levelSelect.gameObject.activeSelf);
    }

    [Fact]
    public void gasDrivesForwardAgainAfterAFullSpeedReverse() {
      level("advanced");
      Harness.run("down " + ui("Brake"), "wait 2.5", "up " + ui("Brake"));
      // Held brake drives backwards past maxSpeed, and the gas must still turn the car around.
      Assert.True(car.body.velocity.x < -car.maxSpeed);
      Harness.run(go, "wait 1.5");
      Assert.True(car.body.velocity.x > 0);
    }

    [Fact]
    public void advancedPlayUIShowsTheGoalsAndTheStarsPickedUp() {
      level("advanced");
      var o = Harness.run("wait 0.1", "screen", go, "wait 3", "screen");
      foreach (var s in new[] { "GoalsText: \"Goals: Time 60, Flips 1\"", "StarsText: \"Stars: 0\"", "StarsText: \"Stars: 1\"" }) Assert.Contains(s, o);
    }

    [Theory, InlineData("pony", false), InlineData("advanced", true)]
    public void loseByTurningOver(string type, bool button) {
      level(type);
      // Pony tilts with the keyboard and advanced with the on-screen button. A held button needs
      // no release, so "wait 0" stands in as the release step.
      string tilt = button ? "down " + ui("LeftTilt") : "key LeftArrow", release = button ? "wait 0" : "unkey LeftArrow";
      Harness.run(tilt, "wait 3", release);
      Assert.Equal(PlayScreen.PlayState.LOST, play.state.value);
      Assert.True(GameObject.Find(Done + "Lost"));
      // Restart from the lost panel starts City-1 again. Home leads to car select.
      Assert.Contains("level_started | Started | City-1", Harness.run("tap " + Done + "Lost/Restart"));
      Assert.True(play.gameObject.activeSelf);
      Harness.run(tilt, "wait 3", release, "tap " + Done + "Lost/Home");
      Assert.True(Player.Scenes.loader.screens.carSelect.gameObject.activeSelf);
    }

    [Fact]
    public void soundsOfTheDrive() {
      level("pony");
      Harness.run(go);
      var loop = car.body.GetComponent<AudioSource>();
      Assert.True(loop.isPlaying);
      Assert.Equal("drive", loop.clip.name);
      // The drive loop starts silent and its volume follows the car's speed ratio, reaching over
      // 0.9 after 1.5 seconds.
      Assert.Equal(0, loop.volume, 2);
      Harness.run("wait 1.5");
      Assert.Equal(car.getCurrentSpeedRatio(), loop.volume, 3);
      Assert.True(loop.volume > .9f);
      var o = Harness.run("wait 4.5");
      // Exactly one hit sound plays on the rest of the way to the finish.
      Assert.Equal(1, count(o, "sound: hit"));
      Assert.Contains("sound: finish", o);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void tiltButtonsFollowTheConfig(bool enabled) {
      // The edit replaces the exact default text, so it only takes effect while the config spells
      // the tilt block that way.
      level("pony", c => c.Replace("\"tilt-controls\": { \"enabled\": false }", "\"tilt-controls\": { \"enabled\": " + (enabled ? "true" : "false") + " }"));
      var tilt = play.transform.Find("PlayUI(Clone)/Controls/LeftTilt");
      Assert.Equal(enabled, tilt.gameObject.activeSelf);
      Assert.Equal(Player.Scenes.loader.worlds[0].worldButtonLockEffectColor, tilt.GetComponent<Image>().color);
    }

    // The rules.

    [Theory, InlineData(3f), InlineData(6f)]
    public void speedIsCapped(float max) {
      level("pony");
      car.maxSpeed = max;
      Harness.run(go, "wait 2");
      // Up to 0.3 above the cap is allowed.
      Assert.InRange(car.body.velocity.magnitude, max, max + .3f);
    }

    [Fact]
    public void carIsLostOnlyOnceTurnedOver() {
      level("pony");
      var c = car;
      Harness.run("key LeftArrow", "wait 1");
      Assert.False(c.lost);
      Harness.run("wait 1");
      // Holding the tilt for 1 second is not enough to lose; by 2 seconds the car has turned over
      // and is lost.
      Assert.True(c.lost);
    }

    [Theory, InlineData(-19f, PlayScreen.PlayState.PLAYING), InlineData(-21f, PlayScreen.PlayState.LOST)]
    public void cameraFloorAndDeathLine(float y, PlayScreen.PlayState state) {
      level("pony");
      Harness.run("wait 3");
      // The camera settles at height 4 rather than following the car lower.
      Assert.Equal(4f, play.camera.transform.position.y, 1);
      car.body.transform.position = new Vector3(0, y);
      Harness.run("wait 0.1");
      // The death line lies between -19 and -21: at -19 play goes on, and at -21 the level is
      // lost.
      Assert.Equal(state, play.state.value);
    }

    [Theory, InlineData("Level/Coin"), InlineData("Level/Star")]
    public void pickupsCountOnce(string path) {
      level("pony");
      var at = GameObject.Find(path).transform.position;
      var o = "";
      foreach (var y in new[] { 1f, 5f, 1f }) {
        // The car is put on the pickup, moved away to height 5 and put back; the pickup must still
        // count only once.
        car.body.transform.position = new Vector3(at.x, y);
        o += Harness.run("wait 0.1");
      }
      Assert.Equal(1, path.EndsWith("Coin") ? count(o, "sound: coin") : play.achievementStars.value);
    }

    // Two bumps a metre apart: the second hit plays only when hard (8 and up) while the first still sounds.
    [Theory, InlineData(6f, 1), InlineData(12f, 2)]
    public void collisionSoundsAreThrottled(float speed, int sounds) {
      level("pony");
      car.maxSpeed = speed;
      Assert.Equal(sounds, count(Harness.run(go, "wait 3"), "sound: hit"));
    }

    [Fact]
    public void linearTweenReachesItsTargetAndCallsBackOnce() {
      Engine.reset();
      var n = new RxRef<int>(0);
      var done = 0;
      var tween = new LinearTweenData(n, 10, () => done++);
      var frames = 0;
      // update returns true once the tween has reached its target. Counting frames at the default
      // frame time gives about 2 seconds for 0 to 10.
      while (!tween.update()) { Engine.frame(); frames++; }
      Assert.Equal(10, n.value);
      Assert.Equal(1, done);
      Assert.InRange(frames * Engine.frameTime, 1.9f, 2.2f);
    }
  }
}
