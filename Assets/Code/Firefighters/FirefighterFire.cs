/*
 * Models a fire that burns down while it is sprayed. Awake tags the object "fire" so
 * FirefighterCannon picks it up, records every child particle system's emission module and
 * starting rate, and sets hit points to lifeTime. takeDamage lowers the hit points and scales
 * every emission rate with the share left. At zero it does the extinguishing steps once: it raises
 * fireExtinguished, disables its trigger colliders, stops its looping sound and plays
 * extinguishedSound.
 */
using System.Linq;
using Assets.Code.Sounds;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Firefighters
{
    class FirefighterFire : MonoBehaviour
    {
        public UnityEvent fireExtinguished;
        public float lifeTime = 2f;

        /// <summary>
        /// The cannon deals its fixed step time as damage, so hp counts the seconds of spraying
        /// still needed.
        /// </summary>
        private float hp;
        private ParticleData[] particles;
        private ContinuousSoundPlayer sound;
        private bool finished = false;
        public SoundInfo extinguishedSound;

        private class ParticleData
        {
            /// <summary>
            /// An emission module writes through to its particle system, so storing it here lets
            /// later rate changes reach the live particles.
            /// </summary>
            public ParticleSystem.EmissionModule em;
            public ParticleSystem.MinMaxCurve rate;
            public float startRate;

            public ParticleData(ParticleSystem.EmissionModule em, ParticleSystem.MinMaxCurve rate, float startRate)
            {
                this.em = em;
                this.rate = rate;
                this.startRate = startRate;
            }
        }

        internal void Awake()
        {
            particles =
                GetComponentsInChildren<ParticleSystem>()
                .Select(ps =>
                {
                    var em = ps.emission;
                    var rate = em.rate;
                    // The constant maximum at load time is the full-strength rate; later rates are
                    // measured against it.
                    var mult = rate.constantMax;
                    return new ParticleData(em, rate, mult);
                }).ToArray();
            gameObject.tag = "fire";
            hp = lifeTime;
        }

        internal void Start()
        {
            sound = GetComponent<ContinuousSoundPlayer>();
            if(sound) sound.play();
        }

        public void takeDamage(float ammount)
        {
            // After extinguishing, further damage is ignored, so the emission rate stays at zero.
            if (finished) return;
            hp -= ammount;
            if (hp <= 0)
            {
                finished = true;
                if (fireExtinguished != null)
                {
                    fireExtinguished.Invoke();
                }
                foreach (var c in GetComponents<Collider2D>())
                {
                    if (c.isTrigger) c.enabled = false;
                }
                if (sound) sound.stop();
                if (extinguishedSound) extinguishedSound.play();
            }
            for (int i = 0; i < particles.Length; i++)
            {
                var p = particles[i];
                // The rate runs from 10% to 100% of the start rate as hp falls. With lifeTime 2,
                // hp 1 and a start rate of 50, it is Lerp(5, 50, 0.5) = 27.5.
                var rate = Mathf.Lerp(p.startRate * 0.1f, p.startRate, hp / lifeTime);
                if (hp <= 0) rate = 0;
                p.rate.constantMax = rate;
                p.em.rate = p.rate;
            }
        }
    }
}
