/*
 * Cutscene items that drive an actor's legacy Animation component. Blend, CrossFade and Rewind are
 * one-shot events that call the matching Animation method once when triggered and do nothing on
 * reverse. PlayAnimationEvent is a timed action: Trigger sets the wrap mode, UpdateTime poses the
 * actor at the cutscene's running time on every update, and End stops the animations.
 */
using UnityEngine;
using CinemaDirector;

namespace CinemaDirector
{
	/// <summary>
	/// Allows blending of various animations on the target actor.
	/// </summary>
	[CutsceneItem("Animation", "Blend Animation", CutsceneItemGenre.ActorItem)]
	public class BlendAnimationEvent : CinemaActorEvent
	{
		public string	Animation		= string.Empty;
		public float	TargetWeight	= 1.0f;
		public float	FadeLength		= 0.3f;
		
		public BlendAnimationEvent()
		{
		}
		
		public override void Trigger(GameObject actor)
		{
			if (actor != null)
			{
				Animation animationComponent = actor.GetComponent<Animation>();
				// With no Animation component the event quietly does nothing and logs no error.
				if (!animationComponent)
					return;
				
				animationComponent.Blend(Animation, TargetWeight, FadeLength);
			}
		}
		
		public override void Reverse(GameObject actor)
		{
		}
	}
	
	/// <summary>
	/// Allows fading of various animations on the target actor.
	/// </summary>
	[CutsceneItem("Animation", "Cross Fade Animation", CutsceneItemGenre.ActorItem)]
	public class CrossFadeAnimationEvent : CinemaActorEvent
	{
		public PlayMode	PlayMode;
		public string	Animation		= string.Empty;
		public float	TargetWeight	= 1.0f;
		
		public CrossFadeAnimationEvent()
		{
		}
		
		public override void Trigger(GameObject actor)
		{
			if (actor != null)
			{
				Animation animationComponent = actor.GetComponent<Animation>();
				if (!animationComponent)
					return;
				
				// Unity's CrossFade takes the fade length in seconds as its second argument, so
				// the value in TargetWeight sets how long the fade lasts.
				animationComponent.CrossFade(Animation, TargetWeight, PlayMode);
			}
		}
		
		public override void Reverse(GameObject actor)
		{
		}
	}

	/// <summary>
	/// Allows playing of various animations on target actor.
	/// </summary>
	[CutsceneItem("Animation", "Play Animation", CutsceneItemGenre.ActorItem)]
	public class PlayAnimationEvent : CinemaActorAction
	{
		public AnimationClip animationClip = null;
		public WrapMode		wrapMode		= WrapMode.Default;

		public PlayAnimationEvent()
		{
		}

		/// <summary>
		/// For a non-looping clip the action's Duration is kept equal to the clip length, so the
		/// item lasts exactly one playthrough; a looping clip keeps whatever Duration it already
		/// has.
		/// </summary>
		public void Update()
		{
			if (wrapMode != WrapMode.Loop && animationClip)
			{
				Duration = animationClip.length;
			}
		}

		public override void Trigger(GameObject Actor)
		{
			//Setup the animation.
			Animation animator = Actor.GetComponent<Animation>();
			if (!animationClip || !animator)
				return;
			
			// Trigger only sets the wrap mode; the actual posing of the actor happens in
			// UpdateTime.
			animator.wrapMode = wrapMode;
		}
		
		public override void UpdateTime(GameObject Actor, float runningTime, float deltaTime)
		{	
			//Have valid data?
			Animation animator = Actor.GetComponent<Animation>();
			if (!animator || animationClip == null)
				return;

			// If the clip is not yet on the component, it is added under its own name, so any clip
			// assigned in the inspector can be played.
			if(animator[animationClip.name] == null)
			{
				animator.AddClip(animationClip, animationClip.name);
			}

			AnimationState animState = animator[animationClip.name];
			// Play is called only when the clip is not already playing, so the wrap mode is set
			// and playback started just once.
			if(!animator.IsPlaying(animationClip.name))
			{
				animator.wrapMode = wrapMode;
				animator.Play(animationClip.name);
			}

			// The actor is posed by sampling rather than by normal playback: the state time is set
			// to the absolute runningTime, the state is enabled for one Sample, then disabled
			// again so the component does not advance it on its own. Because the time is absolute,
			// scrubbing works both ways; for example, runningTime 1.5 shows the pose at 1.5
			// seconds whether the timeline moved forward or backward.
			animState.time = runningTime;
			animState.enabled = true;
			animator.Sample();
			animState.enabled = false;
		}
		
		public override void End(GameObject Actor)
		{
			// Stop the animation so it is not restarted when the cutscene is exited
			Animation animator = Actor.GetComponent<Animation>();
			if (animator)
			{
				// Stop with no arguments stops every animation on the actor, not only this clip.
				animator.Stop();
			}
		}
	}

	/// <summary>
	/// Allows rewinding of animations on the target actor.
	/// </summary>
	[CutsceneItem("Animation", "Rewind Animation", CutsceneItemGenre.ActorItem)]
	public class RewindAnimationEvent : CinemaActorEvent
	{
		public string Animation = string.Empty;
		
		public RewindAnimationEvent()
		{
		}
		
		public override void Trigger(GameObject actor)
		{
			if (actor != null)
			{
				Animation animationComponent = actor.GetComponent<Animation>();
				if (!animationComponent)
					return;
				
				// Moves the named animation back to its start.
				animationComponent.Rewind(Animation);
			}
		}
		
		public override void Reverse(GameObject actor)
		{
		}
	}
}
