/*
 * Builds a root element named WhiteCanvas holding an Image and fades it out after activation.
 * Initialisation creates that root hidden. Activation, once its base chain yields a result, waits
 * Delay, raises OnFadeStarted, runs FadeTo on the root over FadeTime and hands Destroy to Play.
 * Both phases read their optional data as WhiteCanvasArgs.
 */
using System;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller
{
	public class WhiteCanvasController : AbstractCanvasController
	{
		public event Action OnFadeStarted;

		private WhiteCanvasArgs args;

		public WhiteCanvasController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
		{
		}

		public class WhiteCanvasArgs
		{
			public WhiteCanvasArgs()
			{
				Delay = 1;
				FadeTime = 2;;
			}

			public float Delay
			{
				get;
				set;
			}

			public float FadeTime
			{
				get;
				set;
			}
		}

		private void GetArgs(object data)
		{
			// Data that is null or of another type falls back to defaults: Delay 1, FadeTime 2.
			args = data as WhiteCanvasArgs;
			args = args ?? new WhiteCanvasArgs();
		}

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			GetArgs(initData);
			var taskChain = base.GetInitialisationTasks(initData);
			taskChain.AddFunctionCallTask(() =>
			{
				CreateEmptyRootElement("WhiteCanvas");

				RootTransform.gameObject.AddComponent<Image>();
				SetRootTransformActive(false);
			});
			return taskChain;
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			GetArgs(activationData);
			var taskChain = base.GetActivationTasks(activationData);

			taskChain.OnResult += result =>
			{
			    // args is read when the result fires, so it holds whatever the latest GetArgs call
			    // stored.
			    CreateAnimationSequence().Wait(args.Delay).Call(NotifyFadeStarted).FadeTo(RootTransform, args.FadeTime, 0)
			        .Play(Destroy);
			};


			return taskChain;
		}

	    private void NotifyFadeStarted()
	    {
	        if (OnFadeStarted != null)
	            OnFadeStarted();
	    }
	}
}
