/*
 * Builds and plays a list of tweened animations one after another. The fluent methods append steps
 * and return the sequence for chaining. Play resets the counter and starts the first step, and
 * each step's completion callback starts the next until all are done and the sequence reports
 * completion. AnimationsCompleted also serves as the index of the step that is playing, which
 * GameUpdate uses to forward frame time only to that step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Engine.Tween {
	public class AnimationSequence : TweenedAnimation {
		/// <summary>
		/// Gets or sets the animations.
		/// </summary>
		/// <value>The animations.</value>
		protected List<TweenedAnimation> Animations {
			get;
			private set;
		}
		
		/// <summary>
		/// ParallelAnimationSequence reuses this counter to count finished children.
		/// </summary>
		protected int AnimationsCompleted {
			get; set;
		}
		
		public AnimationSequence (bool destroyOnComplete = true) : base(destroyOnComplete){
			this.Animations = new List<TweenedAnimation>();
			AnimationsCompleted = 0;
		}

		public override void Play (Action onComplete = null) {
			base.Play(onComplete);
			// Reset after base.Play so that a replayed sequence starts again from its first step.
			AnimationsCompleted = 0;
			PlayAnimations();
		}
		
		public override void GameUpdate(float dt) {
			base.GameUpdate(dt);
			if (IsPlaying) {
				// Only the current step is advanced; later steps receive no time until they start.
				Animations[AnimationsCompleted].GameUpdate(dt);
			}
		}
		
		protected virtual void PlayAnimations() {	
			PlayNextAnimation();
		}

		private void PlayNextAnimation() {
			// An empty sequence, or one past its last step, reports completion at once.
			if (Animations.Count > AnimationsCompleted) {
				TweenedAnimation animation = Animations[AnimationsCompleted];
				animation.Play(delegate() {
					AnimationsCompleted++;
					PlayNextAnimation();
				});
			} else {
				NotifyAnimationComplete();
			}
		}

		public AnimationSequence Add(params TweenedAnimation[] animations) {
			// Steps are appended in argument order.
			Animations.AddRange(animations);
			return this;
		}

		public AnimationSequence Insert(int index, TweenedAnimation animations) {
			Animations.Insert(index, animations);
			return this;
		}

		/// <summary>
		/// The start and end positions are fixed now, when the step is added.
		/// </summary>
		public AnimationSequence Move(Transform transform, float duration, Vector3 from, Vector3 to, Func<float, float> easingFunction = null) {
			MoveAnimation animation = transform.Move(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence MoveTo (Transform transform, float duration, Vector3 to, Func<float, float> easingFunction = null) {
			// Wrapped in a DelegateAnimation so the start position is read when the step plays.
			// After Move(t, 1, a, b), a following MoveTo starts from b rather than from where t
			// was when the sequence was built.
			DelegateAnimation animation = new DelegateAnimation(delegate() {
				return transform.Move(duration, transform.localPosition, to, easingFunction);
			});
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence MoveRelative (Transform transform, float duration, Vector3 to, Func<float, float> easingFunction = null) {
			DelegateAnimation animation = new DelegateAnimation(delegate() {
				// The target is the position at play time plus the offset. For example, at (1,0,0)
				// with to (0,2,0), the step moves to (1,2,0).
				return transform.Move(duration, transform.localPosition, transform.localPosition + to, easingFunction);
			});
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence Scale(Transform transform, float duration, float from, float to, Func<float, float> easingFunction = null) {
			ScaleAnimation animation = transform.Scale(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence Scale(Transform transform, float duration, Vector3 from, Vector3 to, Func<float, float> easingFunction = null) {
			ScaleAnimation animation = transform.Scale(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence ScaleX(Transform transform, float duration, float from, float to, Func<float, float> easingFunction = null) {
			ScaleAnimation animation = transform.ScaleX(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence ScaleY(Transform transform, float duration, float from, float to, Func<float, float> easingFunction = null) {
			ScaleAnimation animation = transform.ScaleY(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence ScaleZ(Transform transform, float duration, float from, float to, Func<float, float> easingFunction = null) {
			ScaleAnimation animation = transform.ScaleZ(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence Rotate(Transform transform, float duration, Vector3 from, Vector3 to, Func<float, float> easingFunction = null) {
			RotateAnimation animation = transform.Rotate(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence RotateX(Transform transform, float duration, float from, float to, Func<float, float> easingFunction = null) {
			RotateAnimation animation = transform.RotateX(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence RotateY(Transform transform, float duration, float from, float to, Func<float, float> easingFunction = null) {
			RotateAnimation animation = transform.RotateY(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence RotateZ(Transform transform, float duration, float from, float to, Func<float, float> easingFunction = null) {
			RotateAnimation animation = transform.RotateZ(duration, from, to, easingFunction);
			Animations.Add(animation);
			return this;
		}

		public AnimationSequence Wait(float duration) {
			WaitAnimation wait = new WaitAnimation(duration);
			Animations.Add(wait);
			return this;
		}

		/// <summary>
		/// Runs the action when the sequence reaches this step. The step finishes immediately, so
		/// the next step starts within the same call.
		/// </summary>
		public AnimationSequence Call(Action action) {
			FunctionCallAnimation functionCall = new FunctionCallAnimation(action);
			Animations.Add(functionCall);
			return this;
		}

		public AnimationSequence Activate(Transform transform, bool value = true) {
			// The transform and value are captured now. The activation happens when the sequence
			// reaches this step, and the step completes at once.
			FunctionCallAnimation functionCall = new FunctionCallAnimation(delegate() {
				transform.gameObject.SetActive(value);
			});
			Animations.Add(functionCall);
			return this;
		}

		public AnimationSequence Parallel(params TweenedAnimation[] animations) {
			// The given animations become one step that runs them together. An empty call adds
			// nothing.
			if (animations.Length > 0) {
				ParallelAnimationSequence parallel = new ParallelAnimationSequence();
				foreach (TweenedAnimation animation in animations) {
					parallel.Add(animation);
				}
				Animations.Add(parallel);
			}
			return this;
		}

	}
}
