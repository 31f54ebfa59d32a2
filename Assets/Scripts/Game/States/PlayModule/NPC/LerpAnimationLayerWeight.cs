/*
 * A plain helper, not a component, that moves one Animator layer's weight from its value at
 * construction to a target over a set time. The owner must call FixedUpdate with the elapsed time
 * each step and can drop the helper once Complete is true.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.NPC
{
    public class LerpAnimationLayerWeight
    {
        private float currentTime;
        private readonly Animator anim;
        private readonly int layerIndex;
        private readonly float start;
        private readonly float target;
        private readonly float duration;
        private float weight;

        public LerpAnimationLayerWeight(Animator animator, int layerIndex, float targetWeight, float duration)
        {
            anim = animator;
            this.layerIndex = layerIndex;
            target = targetWeight;
            this.duration = duration;
            start = anim.GetLayerWeight(layerIndex);
        }

        public bool Complete { get; private set; }

        public void FixedUpdate(float dt)
        {
            currentTime += dt;
            // Progress is the fraction of duration elapsed. With start 1, target 0 and duration 1,
            // the weight is 0.5 after half a second. A duration of 0 makes the helper complete on
            // the first call.
            float t = currentTime/duration;
            if (t < 1)
            {
                weight = Mathf.Lerp(start, target, t);
                anim.SetLayerWeight(layerIndex, weight);
            }

            else
            {
                if(!Complete)
                    Complete = true;
            }
        }
    }
}
