/*
 * Runs one level of the driving game. It spawns the car at the level's start marker and wires the
 * play UI, sound tables and car triggers to it. Each physics step feeds UI input into the car and
 * updates sounds, while each frame moves the following camera and checks whether the car fell or
 * was lost. The public init overload does the setup and sets initialized last, so FixedUpdate,
 * instance and queued onPlayScreenInitialized callbacks wait for it. lose and finish move _state
 * out of PLAYING, and levelEnded clears initialized and pushes a LevelCompletedData summary to
 * finished.
 */
using System.Collections.Generic;
using Assets.Code.Advanced;
using UnityEngine;
using System;
using System.Collections;
using Assets.Code.GamePlugins;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class PlayScreen : Screen, IMB_Start, IMB_FixedUpdate, IMB_OnEnable {
    public new Camera camera;

    [SerializeField] float cameraShakeMagnitude = 0.2f;
    /// <summary>
    /// Speed change between two physics steps above which the camera shakes for half a second; for
    /// example, velocity going from (12,0) to (0,0) differs by 12, which exceeds 10.
    /// </summary>
    [SerializeField] float cameraShakeThreshold = 10f;

    /// <summary>
    /// Optional overrides that Update uses in place of the world's zoom and camera speeds; the
    /// setup overload resets all three to none.
    /// </summary>
    public Option<float> customCameraZoom;
    public Option<float> customCameraZoomSpeed;
    public Option<float> customCameraMoveSpeed;

    public Audio coinAudio;
    readonly Subject<LevelCompletedData> _finished = new Subject<LevelCompletedData>();
    /// <summary>
    /// Moves from PLAYING to LOST, or to FINISHED and later WON; lose and finish act only while it
    /// is PLAYING, so only the first end event counts.
    /// </summary>
    readonly RxRef<PlayState> _state = new RxRef<PlayState>(PlayState.PLAYING);

    public readonly RxRef<int> achievementStars = new RxRef<int>(0);
    /// <summary>
    /// Maps a sound's instance id to how many plays of it started within their delay window;
    /// carCollision uses it to cap overlapping hits.
    /// </summary>
    readonly Dictionary<int, int> activeCollisionSounds = new Dictionary<int, int>();
    [SerializeField] AudioSource carDriveAudio;
    readonly TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(0);

    [System.NonSerialized] public float customShakeSeconds;
    [System.NonSerialized] public float customShakeMagnitude;
    [NonSerialized] public bool moveCamera = true;

    BaseCar car;
    int coins;

    [SerializeField] Text distanceText;

    const float MIN_CAMERA_Y = 4f;
    /// <summary>
    /// Both limits are offset by level.bottomLineZ in Update; with bottomLineZ 0 the camera stays
    /// at y 4 or higher, and the car is lost below y -20.
    /// </summary>
    const float DEATH_Y = -20f; 

    float finishDelaySeconds;
    float shakeSeconds;
    Vector2 prevVelocity;

    float realStartTime;
    int startFrame;
    float startedDrivingTime;
    float currentTime;

    float distance;

    bool prevGoForward;
    int clickedGoTimes;

    GameObject levelGO;
    Level level;
    WorldBindingLevelPart worldLp;

    bool initialized;
    bool toggledGoButton;
    /// <summary>
    /// gotForce sets this to 5, and FixedUpdate decrements it every step but checks for velocity
    /// jumps only once it is negative, so shake detection is skipped for six steps (values 5 down
    /// to 0).
    /// </summary>
    int pauseShake;

    WorldBinding world;

    PlayUI.PlayUI playUI;

    Dictionary<int, SoundInfo> collisionSounds;

    bool paused;

    static Option<PlayScreen> _instance { get; set; } = F.none<PlayScreen>();

    /// <summary>
    /// Returns none until the setup overload finishes and again after levelEnded clears
    /// initialized.
    /// </summary>
    public static Option<PlayScreen> instance {
      get {
        return _instance.filter(ps => ps.initialized);
      }
    }

    public static Option<BaseCar> carInstance {
      get {
        return instance.map(ps => ps.car);
      }
    }

    public override bool useBackground {
      get { return false; }
    }

    #region Event
    public Observable<LevelCompletedData> finished {
      get { return _finished; }
    }

    static event Act<PlayScreen> _onPlayScreenInitialized;

    /// <summary>
    /// If an initialized screen exists the callback runs at once; otherwise it is queued, and
    /// waitForInit fires it one time and then clears the queue.
    /// </summary>
    public static void onPlayScreenInitialized(Act<PlayScreen> callback) {
      foreach (var ps in instance) {
        callback(ps);
        return;
      }
      _onPlayScreenInitialized += callback;
    }
    #endregion

    public IRxVal<PlayState> state {
      get { return _state; }
    }

    /// <summary>
    /// Registers this screen as _instance before the level is set up, which is why instance filters
    /// on initialized; the distance readout is shown only in the editor.
    /// </summary>
    protected override void init() {
      _instance = this.some();
      camera.transparencySortMode = TransparencySortMode.Perspective;

      if (Application.isEditor) {
        distanceText.text = $"{distance}m";
      }
      else {
        distanceText.gameObject.SetActive(false);
      }
    }

    public override bool recordInHistory {
      get { return false; }
    }

    public struct CarInput {
      public readonly bool forward;
      public readonly bool back;
      public readonly float tilt;

      public CarInput(bool forward, bool back, float tilt) {
        this.forward = forward;
        this.back = back;
        this.tilt = tilt;
      }
    }

    public enum PlayState {
      PLAYING = 0,
      FINISHED = 1,
      LOST = 2,
      WON = 3
    }

    public void Start() {
      StartCoroutine(waitForInit());
    }

    /// <summary>
    /// Polls once per frame until setup completes, then fires and drops the queued callbacks.
    /// </summary>
    IEnumerator waitForInit() {
      while (!initialized) yield return null;
      if (_onPlayScreenInitialized != null) {
        _onPlayScreenInitialized(this);
        _onPlayScreenInitialized = null;
      }
    }

    public void FixedUpdate() {
      if (!initialized) return;

      CarInput carInput = playUI.fixedUpdateControls();

      var goForward = carInput.forward || toggledGoButton;
      var rotateBackward = carInput.back;
      var rotate = carInput.tilt;

      // allow keys on desktops
      if ((Application.isEditor || Debug.isDebugBuild) || Application.platform == RuntimePlatform.WindowsPlayer) {
        goForward = goForward || toggledGoButton;
      }

      // Tilt input is clamped to the range -1 to 1 before it reaches the car.
      rotate = Mathf.Clamp(rotate, -1f, 1f);
      car.updatePhysics(goForward, rotateBackward, rotate);

      var advCar = car as AdvancedCar;
      if (advCar != null) {
        // startedDrivingTime keeps moving to the current time until an AdvancedCar reports it has
        // started driving, so play time counts from the first drive; other cars keep the time set
        // during setup.
        if (!advCar.startedDriving) {
          startedDrivingTime = Time.time;
        }
      }

      // currentTime stops advancing once the state leaves PLAYING, which freezes getLevelPlayTime
      // at the finish.
      if (_state.value == PlayState.PLAYING) {
        currentTime = Time.time;
      }

      // Counts only false-to-true changes, so holding go for many steps adds one.
      if (prevGoForward != goForward) {
        prevGoForward = goForward;
        if (goForward) ++clickedGoTimes;
      }

      bool soundEnabled = (goForward || rotateBackward) && !car.wheelPositionsLocked;
      if (car.carSprites && car.carSprites.customAudio) {
        car.carSprites.customAudio.fixedUpdate(soundEnabled);
      } else {
        var rbVel = car.body.velocity.magnitude;
        // Pitch rises with speed only while the player gives input; for example, at speed 10 it is
        // 0.8 + 0.5 = 1.3, and with no input it stays at 0.8.
        carDriveAudio.pitch = .8f + (soundEnabled ? rbVel * 0.05f : 0);
      }

      var currVel = car.body.velocity;
      if (pauseShake < 0) {
        if ((prevVelocity - currVel).magnitude > cameraShakeThreshold) {
          shakeSeconds = .5f;
          if (worldLp.carShakeSound) {
            worldLp.carShakeSound.play();
          }
        }
      }
      --pauseShake;
      prevVelocity = currVel;
      
      // Adds the distance the car body moved in this step, including vertical movement.
      distance += (carLastPos - car.body.transform.position).magnitude;
      carLastPos = car.body.transform.position;
    }

    public float getLevelPlayTime() {
      return currentTime - startedDrivingTime;
    }

    Vector3 carLastPos;

    internal void Update() {
      if (!car) return;
      if (TestingShortcuts.enabled) {
        if (Input.GetKeyDown(KeyCode.A)) toggledGoButton = !toggledGoButton;
        if (Input.GetKeyDown(KeyCode.F)) finish();
      }

      var carPos = car.body.transform.position;
      // The camera depth depends on car speed unless customCameraZoom is set, in which case that
      // value replaces it.
      var initialZoom = world.initialCameraZoom - world.cameraSpeedZoom*car.body.velocity.magnitude;
      customCameraZoom.each(f => initialZoom = f);
      var destCameraPos = new Vector3(carPos.x,carPos.y, initialZoom );

      // Keeps the camera above the floor limit, then aims it 7 units ahead of the car in x.
      if (destCameraPos.y < MIN_CAMERA_Y + level.bottomLineZ) destCameraPos.y = MIN_CAMERA_Y + level.bottomLineZ;
      destCameraPos.x += 7;

      destCameraPos.y += world.cameraY;

      // Each shake adds a fresh random offset every frame until its timer runs out.
      if (shakeSeconds > 0) {
        shakeSeconds -= Time.deltaTime;
        destCameraPos += UnityEngine.Random.onUnitSphere*cameraShakeMagnitude;
      }

      if (customShakeSeconds > 0f) {
        customShakeSeconds -= Time.deltaTime;
        destCameraPos += UnityEngine.Random.onUnitSphere * customShakeMagnitude;
      }

      var moveCameraHere = moveCamera;

      // In the editor, holding the right mouse button freezes the camera.
      if (Application.isEditor) {
        if (Input.GetMouseButton(1)) moveCameraHere = false;
      }

      if (Application.isEditor) {
        distanceText.text = $"{distance.ToString("F")} m";
      }

      if (moveCameraHere) {
        var moveCamSpeed = world.cameraMoveChangeSpeed;
        customCameraMoveSpeed.each(f => moveCamSpeed = f);

        var currentCameraPos = camera.transform.position;

        var zoomCamSpeed = world.cameraZoomChangeSpeed;
        customCameraZoomSpeed.each(f => zoomCamSpeed = f);

        // Each axis closes a fraction of the remaining gap per frame; for example, a speed of 5 at
        // 60 fps closes about 8% of the gap each frame, so the camera eases rather than snaps.
        camera.transform.position = new Vector3(
          Mathf.Lerp(currentCameraPos.x, destCameraPos.x, Time.deltaTime * moveCamSpeed),
          Mathf.Lerp(currentCameraPos.y, destCameraPos.y, Time.deltaTime * moveCamSpeed),
          Mathf.Lerp(currentCameraPos.z, destCameraPos.z, Time.deltaTime * zoomCamSpeed)
        );
      }

      // Both checks may call lose in the same frame; the second call returns early because the
      // state is no longer PLAYING.
      if (carPos.y < DEATH_Y + level.bottomLineZ) lose();
      if (car.lost) {
        lose();
      }
    }

    /// <summary>
    /// Main setup for a level run; the order matters because the UI, triggers and plugins all need
    /// the car, and initialized is set only at the end.
    /// </summary>
    public PlayScreen init(
      BaseCar carPrefab, Option<CarSprites> carSprites, WorldBinding world, string label, 
      LevelId levelId, IRxVal<bool> moveGUIUp
    ) {
      nameSuffix = label;
      this.world = world;

      customCameraZoomSpeed = F.none<float>();
      customCameraZoom = F.none<float>();
      customCameraMoveSpeed = F.none<float>();

      camera.farClipPlane = world.cameraFarClip;

      moveCamera = true;

      levelGO = GameObject.Find("Level");
      level = levelGO.GetComponent<Level>();

      // Assume level.Start was already called
      worldLp = F.opt(level.worldBindingLp).getOrElse(() => {
        Log.error("Level.worldBindingLp is empty on " + label);
        return new WorldBindingLevelPart();
      });

      WaterSplash.initWorld(worldLp.splashParticles);

      // Levels that do not set their own finish delay wait half a second between FINISHED and WON.
      finishDelaySeconds = level.useFinishDelay ? level.finishDelaySeconds : .5f;
      var start = GameObject.Find("Level/Start Position");
      // On failure this returns before initialized is set and before car is made, so FixedUpdate
      // and Update stay inert.
      if (levelGO == null || start == null) {
        Log.error($"Can't initialize level. [scene name={SceneManager.GetActiveScene().name}]" +
                  $"[levelGO={levelGO}][startPos={start}]");
        return this;
      }

      // Clears the per-run counters and timers so a new run starts from zero.
      prevGoForward = false;
      clickedGoTimes = 0;
      coins = 0;
      distance = 0f;
      achievementStars.value = 0;
      toggledGoButton = false;
      realStartTime = Time.realtimeSinceStartup;
      startedDrivingTime = Time.time;
      startFrame = Time.frameCount;
      _state.value = PlayState.PLAYING;

      car = Instantiate(carPrefab);
      // The car takes the start marker's x and y but the world's depth.
      car.transform.position = start.transform.position.with3(z: F.some(world.carZ));
      carSprites.each(spr => car.addSprites(spr, worldLp.carAudioGroup));

      carLastPos = car.body.transform.position;

      // The UI prefab is cloned under this screen, and each UI variant gets its own init call
      // based on its runtime type.
      playUI = world.playUIPrefab.clone(transform: transform);
      F.opt(playUI as StandardPlayUI).each(sUI => {
        sUI.goButtonImage.sprite = world.playIcon;
        sUI.init(gameConfig, selectedWorld.value.binding, moveGUIUp);
      });

      F.opt(playUI as AdvancedPlayUI).each(aUI => {
        aUI.init(this, (AdvancedCar) car, world.getAchievements(levelId));

        aUI.pausePanelRestart.uiClick().subscribe(_ => eventStream.push(ScreenEventRestartClicked.instance));
        aUI.pausePanelHome.uiClick().subscribe(_ => eventStream.push(ScreenEventHomeClicked.instance));
      });
      // The RC UI is set up only when the car is a Car.
      foreach (var c in F.opt(car as Car)) {
        foreach (var rcUI in F.opt(playUI as RCPlayUI)) rcUI.init(c);
      }
      foreach (var tankUI in F.opt(playUI as TankPlayUI)) tankUI.init(car);
      foreach (var ffUI in F.opt(playUI as FirefighterPlayUI)) ffUI.init(car);
      
      
      car.init(true);
      F.opt(car as AdvancedCar).each(c => c.initAdvanced(_state));

      start.SetActive(false);

      camera.transform.position = start.transform.position.with3(z: F.some(world.initialCameraZoom));

      // Reaching the finish trigger calls finish, which ignores it unless the state is PLAYING.
      car.finishTrigger.subscribe(_ => this.finish());

      // Coins are hidden and counted once, because an object that is already inactive fails the
      // check; other triggers award a star only if they hold an AchievementStar.
      car.carTrigger.subscribe(carTrigger => {
        var colObj = carTrigger.gameObject;
        if (colObj.activeSelf && carTrigger.CompareTag("coin")) {
          colObj.SetActive(false);
          ++coins;
          var customCoinSound = worldLp.customCoinSound;
          if (customCoinSound) {
            customCoinSound.play();
          }
          else {
            AudioPlayer.play(coinAudio);
          }
        } else {
          var star = colObj.GetComponent<AchievementStar>();
          if (star) {
            ++achievementStars.value;
            // Only the AchievementStar component is destroyed, at once, so the same object cannot
            // award a star again (another part of the car may enter it in the same step).
            DestroyImmediate(star);
          }
        }
      });

      prevVelocity = Vector2.zero;

      // Hit sounds keyed by sprite instance id; entries with no sprite or sound are logged and
      // skipped, and a later entry for the same sprite replaces an earlier one.
      collisionSounds = new Dictionary<int, SoundInfo>();
      foreach (var s in worldLp.hitSoundData) {
        if (s.sprite == null || s.sound == null) {
          Log.error($"Hit Sound Data element is not set in [{worldLp.name}]");
          continue;
        }
        var instId = s.sprite.GetInstanceID();
        collisionSounds[instId] = s.sound;
      }
      car.collisions.subscribe(carCollision);
      
      // One ContinuousSoundPlayer per surface sprite, added to the car body.
      var driveSounds = new Dictionary<int, ContinuousSoundPlayer>();
      var prevSound = F.none<ContinuousSoundPlayer>();
      foreach (var s in worldLp.driveSoundData) {
        if (s.sprite == null || s.sound == null) {
          Log.error($"Drive Sound Data element is not set in [{worldLp.name}]");
          continue;
        }
        var instId = s.sprite.GetInstanceID();
        // a bit ugly, but since I made the ContinuousSoundInfo not MB, I need to add it like this
        var soundPlayer = car.body.gameObject.AddComponent<ContinuousSoundPlayer>();
        soundPlayer.init(s.sound, false);
        driveSounds[instId] = soundPlayer;
      }
      // When wheel contact changes, the previous surface sound stops and the sound for the new
      // sprite, if any, starts at the car's current speed ratio; losing contact leaves prevSound
      // empty.
      car.wheelTouch.subscribe(opt => {
        prevSound.each(sp => sp.stop());
        prevSound = opt.flatMap(spr => driveSounds.get(spr.GetInstanceID()).tap(sp => sp.playWithVolume(car.getCurrentSpeedRatio())));
      });
      // The active surface sound's volume follows the speed ratio every physics step.
      car.onFixedUpdate.subscribe(_ => {
        if (prevSound.isSome) {
          prevSound.get.setVolume(car.getCurrentSpeedRatio());
        }
      });

      // The shared engine source stays silent when the car disables it or its sprites bring custom
      // audio; otherwise it plays only when sounds are enabled.
      if (car.disableCarAudio || carSprites.map(cs => cs.customAudio != null).getOrElse(() => false)) {
        carDriveAudio.Stop();
      }
      else if (Settings.soundsEnabled.value) {
        carDriveAudio.Play();
        carDriveAudio.outputAudioMixerGroup = worldLp.carAudioGroup;
      }

      var finish = GameObject.Find("Level/Finish");
      if (finish != null) {
        finish.transform.localPosition = finish.transform.localPosition.with3(z: new Option<float>(0.1f));
      }

      // Turns on interpolation for every Rigidbody2D in the scene, including inactive ones.
      foreach (var rb in SceneManager.GetActiveScene().findObjectsOfTypeAll<Rigidbody2D>()) {
        rb.interpolation = RigidbodyInterpolation2D.Interpolate;
      }
      foreach (var plugin in world.gameObject.GetComponents<BaseGamePlugin>()) {
        plugin.init(world, this, car);
      }

      initialized = true;
      return this;
    }

    /// <summary>
    /// Opening the parental gate only pauses time and keeps the level; any other screen destroys
    /// the UI and loads the Empty scene.
    /// </summary>
    public override bool disable(Screen newScreen) {
      if (newScreen is ParentalGateScreen) {
        pause();
        return true;
      }

      if (playUI) {
        disable();
        Destroy(playUI.gameObject);
      }
      SceneManager.LoadScene( (int)SRScenes.Empty);
      return recordInHistory;
    }

    void pause() {
      paused = true;
      stopTime.active = true;
    }

    void resume() {
      paused = false;
      stopTime.active = false;
    }

    /// <summary>
    /// Returning to this screen after a parental-gate pause restores time.
    /// </summary>
    public void OnEnable() {
      if (paused) {
        resume();
      }
    }

    public void lose() {
      if (_state.value != PlayState.PLAYING) return;
      _state.value = PlayState.LOST;
      levelEnded(false);
    }

    /// <summary>
    /// Sets FINISHED at once, so input and timing stop, and sets WON after finishDelaySeconds; the
    /// finish sound's source survives a scene load.
    /// </summary>
    void finish() {
      if (_state.value != PlayState.PLAYING) return;
      _state.value = PlayState.FINISHED;

      if (worldLp.finishSound) {
        var source = worldLp.finishSound.play();
        DontDestroyOnLoad(source.gameObject);
      }
      
      playUI.completedLevel(getLevelPlayTime());

      ASync.WithDelay(finishDelaySeconds, this, () => {
        _state.value = PlayState.WON;
        levelEnded(true);
      });
    }

    /// <summary>
    /// Average FPS is frames over real seconds since setup; for example, 600 frames in 10 s gives
    /// 60.
    /// </summary>
    private void levelEnded(bool won) {
      initialized = false;
      carDriveAudio.Stop();
      var realElapsedTime = Time.realtimeSinceStartup - realStartTime;
      var frameCount = Time.frameCount - startFrame;
      var fps = frameCount / realElapsedTime;
      _finished.push(
        new LevelCompletedData(
          won: won,
          coinsCollected: coins,
          achivementStarsCollected: achievementStars.value,
          clickedGoTimes: clickedGoTimes,
          levelPlayTime: getLevelPlayTime(),
          averageFPS: fps,
          advData: F.opt(car as AdvancedCar).map(adv =>
            new LevelCompletedAdvancedData(adv.backflips.value, adv.frontflips.value, adv.perfectRun.value)
          ),
          distanceTravelled: distance
        )
      );
      distance = 0f;
    }

    public void gotForce() {
      pauseShake = 5;
    }

    public bool shakeIsPaused() {
      return pauseShake >= 0;
    }

    /// <summary>
    /// Looks for a sound in this order: a SoundOnCarCollision on the rigidbody's object, then the
    /// hit-sound table keyed by the sprite on the collider's object, then by the sprite on the
    /// rigidbody's object.
    /// </summary>
    private void carCollision(Collision2D col) {
      SoundInfo sound = null;
      if (col.rigidbody && col.rigidbody.gameObject) {
        var soundOnCarCollision = col.rigidbody.gameObject.GetComponent<SoundOnCarCollision>();
        if (soundOnCarCollision) sound = soundOnCarCollision.sound;
      }
      if (sound == null) {
        Sprite sprite = null;
        if (col.collider && col.collider.gameObject) {
          sprite = getSpriteForSound(col.collider.gameObject);
        }
        if (!sprite) {
          if (col.rigidbody && col.rigidbody.gameObject) {
             sprite = getSpriteForSound(col.rigidbody.gameObject);
          }
        }
        if (!sprite) return;
        var instId = sprite.GetInstanceID();
        collisionSounds.TryGetValue(instId, out sound);
      }

      if (sound != null) {
        var relVelocity = col.relativeVelocity.magnitude;
        var bounciness = col.collider.sharedMaterial ? col.collider.sharedMaterial.bounciness : 0f;
        // Bouncy materials reduce the effective impact speed; for example, 6 with bounciness 0.5
        // becomes 4.
        relVelocity /= 1f + bounciness;

        // Impacts below 2 play no sound.
        if (relVelocity < 2f) return;

        var soundId = sound.GetInstanceID();
        int activeSounds;
        activeCollisionSounds.TryGetValue(soundId, out activeSounds);

        // Soft hits (below 8) play only when none of that sound is active; harder hits allow up to
        // 4 at once, or maxSimultaneousSounds when the sound sets a custom delay.
        var play = relVelocity < 8f ? activeSounds < 1 : activeSounds < 4;
        if (sound.customDelay) {
          play = relVelocity < 8f ? activeSounds < 1 : activeSounds < sound.maxSimultaneousSounds;
        }

        if (play) {
          activeSounds++;
          var source = sound.play();
          // Soft hits are quieter in proportion to their speed; for example, 4 plays at half
          // volume.
          if (relVelocity < 8f) source.volume *= (relVelocity / 8f);
          activeCollisionSounds[soundId] = activeSounds;
          var delay = 0.2f;
          if (sound.customDelay) {
            delay = sound.delayBetweenSounds;
          }
          // Frees the slot after 0.2 s, or after the sound's own delay when it sets one.
          ASync.WithDelay(delay, () => { 
            activeCollisionSounds[soundId]--;
          });
        }
      }
    }

    /// <summary>
    /// A SpriteRenderer's sprite takes priority over a SpriteSoundReference; returns null when
    /// neither is found.
    /// </summary>
    static Sprite getSpriteForSound(GameObject go) {
      var spriteRenderer = go.GetComponent<SpriteRenderer>();
      if (spriteRenderer && spriteRenderer.sprite) {
        return spriteRenderer.sprite;
      }
      var spriteSoundReference = go.GetComponent<SpriteSoundReference>();
      if (spriteSoundReference) {
        return spriteSoundReference.sprite;
      }
      return null;
    }

    /// <summary>
    /// Scales volume by distance with the level's curve when the level enables it; otherwise
    /// returns full volume.
    /// </summary>
    public float soundEffectVolume(Vector3 position) {
      if (world && worldLp.useSoundEffectPlayerDistance)
        return ContinuousSoundInfo.calculateVolume(position, worldLp.soundDistanceCurve, worldLp.soundMaxDistance);
      return 1f;
    }

    /// <summary>
    /// The play UI handles Back first when it exists.
    /// </summary>
    public override bool handleBack() {
      if (playUI) {
        return playUI.handleBack();
      }
      return base.handleBack();
    }
  }
}
