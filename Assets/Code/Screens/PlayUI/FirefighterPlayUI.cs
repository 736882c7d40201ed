/*
 * Wires the firefighter play controls to a car. If the car has a cannon, the water button is
 * shown, and pressing or releasing it enables or disables that cannon. Otherwise a cannon
 * component is ensured on the car body, initialised with false, and used only for its target. The
 * monkey button spawns a random monkey prefab near the car while that cannon has a target, limited
 * by monkeySpawnDelay. Each frame, monkeyOn or monkeyOff fires whenever target presence changes.
 */
using Assets.Code.Firefighters;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine.Events;

namespace Assets.Code.Screens.PlayUI {
  public class FirefighterPlayUI : StandardPlayUI {
    public GameObject[] monkeys;
    public float monkeySpawnDelay = 1;
    /// <summary>
    /// Starting at -1 with a delay of 1 lets a click pass from Time.time 0 onward.
    /// </summary>
    float lastSpawnTime = -1;

    public Vector3 mokeySpawnOffset;

    public UIClickForwarder monkey, water;

    public UnityEvent monkeyOn;
    public UnityEvent monkeyOff;

    /// <summary>
    /// Starts true, so monkeyOff fires on the first frame if there is no target, and nothing fires
    /// if there is one.
    /// </summary>
    bool previousActive = true;

    public void init(BaseCar car) {
      var cannonOpt = F.opt(car.GetComponentInChildren<FirefighterCannon>());
      water.gameObject.SetActive(cannonOpt.isDefined);
      foreach (var cannon in cannonOpt) {
        cannon.init(car.body, true);
        var uiDownUpForwarder = water.gameObject.EnsureComponent<UIDownUpForwarder>();
        uiDownUpForwarder.onUp.subscribe(delegate { cannon.enableCannon(false); });
        uiDownUpForwarder.onDown.subscribe(delegate { cannon.enableCannon(true); });
      }

      var cannonForMonkey = cannonOpt.getOrElse(() => {
        var cannon = car.body.gameObject.EnsureComponent<FirefighterCannon>();
        cannon.init(car.body, false);
        return cannon;
      });
      monkey.onClick.subscribe(delegate {
        if (cannonForMonkey.activeTarget == null) return;
        // With the last spawn at 5.0 and a delay of 1, clicks before 6.0 are ignored.
        if (Time.time < lastSpawnTime + monkeySpawnDelay) return;
        lastSpawnTime = Time.time;

        var position = car.body.transform.position + mokeySpawnOffset;
        Instantiate(monkeys.random().get, position, Quaternion.identity);
      });

      ASync.EveryFrame(this, () => {
        setMonkeyActive(cannonForMonkey.activeTarget != null);
        return true;
      });
    }

    void setMonkeyActive(bool active) {
      if (active == previousActive) return;
      previousActive = active;

      if (active) monkeyOn.Invoke();
      else monkeyOff.Invoke();
    }
  }
}
