/*
 * Play-mode tests for the special cars and world objects: the RC turbo, the tank's shell, and the
 * fire car's water cannon and helper monkey. The play helper starts an fkr game, unlocks the named
 * world by watching a video, and opens its first level with Car1. Tests then send timed presses to
 * the on-screen controls and read component state, button fill amounts and the printed log.
 */
using System.Linq;
using Assets.Code;
using Assets.Code.Firefighters;
using Assets.Code.Health;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class WorldsTests {
    const string ui = "Screens/Play/PlayUI(Clone)/Controls/";
    static string play(string w, params string[] more) {
      Harness.start("fkr");
      // The first tap on the world opens its unlock screen; WatchVideo unlocks it, so the second
      // tap goes on to car selection.
      return Harness.run(new[] { "tap Screens/Start/Play", $"tap Screens/WorldSelect/{w}", "tap Screens/WorldUnlock/WatchVideo",
        $"tap Screens/WorldSelect/{w}", "tap Screens/CarSelect/Car1", "tap Screens/LevelSelect/LevelSelectPanel/ButtonsParent/1" }.Concat(more).ToArray());
    }
    static T get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    static T[] all<T>() where T : Object => Object.FindObjectsOfType<T>();
    static float fill(string b) => get<Image>(ui + b).fillAmount;
    static string tap(string b) => "tap " + ui + b;
    /// <summary>
    /// Holds Go for the given seconds, then releases it.
    /// </summary>
    static string[] drive(float s) => new[] { "down " + ui + "Go", "wait " + s, "up " + ui + "Go" };

    [Fact]
    public void rcTurboSpeedsUpForItsDurationThenRestoresTheValuesCapturedAtInit() {
      var s = play("RC", drive(.2f));
      var car = get<Car>("RCCar(Clone)");
      var exhaust = get<ParticleSystem>("RCCar(Clone)/Body/RC(Clone)/Exhaust").emission;
      // Writing maxSpeed after init does not change what turbo uses: turbo gives 12 and 10, twice
      // the 6 and 5 read at init, and ending restores 6 and 5.
      car.maxSpeed = 9;
      s += Harness.run(tap("Turbo"));
      Assert.Equal((12f, 10f, true, 0), (car.maxSpeed, car.wheelForce, exhaust.enabled, (int) (fill("Turbo") * 10)));
      // The tap while turbo is active does nothing; after turbo ends the button refills and is at
      // 4 tenths here.
      s += Harness.run("wait 1", tap("Turbo"), "wait 1.1");
      Assert.Equal((6f, 5f, false, 4), (car.maxSpeed, car.wheelForce, exhaust.enabled, (int) (fill("Turbo") * 10)));
      s += Harness.run("wait 3", tap("Turbo"));
      // Two turbo sounds in total confirm that the tap made while turbo was active was ignored.
      Assert.Equal((12f, 2), (car.maxSpeed, s.Split("sound: turbo").Length - 1));
    }

    [Fact]
    public void tankFiresAShellThatPuffsAwayAfterItsDecayTime() {
      play("Tank", drive(.5f));
      var body = get<Car>("TankCar(Clone)").body;
      var speed = body.velocity.x;
      // Two quick taps make one shell, and firing lowers the car's x speed by 2.
      Harness.run(tap("Fire"), tap("Fire"));
      var shell = all<Projectile>().Single();
      Assert.Equal(speed - 2, body.velocity.x, 3);
      Assert.InRange(shell.transform.position.x - get<Transform>("TankCar(Clone)/Body/Muzzle").position.x, 0, 1);
      Harness.run("wait 1.1");
      // After its decay time the shell is destroyed, one smoke effect remains and the fire button
      // is half refilled.
      Assert.Equal((false, 1, 5), ((bool) shell.gameObject, all<ParticleSystem>().Count(p => p.name == "Smoke(Clone)"), (int) (fill("Fire") * 10)));
      Harness.run("wait 1", tap("Fire"));
      // A new shot after the refill still leaves only one shell, since the first is gone.
      Assert.Single(all<Projectile>());
    }

    [Fact]
    public void waterAndAHelperPutOutAFire() {
      var s = play("Fire", "down " + ui + "Go", "wait 3", tap("Helper"));
      // Helper tapped too early makes no monkey, and the button stays gray.
      Assert.Equal((0, Color.gray), (all<FirefighterMonkey>().Length, get<Image>(ui + "Helper").color));
      s += Harness.run("wait 4.5", "up " + ui + "Go", "down " + ui + "Water", "wait .5", tap("Helper"), tap("Helper"));
      var cannon = get<FirefighterCannon>("FireCar(Clone)/Body/Cannon");
      var fire = GameObject.Find("Level/Fire");
      Assert.Equal((fire, 1, Color.white), (cannon.activeTarget.gameObject, all<FirefighterMonkey>().Length, get<Image>(ui + "Helper").color));
      Assert.InRange(cannon.transform.eulerAngles.z, 1, 8);
      s += Harness.run("wait 1.4", "up " + ui + "Water");
      // The fire at 30 reports going out right before the extinguish sound.
      Assert.Contains("fire at 30 out\nsound: extinguished", s);
      // The fire's collider and flames are off, the water stops, and the monkey has flipped to
      // scale -1 to head back.
      Assert.Equal((false, 0f, false, -1f), (fire.GetComponent<Collider2D>().enabled, get<ParticleSystem>("Level/Fire/Flames").emission.rate.constantMax,
        cannon.waterParticles.emission.enabled, all<FirefighterMonkey>()[0].transform.localScale.x));
    }

    [Fact]
    public void theCannonKeepsItsFirstFireWhoseFlamesShrinkThenFallsBackToTheNext() {
      play("Fire", drive(12.3f));
      var cannon = get<FirefighterCannon>("FireCar(Clone)/Body/Cannon");
      var fires = all<FirefighterFire>();
      float rate() => fires[0].GetComponentInChildren<ParticleSystem>().emission.rate.constantMax;
      Assert.Equal(fires[0].gameObject, cannon.activeTarget.gameObject);
      fires[0].takeDamage(1);
      var half = rate();
      fires[0].takeDamage(1);
      Harness.run("wait .1");
      // One hit halves the first fire's flame rate to 22, a second drives it to 0, and the cannon
      // moves on to the next fire.
      Assert.Equal((22f, 0f, fires[1].gameObject), (half, rate(), cannon.activeTarget.gameObject));
      fires[1].takeDamage(2);
      Harness.run("wait .1");
      // With both fires out the cannon has no target.
      Assert.False(cannon.hasTarget);
    }

    [Theory]
    [InlineData(4f, false)]
    [InlineData(1.5f, true)]
    public void theHelperRunsSpraysThenTurnsBackWhenTheFireIsOutOrItsTimeIsUp(float activeTime, bool burning) {
      play("Fire", drive(7.5f).Append(tap("Helper")).ToArray());
      var m = all<FirefighterMonkey>().Single();
      m.activeTime = activeTime;
      Harness.run("wait .3");
      // While the monkey is still running its cannon is off.
      Assert.False(m.cannon.cannonEnabled);
      Harness.run("wait .9");
      Assert.Equal((true, 1f), (m.cannon.cannonEnabled, m.transform.localScale.x));
      Harness.run("wait 2");
      // When done it stops spraying, turns back to scale -1 and changes to layer 8.
      Assert.Equal((false, -1f, 8, burning), (m.cannon.cannonEnabled, m.transform.localScale.x, m.gameObject.layer, get<Collider2D>("Level/Fire").enabled));
    }
  }
}
