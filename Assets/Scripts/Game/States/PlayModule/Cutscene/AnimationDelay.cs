/*
 * Freezes the attached Animator at speed 0 in Start, counts physics time, and sets speed back to 1
 * once the delay has passed; with no Animator it does nothing.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Cutscene
{
    public class AnimationDelay : MonoBehaviour 
    {
        [SerializeField] private float delay = 0.1f;

        private float currentTime = 0;
        private bool delayed = false;
        private Animator animator;

        void Start()
        {
            animator = this.GetComponent<Animator>();

            if(animator != null)
            {
                animator.speed = 0;
            }
        }

        void FixedUpdate()
        {
            if(delayed || animator == null)
            {
                return;
            }

            // With the default 0.1 delay and a 0.02 fixed step, the animator resumes after about
            // five physics steps, and the delayed flag stops further counting.
            currentTime += Time.fixedDeltaTime;

            if(currentTime >= delay)
            {
                delayed = true;
                animator.speed = 1;
            }
        }
    }
}
