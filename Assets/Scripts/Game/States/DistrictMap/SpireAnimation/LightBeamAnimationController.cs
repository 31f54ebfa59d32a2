/*
 * Plays the spire lighting step. Activation loads the light sound; Setup then plays it and builds
 * a sequence that waits, asks ancestors to raise the global light, and scales up each child of
 * LightBeams in turn except the last. When the sequence ends, the last child rises over a longer
 * tween and the controller deactivates. GameUpdate advances the sequence each frame.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.Tasks;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Audio;
using UnityEngine;

namespace Assets.Scripts.Game.States.DistrictMap.SpireAnimation
{
	public class LightBeamAnimationController : AbstractWorldController
	{
		private const float LIGHT_RISE_DURATION = 0.15f;
		private const float LIGHT_BEAM_INTERVAL = 0.1f;
		private const float MAIN_BEAM_RISE_DURATION = 2.0f;
		private const float INITIAL_DELAY = 1.0f;
		private const float GLOBAL_LIGHT_INCREASE_DURATION = 2.0f;

		private AnimationSequence animation;

		public LightBeamAnimationController(AbstractGameManager gameManager, AbstractController parent) :
			base(gameManager, parent)
		{
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			var chain = base.GetActivationTasks(activationData);
			chain.Add(CreateLoadAssetsTask(AudioDefines.SoundFX.LightTheSpire), true);
			chain.AddFunctionCallTask(Setup);

			return chain;
		}

		private void Setup()
		{
			var lightSwellAudioClip = (AudioClip)GetLoadedObject(AudioDefines.SoundFX.LightTheSpire);
			gameManager.AudioManager.PlayOneOffAudio(AudioChannelType.SFX, lightSwellAudioClip);

			var lights = World.GetComponentNamed<Transform>("LightBeams");

			animation = new AnimationSequence(true);
			animation.Wait(INITIAL_DELAY);

			animation.Call(
				() =>
				{
					BubbleEventUp("RequestLightIncrease", GLOBAL_LIGHT_INCREASE_DURATION);
				});

			// The last child is left out here and animated on its own when the sequence ends. E.g.
			// with five children, the first four rise one after another, each taking 0.15 seconds
			// plus a 0.1 second gap.
			for (var i = 0; i < lights.childCount - 1; i++)
			{
				var lightBeamTransform = lights.GetChild(i);
				animation.ScaleY(lightBeamTransform, LIGHT_RISE_DURATION, 0, 1, Ease.SineIn)
					.Wait(LIGHT_BEAM_INTERVAL);
			}


			animation.Play(() =>
			{
				var centerLight = lights.GetChild(lights.childCount - 1);

				var lightScale = centerLight.ScaleY(MAIN_BEAM_RISE_DURATION, 0, 1);
				var lightAnimationTask = new PlayAnimationTask(lightScale);
				lightAnimationTask.Execute();

				// Deactivation does not wait for the last beam's two-second tween to finish.
				Deactivate();
			});
		}

		public override void GameUpdate(float dt)
		{
			base.GameUpdate(dt);
			// The sequence advances only through this call and relies on Setup having created it.
			animation.GameUpdate(dt);
		}

		
	}
}
