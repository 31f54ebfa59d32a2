/*
 * An animation step that calls an action when played and completes immediately, with no duration.
 */
using System;


namespace Assets.Scripts.Engine.Tween {
	class FunctionCallAnimation : TweenedAnimation {
		private Action action;

		public FunctionCallAnimation(Action action) : base(true){
			this.action = action;
		}

		public override void Play(Action onComplete = null) {
			base.Play(onComplete);
			action();
			NotifyAnimationComplete();
		}
	}
}
