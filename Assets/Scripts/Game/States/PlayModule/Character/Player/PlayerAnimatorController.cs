/*
 * Extends the character animator controller with the player's animation defines, which Awake
 * builds after the base setup.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player
{
    public class PlayerAnimatorController : CharacterAnimatorController
    {
        public PlayerAnimationDefines AnimationDefines { get; private set; }

        public PlayerAnimatorController() { }

        public override void Awake()
        {
            base.Awake();
            AnimationDefines = new PlayerAnimationDefines();
        }
    }
}
