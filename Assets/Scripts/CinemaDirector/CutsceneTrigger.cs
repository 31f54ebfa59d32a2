using UnityEngine;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UI.Controller;

namespace CinemaDirector
{
	/// <summary>
	/// A common MonoBehaviour based trigger to control playback of a Cutscene.
	/// </summary>
	public class CutsceneTrigger : MonoBehaviour
	{
	    /// <summary>
	    /// Raised once the camera has blended back to gameplay after the cutscene ends.
	    /// </summary>
	    public event System.Action CutsceneTransitionOutComplete;

        private CutsceneCanvasController cutsceneCanvasController;

		/// <summary>
		/// The method in which to play the cutscene.
		/// </summary>
		public StartMethod StartMethod;

		/// <summary>
		/// The name of the button used in a TriggerSkip/TriggerPauseSkip StartMethod
		/// </summary>
		public string SkipButtonName = "Jump";

		/// <summary>
		/// The reference to a Cutscene that will be triggered.
		/// </summary>
		public Cutscene Cutscene;

		/// <summary>
		/// The object checked against for OnTriggerEnter.
		/// </summary>
		public GameObject TriggerObject;

		public BPMCamera StartCamera;

        [SerializeField]
		private float delay;
		private bool triggered;
		private float currentTime;
		private bool triggeredCutscene;
		private bool hasTriggered;
		private BPMCamera lastGamePlayCamera;

        private void Awake()
        {
            if (Cutscene != null)
            {
                // Optimised once here, before anything can play it.
                Cutscene.Optimize();
            }

            CutsceneCanvasController cutsceneCanvasPrefab = Resources.Load<CutsceneCanvasController>(UICanvasNames.CutsceneCanvas.StringID);
            cutsceneCanvasController = Instantiate(cutsceneCanvasPrefab);
        }

		/// <summary>
		/// Used for Achieving the desired StartMethod
		/// </summary>
		void Start()
		{
            if (StartMethod == StartMethod.Awake && Cutscene != null)
			{
				StartCutscene();
			}
	        // Subscribed after a possible Awake-method start. Cutscene must be assigned, despite
	        // the null check above.
	        Cutscene.CutsceneFinished += OnCutsceneFinished;
		}

		//Handle the delayed starting of a cutscene
		void FixedUpdate()
		{
			if (triggered)
			{
				currentTime += Time.fixedDeltaTime;
				// triggeredCutscene limits this to one start, even though currentTime keeps
				// growing.
				if (currentTime >= delay && !triggeredCutscene)
				{
					triggeredCutscene = true;
					StartCutscene();
				}
			}
		}

		/// <summary>
		/// Basic OnTriggerEnter that only reacts to the specified TriggerObject.
		/// </summary>
		/// <param name="other">The object entering the collider</param>
		void OnTriggerEnter (Collider other)
		{
			// hasTriggered is set only when the cutscene actually starts, so re-entering during
			// the delay does not restart the timer.
			if (!hasTriggered && other.gameObject == TriggerObject)
			{
				triggered = true;
			}
			
		}

		/// <summary>
		/// Starts the cutscene.
		/// </summary>
		private void StartCutscene()
		{
		    hasTriggered = true;
            // Saved before blending away so that OnCutsceneFinished can blend back to this camera.
            lastGamePlayCamera = BPMManager.Instance.CameraManager.MainCamera.CurrentCamera;
            BPMManager.Instance.CameraManager.MainCamera.Fusion(StartCamera, TransitionIntoCutsceneComplete, -1);
            BPMManager.Instance.Player.WatchingCutscene();
            BPMManager.Instance.UserInput.UIInput.UIFadeOut();
            cutsceneCanvasController.Activate();
		}

        private void TransitionIntoCutsceneComplete()
        {
            PlayModuleAccessor playModule = PlayModuleAccessor.Get;

            playModule.SendMixPanelEvent("Bpm cutscene start", Pairing.Of("Bpm cutscene name", Cutscene.name));
            // The timer uses the start event's name, which is the key OnCutsceneFinished reads
            // back for "Time taken".
            playModule.BeginMixPanelTimer("Bpm cutscene start");
            // Playback waits until the camera blend into StartCamera completes.
            Cutscene.Play();
        }

        private void OnCutsceneFinished(object obj, CutsceneEventArgs args)
        {
            PlayModuleAccessor playModule = PlayModuleAccessor.Get;

            playModule.SendMixPanelEvent("Bpm cutscene end", Pairing.Of("Bpm cutscene name", Cutscene.name), Pairing.Of("Time taken", playModule.GetElapsedTime("Bpm cutscene start")));
            BPMManager.Instance.CameraManager.MainCamera.Fusion(lastGamePlayCamera, FusionOutFinished, -1);
            BPMManager.Instance.Player.LeavingCutscene();
            BPMManager.Instance.UserInput.UIInput.UIFadeIn();
            cutsceneCanvasController.Deactivate();
        }

        private void FusionOutFinished()
        {
            if (CutsceneTransitionOutComplete != null)
            {
                CutsceneTransitionOutComplete();
            }
        }
    }
}
