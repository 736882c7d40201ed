/*
 * Switches emission on or off for a set of particle systems and starts them off in Awake. The
 * cached emission modules act on the live systems.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code.Screens.PlayUI {
  public class RCTurboParticles : MonoBehaviour, IMB_Awake {
    [SerializeField]
    ParticleSystem[] particles;

    ParticleSystem.EmissionModule[] emissions;

    public void Awake() {
      emissions = particles.map(p => p.emission);
      setEmission(false);
    }

    public void setEmission(bool enabled) { 
      for (var i = 0; i < emissions.Length; i++) {
        emissions[i].enabled = enabled;
      }
    }
  }
}
