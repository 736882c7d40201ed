/*
 * Drives a character that runs right, sprays a fire with its cannon and then walks back left. The
 * cannon is set up on this body at Start, so it reacts to fires touching the body's triggers.
 * FixedUpdate runs a three-state machine: RUNNING pushes right until the cannon has a target after
 * at least half a second. ACTIVE fires at that one target, closing in or braking by distance.
 * RETURNING pushes left. Once activeTime has passed since the first step, the character returns
 * whatever state it is in.
 */
using Assets.Code.Sounds;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;

namespace Assets.Code.Firefighters
{
    class FirefighterMonkey : MonoBehaviour
    {
        public Rigidbody2D body;
        public FirefighterCannon cannon;
        public float maxSpeed = 20f;
        public float force = 10f;
        public float activeTime = 5f;
        public float brakeRatio = 1f;
        public float walkDistanceFromFire = 17f;

        private State curState = State.RUNNING;
        private float timeElapsed;
        private Collider2D cannonTarget;

        enum State
        {
            RUNNING,
            ACTIVE,
            RETURNING
        }

        internal void Start()
        {
            cannon.init(body);
        }

        /// <summary>
        /// Repeated requests for the current state are ignored, so the sprite flip and layer change
        /// on returning happen only once.
        /// </summary>
        private void changeState(State nextState)
        {
            if (nextState == curState) return;
            curState = nextState;
            switch (nextState)
            {
                case State.RUNNING:
                    break;
                case State.ACTIVE:
                    // The target is remembered so that ACTIVE can tell when the cannon moves on to
                    // a different fire.
                    cannonTarget = cannon.activeTarget;
                    break;
                case State.RETURNING:
                    var scale = transform.localScale;
                    scale.x = scale.x * -1;
                    transform.localScale = scale;
                    gameObject.setLayerRecursively((int)SRLayers.Enemy);
                    break;
            }
        }

        internal void FixedUpdate()
        {
            timeElapsed += Time.fixedDeltaTime;
            if (timeElapsed > activeTime)
            {
                changeState(State.RETURNING);
            }
            if (curState == State.RUNNING)
            {
                goForward();
                if(cannon.activeTarget && timeElapsed > 0.5f){
                    changeState(State.ACTIVE);
                }
                // This still runs in the step that switches to ACTIVE, so spraying starts on the
                // next physics step.
                cannon.enableCannon(false);
            } else if (curState == State.ACTIVE)
            {
                cannon.enableCannon(true);
                // Returning starts as soon as the original fire is gone or replaced, even if other
                // fires remain in range.
                if (!cannon.activeTarget || cannon.activeTarget != cannonTarget)
                {
                    changeState(State.RETURNING);
                } else
                {
                    // Only horizontal distance counts; a fire more than walkDistanceFromFire to
                    // the right is still approached.
                    if (cannon.activeTarget.transform.position.x - transform.position.x > walkDistanceFromFire)
                    {
                        goForward();
                    } else
                    {
                        stop();
                    }
                }
            } else if (curState == State.RETURNING)
            {
                cannon.enableCannon(false);
                if (body.velocity.x > -maxSpeed)
                {
                    body.AddForce(new Vector2(-force, 0));
                }
            }
        }

        private void stop()
        {
            // The braking force is proportional to speed. At 8 units per second and a brakeRatio
            // of 1, it pushes with -8 on x.
            body.AddForce(new Vector2(-body.velocity.x * brakeRatio, 0));
        }

        private void goForward()
        {
            // Force is added only below maxSpeed, which caps speed without a hard clamp.
            if (body.velocity.x < maxSpeed)
            {
                body.AddForce(new Vector2(force, 0));
            }
        }
    }
}
