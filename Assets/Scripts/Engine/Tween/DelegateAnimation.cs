using System;

namespace Assets.Scripts.Engine.Tween {
	/// <summary>
	/// Class that wraps the creation function for an animation.
	/// This is relevant when adding animations to an AnimationSequence, 
	/// since animations are eagerly instantiated when added to the sequence. 
	/// If the animation is created when the sequence plays the animation, 
	/// some values can be evaluted at that time rather than when the sequence 
	/// is assembled 
	/// </summary>
	public class DelegateAnimation : TweenedAnimation {


		private Func<TweenedAnimation> animationCreationFunction;

		private TweenedAnimation animation;

		public DelegateAnimation(Func<TweenedAnimation> animationCreationFunction) : base(true) {
			if (animationCreationFunction == null) {
				throw new ArgumentNullException();
			}
			this.animationCreationFunction = animationCreationFunction;
		}

		public override void Play (Action onComplete = null) {
			base.Play (onComplete);
			// A new inner animation is created on every Play. The factory must not return null.
			animation = animationCreationFunction();
			// When the inner animation completes, this one completes too.
			animation.Play(this.NotifyAnimationComplete);
		}

		public override void GameUpdate(float dt) {
			base.GameUpdate(dt);
			// Forwarded only while playing; before the first Play the inner animation is null.
			if (IsPlaying) {
				animation.GameUpdate(dt);
			}	
		}
	}
}
