/*
 * Aims a cannon at colliders tagged "fire" that touch the given body's triggers and, while the
 * cannon is on, damages the aimed-at fire each physics step. The cannon does nothing until init is
 * called. init subscribes to trigger enter and exit on the body, keeping a list of fire colliders
 * in range, and refreshColliders keeps the first of them as the target until it leaves.
 * FixedUpdate drops a target that is destroyed or disabled and picks the next, turns toward it,
 * and calls FirefighterFire.takeDamage with the fixed step time. enableCannon switches particle
 * emission, sound and the damage flag together.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Firefighters
{
    class FirefighterCannon: MonoBehaviour, IMB_Start, IMB_FixedUpdate
    {
        public bool hasTarget { get; private set; }
        public Collider2D activeTarget { get; private set; }
        public bool cannonEnabled { get; private set; }

        public ParticleSystem waterParticles;
        public ContinuousSoundPlayer sound;

        private Rigidbody2D body;
        /// <summary>
        /// A collider that enters twice is listed twice; each exit removes one entry.
        /// </summary>
        private List<Collider2D> activeColliders;
        private ParticleSystem.EmissionModule emission;
        private bool rotateToTarget;

        public void Start()
        {
            if(!sound) sound = GetComponent<ContinuousSoundPlayer>();
        }

        public void init(Rigidbody2D body, bool rotateToTarget = true)
        {
            this.rotateToTarget = rotateToTarget;
            this.body = body;
            if(waterParticles)
                emission = waterParticles.emission;
            activeColliders = new List<Collider2D>();
            // Only colliders passing the "fire" tag check are ever added to or removed from the
            // list.
            body.gameObject.EnsureComponent<TriggerEnter2D>().triggerEnter.filter(filter)
                .subscribe(c =>
                {
                    activeColliders.Add(c);
                    refreshColliders();
                });
            body.gameObject.EnsureComponent<TriggerExit2D>().triggerExit.filter(filter)
                .subscribe(c =>
                {
                    if (activeColliders.Contains(c))
                    {
                        activeColliders.Remove(c);
                        refreshColliders();
                    }
                });
            // The cannon starts switched off until a caller turns it on.
            enableCannon(false);
        }

        /// <summary>
        /// The current target is kept while it stays in range. Only when it is missing does the
        /// first listed collider become the new target, or none if the list is empty.
        /// </summary>
        private void refreshColliders()
        {
            if (activeTarget == null || !activeColliders.Contains(activeTarget))
            {
                if (activeColliders.Contains(activeTarget))
                {
                    activeColliders.Remove(activeTarget);
                }
                activeTarget = null;
                hasTarget = false;
                if (activeColliders.Count > 0)
                {
                    activeTarget = activeColliders.First();
                    hasTarget = true;
                }
            }
        }

        private bool filter(Collider2D collider)
        {
            return collider.CompareTag("fire");
        }

        public void enableCannon(bool enable)
        {
            if (waterParticles)
            {
                emission.enabled = enable;
            }
            cannonEnabled = enable;

            if (sound)
            {
                if(enable) sound.play();
                else sound.stop();
            }
        }

        public void FixedUpdate()
        {
            if (!body) return;
            // With no target, the cannon eases back to the body's own rotation plus 10 degrees.
            float angle = body.transform.rotation.eulerAngles.z + 10;
            if (hasTarget)
            {
                // Unity's boolean check on a collider is false once it is destroyed.
                // FirefighterFire disables its trigger colliders when put out, so an extinguished
                // fire is dropped here and the next one in range is chosen.
                if (!activeTarget || !activeTarget.enabled)
                {
                    if (activeColliders.Contains(activeTarget))
                    {
                        activeColliders.Remove(activeTarget);
                    }
                    activeTarget = null;
                    hasTarget = false;
                    refreshColliders();
                }

                if (activeTarget)
                {
                    var dif = activeTarget.transform.position - transform.position;
                    // The aim is raised by a fifth of the distance to arc the water. A target 10
                    // units to the right becomes (10, 2), about 11.3 degrees up.
                    dif.y += dif.magnitude * 0.2f;
                    angle = Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg;
                    if (cannonEnabled)
                    {
                        // The loop body runs only when the target carries a FirefighterFire,
                        // dealing one fixed step of time as damage.
                        foreach (var f in F.opt(activeTarget.GetComponent<FirefighterFire>()))
                            f.takeDamage(Time.fixedDeltaTime);
                    }
                }
                
            }
            if(rotateToTarget)
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0,0, angle), Time.fixedDeltaTime * 10);
            
        }


    }
}
