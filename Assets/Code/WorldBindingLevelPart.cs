using Assets.Code.Sounds;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code {
  /// <summary>The part of a world's settings that its level scenes hold: effects and sounds.</summary>
  public class WorldBindingLevelPart : MonoBehaviour {
    public SoundInfo carShakeSound, customCoinSound, finishSound;
    public ParticleSystem splashParticles;
    public AudioMixerGroup carAudioGroup;
    public HitSoundData[] hitSoundData = new HitSoundData[0];
    public DriveSoundData[] driveSoundData = new DriveSoundData[0];
    public bool useSoundEffectPlayerDistance;
    public AnimationCurve soundDistanceCurve = new AnimationCurve();
    public float soundMaxDistance = 50;
  }
}
