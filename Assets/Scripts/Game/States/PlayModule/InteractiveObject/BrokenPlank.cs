/*
 * Breaks an object into physics pieces and fades them out. Break turns each child that has a
 * Renderer into a rigid body and gives it a random impulse and torque. FixedUpdate counts down the
 * life span, fades the pieces' alpha during its last part and then destroys them.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.Tools;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class BrokenPlank : MonoBehaviour
    {
        public bool IsFinished { get; private set; }

        public Vector3 SmashForceMin = new Vector3(-5, 5, -5);
        public Vector3 SmashForceMax = new Vector3(5, 15, 5);
        public Vector3 SmashTorqueMin = new Vector3(-20, -20, -20);
        public Vector3 SmashTorqueMax = new Vector3(20, 20, 20);

        public float LifeSpan = 3.0f;
        private List<Renderer> plankRenderers;
        private float lifeSpanTimer;
        public float FadeOutDuration = 0.5f;
        private float fadeTimer;

        public void Break()
        {
            this.plankRenderers = new List<Renderer>(); 

            this.fadeTimer = FadeOutDuration;
            // The countdown covers both flight and fade, so with the defaults the pieces fly for 3
            // s and then fade over the next 0.5 s.
            this.lifeSpanTimer = LifeSpan + FadeOutDuration;

            foreach (object child in this.transform)
            {
                Transform T = child as Transform;

                Renderer r = T.GetComponent<Renderer>();
                if (r == null)
                {
                    // Children without a Renderer are removed rather than simulated. Destroy takes
                    // effect at the end of the frame, so this does not disturb the enumeration.
                    Destroy(T.gameObject);
                    continue;
                }                

                this.plankRenderers.Add(r);
                
                Rigidbody body = T.gameObject.AddComponent<Rigidbody>();

                T.gameObject.AddComponent<BoxCollider>();

                body.AddForce(MathBPM.GenerateRandomVector3(SmashForceMin, SmashForceMax), ForceMode.Impulse);
                body.AddTorque(MathBPM.GenerateRandomVector3(SmashTorqueMin, SmashTorqueMax), ForceMode.Impulse);
            }

            IsFinished = true;
        }

        public void FixedUpdate()
        {
            // A zero timer means the plank has not broken yet or the pieces are already gone, so
            // nothing runs before Break or after the cleanup.
            if (this.lifeSpanTimer <= 0f)
                return;

            this.lifeSpanTimer -= Time.fixedDeltaTime;

            if (this.lifeSpanTimer <= this.FadeOutDuration)
            {
                this.fadeTimer -= Time.fixedDeltaTime;

                if (this.fadeTimer > 0f)
                {
                    // Alpha equals the fraction of the fade still remaining, so 0.25 s left of a
                    // 0.5 s fade gives alpha 0.5.
                    var desiredColor = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, this.fadeTimer / this.FadeOutDuration));
                    this.plankRenderers.ForEach(plankRenderer => plankRenderer.material.color = desiredColor);
                }
                else
                {
                    this.plankRenderers.ForEach(plankRenderer => Destroy(plankRenderer.gameObject));
                    // Zeroing the timer keeps later frames from destroying the pieces a second
                    // time.
                    this.lifeSpanTimer = 0f;
                }
            }
        }
    }
}
