/*
 * An animation sequence whose steps all start together and which completes once every step has
 * reported completion.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Engine.Tween {
	public class ParallelAnimationSequence : AnimationSequence {
		
		public ParallelAnimationSequence (bool destroyOnComplete = true) : base(destroyOnComplete){
			
		}
		
		public override void Play(Action onComplete = null) {
			base.Play(onComplete);
		}
		
		protected override void PlayAnimations() {
			for (int i = 0; i < Animations.Count; i++) {
				TweenedAnimation animation = Animations[i];
				// animation is declared inside the loop, so each callback captures its own step.
				animation.Play(delegate() {
					HandleAnimationComplete(animation);
				});
			}
		}

		public override void GameUpdate(float dt) {
			// Forwards time to every child and skips the sequential base update, which would
			// advance only one step.
			if (IsPlaying) {
				for(int i = 0; i < Animations.Count; i++) {
					TweenedAnimation animation = Animations[i];
					animation.GameUpdate(dt);
				}
			}
		}
		
		private void HandleAnimationComplete(TweenedAnimation animation) {
			AnimationsCompleted++;
			if (AnimationsCompleted == Animations.Count) {
				NotifyAnimationComplete();
			}
		}
	}
}
