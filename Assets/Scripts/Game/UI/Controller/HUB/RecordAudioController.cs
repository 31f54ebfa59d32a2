/*
 * Records one microphone take of bounded length, lets the user play it back, and passes the clip
 * to a callback on submit. Initialisation loads the canvas and three tint materials and builds the
 * UI, and activation stores the callback and sets the starting button states. The recording and
 * playing flags drive both the button handlers and GameLateUpdate, which measures the recorded
 * length, stops at the limit or at the end of the take, and sizes the progress bar. The
 * AudioSource object is created on the first recording, reused for later takes, and destroyed on
 * deactivation.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using System;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
	public class RecordAudioController : AbstractCanvasController
	{
		private const float INACTIVE_BUTTON_ALPHA = 0.4f;

		private Action<AudioClip> OnDone = null;

		private float MaxAudioDuration { get { return GameConfig.MyStoryHUBValues.AudioRecordingDuration; } }
		private int AudioFrequency { get { return GameConfig.MyStoryHUBValues.AudioFrequency; } }

		private AssetID purpleMatAssetID = new AssetID("Materials/UI/Tint/Purple");
		private AssetID blueMatAssetID = new AssetID("Materials/UI/Tint/Blue");
		private AssetID greenMatAssetID = new AssetID("Materials/UI/Tint/Green");

		private bool recording;
		/// <summary>
		/// Length in seconds of the current take; it sets both where playback stops and how wide
		/// the progress bar is.
		/// </summary>
		private float recordingDuration;
		private string recordingDeviceName;

		private AudioSource audioSource;
		private bool playing;

		private ButtonData recordButton;
		private ButtonData stopButton;
		private ButtonData playButton;
		private ButtonData submitButton;

		private UnityEngine.UI.Button clickOffButton;
		private RectTransform progressBarMaskTransform;

		public RecordAudioController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent) { }

		public override TaskChain GetInitialisationTasks(object initData = null)
		{
			TaskChain chain = base.GetInitialisationTasks(initData);
			chain.Add(CreateLoadAssetsTask(new AssetID[] { UICanvasNames.RecordAudioCanvas, purpleMatAssetID, blueMatAssetID, greenMatAssetID }), true);
			chain.AddFunctionCallTask(SetupUI, true);

			return chain;
		}

		public override TaskChain GetActivationTasks(object activationData = null)
		{
			// activationData must be a RecordAudioControllerArgs: another type throws on the cast,
			// and null throws when OnDone is read.
			RecordAudioControllerArgs args = (RecordAudioControllerArgs)activationData;
			this.OnDone = args.OnDone;

			TaskChain chain = base.GetActivationTasks(activationData);
			chain.AddFunctionCallTask(ActivateUI, true);

			return chain;
		}

		public override void Deactivate()
		{
			// Both stop calls return at once when nothing is running, so deactivating an idle
			// controller only removes the AudioSource object.
			StopRecording();
			StopPlayback();

			if (audioSource != null)
			{
				UnityEngine.Object.Destroy(audioSource.gameObject);
			}

			base.Deactivate();
		}

		private void SetupUI()
		{
			InstantiateRootElement(UICanvasNames.RecordAudioCanvas);

			// Components
			var purpleMat = (Material)GetLoadedObject(purpleMatAssetID);
			var greenMat = (Material)GetLoadedObject(greenMatAssetID);
			var blueMat = (Material)GetLoadedObject(blueMatAssetID);
			recordButton = new ButtonData(RootTransform.GetComponentNamed<UnityEngine.UI.Button>("RecordButton"), purpleMat);
			stopButton = new ButtonData(RootTransform.GetComponentNamed<UnityEngine.UI.Button>("StopButton"), null);
			playButton = new ButtonData(RootTransform.GetComponentNamed<UnityEngine.UI.Button>("PlayButton"), greenMat);
			submitButton = new ButtonData(RootTransform.GetComponentNamed<UnityEngine.UI.Button>("DoneButton"), blueMat);

			clickOffButton = RootTransform.GetComponentNamed<UnityEngine.UI.Button>("ClickOffArea");
			progressBarMaskTransform = RootTransform.GetComponentNamed<RectTransform>("ProgressMask");

			var descriptionText = RootTransform.GetComponentNamed<UI.Elements.LocalisedText>("DescriptionText");
			descriptionText.SetFormatValues(MaxAudioDuration);
		}

		private void ActivateUI()
		{
			progressBarMaskTransform.anchorMax = new Vector2(0f, 1f);

			recordButton.Enable(true);
			stopButton.Enable(false);
			playButton.Enable(false);
			submitButton.Enable(true);

			AddButtonListener(recordButton.Button, OnStartRecording);
			AddButtonListener(stopButton.Button, OnStop);
			AddButtonListener(playButton.Button, OnPlay);
			AddButtonListener(submitButton.Button, OnSubmit);
			// Clicking outside the panel behaves like the Done button, so dismissing the panel
			// still invokes the callback.
			AddButtonListener(clickOffButton, OnSubmit);

			recordingDuration = 0f;
		}

		private void OnSubmit()
		{
			StopRecording();
			StopPlayback();

			// The clip is null when no take was ever started, because the AudioSource only exists
			// after recording begins.
			OnDone?.Invoke(audioSource ? audioSource.clip : null);
			Destroy();
		}

		private void OnPlay()
		{
			recordButton.Enable(false);
			playButton.Enable(false);
			stopButton.Enable(true);
			audioSource.Play();
			playing = true;
		}

		private void OnStop()
		{
			recordButton.Enable(true);
			stopButton.Enable(false);
			// Play becomes available only once an AudioSource exists, that is, after at least one
			// recording has started.
			playButton.Enable(audioSource ? true : false);

			if (recording)
			{
				StopRecording();
			}
			else if (playing)
			{
				StopPlayback();
			}
		}

		private void StopRecording()
		{
			if (recording)
			{
				Microphone.End(recordingDeviceName);
				recording = false;
				recordingDeviceName = null;
			}
		}

		private void StopPlayback()
		{
			if (playing)
			{
				audioSource.Stop();
				playing = false;
			}
		}

		private void OnStartRecording()
		{
			recordButton.Enable(false);
			playButton.Enable(false);
			stopButton.Enable(true);

			if (Microphone.devices.Length > 0)
			{
				recording = true;
				recordingDuration = 0f;
				recordingDeviceName = Microphone.devices[0];

				if (audioSource == null)
				{
					var audioRecording = new GameObject("AudioRecording", typeof(AudioSource));
					audioSource = audioRecording.GetComponent<AudioSource>();
					audioSource.loop = false;
				}

				// With looping off, Microphone.Start returns a clip sized for the whole maximum in
				// whole seconds, and that clip replaces any earlier take on the reused source.
				audioSource.clip = Microphone.Start(recordingDeviceName, false, (int)MaxAudioDuration, AudioFrequency);
			}
			else
			{
				// With no microphone, OnStop restores the buttons that were just disabled; neither
				// flag is set, so nothing is stopped.
				OnStop();
			}
		}

		public override void GameLateUpdate(float dt)
		{
			base.GameLateUpdate(dt);

			if (recording)
			{
				// Microphone.GetPosition counts samples, so dividing by the frequency gives
				// seconds, e.g. 88200 / 44100 = 2; Max keeps the value from moving backwards.
				recordingDuration = Mathf.Max(Microphone.GetPosition(recordingDeviceName) / (float)AudioFrequency, recordingDuration);
				if (recordingDuration >= MaxAudioDuration)
				{
					OnStop();
				}
			}
			else if (playing && audioSource.time >= recordingDuration)
			{
				// Playback ends at the recorded length rather than at the end of the full-size
				// clip.
				OnStop();
			}

			// The bar width follows the recorded length, not the playback position, e.g. 2 s of a
			// 10 s limit gives anchorMax.x 0.2.
			progressBarMaskTransform.anchorMax = new Vector2(recordingDuration / MaxAudioDuration, 1f);
		}

		/// <summary>
		/// Wraps one button together with the Image and CanvasGroup it must carry, so its
		/// interactivity, opacity and material change together.
		/// </summary>
		private class ButtonData
		{
			public UnityEngine.UI.Button Button { get; private set; }
			public UnityEngine.UI.Image ButtonImg { get; private set; }
			public CanvasGroup CanvasGroup { get; private set; }

			public Material ActiveMaterial { get; private set; }
			public Material InactiveMaterial { get; private set; }

			public ButtonData(UnityEngine.UI.Button button, Material activeMat, Material inactiveMat = null)
			{
				Button			= button;
				ButtonImg		= button.GetComponent<UnityEngine.UI.Image>();
				CanvasGroup		= button.GetComponent<CanvasGroup>();
				ActiveMaterial	= activeMat;
				InactiveMaterial = inactiveMat;
			}

			public void Enable(bool enabled)
			{
				Button.interactable = enabled;
				// Disabled buttons are dimmed to 40% opacity and get InactiveMaterial, which none
				// of the constructions in SetupUI supplies.
				CanvasGroup.alpha = enabled ? 1f : INACTIVE_BUTTON_ALPHA;
				ButtonImg.material = enabled ? ActiveMaterial : InactiveMaterial;
			}
		}
	}
}
