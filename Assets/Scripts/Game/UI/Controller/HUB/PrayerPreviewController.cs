/*
 * Previews a freshly made prayer before posting and lets the user add a description or audio.
 * SetupUI runs once at initialisation to find the named canvas children and hook the description
 * field's select, deselect and value-change events. ActivateUI then takes the PrayerDef passed as
 * activation data and shows its image. The description box and audio button appear only for
 * private prayers, and the audio button also needs a microphone. Posting locks the controls,
 * pushes the prayer through a HUB web task chain and moves the game to the user's profile in the
 * HUB state.
 */
using System;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.States.MyStoryHUB;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Game.States.MyStoryHUB.Tasks;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
    public class PrayerPreviewController : AbstractMainHUBController
    {
        private PrayerDef prayerDef;

        private RectTransform postViewRect;

        private Button postButton;
        private Image postButtonImage;

        private Button addAudioButton;
        private Image addAudioButtonImage;

        private InputField descriptionInputField;
        private Text addDescriptionTitleText;

        private RawImage creationImage;

        private Button clickOffButton;

        /// <summary>
        /// Optional callback run when the user taps outside the preview, before the controller
        /// destroys itself.
        /// </summary>
        public Action OnCancel;

        public PrayerPreviewController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent, seperateCanvas: true)
        {
        }

        protected override string ScreenElementName
        {
            get { return UICanvasNames.PrayerPreviewCanvas.StringID; }
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var tasks = base.GetInitialisationTasks(initData);
            tasks.AddFunctionCallTask(SetupUI);
            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            // Activation data must be the PrayerDef itself, not a wrapper args object.
            prayerDef = (PrayerDef) activationData;
            var tasks = base.GetActivationTasks(activationData);
            tasks.AddFunctionCallTask(ActivateUI);
            return tasks;
        }

        private void SetupUI()
        {
            creationImage = RootTransform.GetComponentNamed<RawImage>("ImageCanvas");

            postButton = RootTransform.GetComponentNamed<Button>("PostButton");
            postButtonImage = postButton.GetComponent<Image>();
            
            addAudioButton = RootTransform.GetComponentNamed<Button>("AddAudioButton");
            addAudioButtonImage = addAudioButton.GetComponent<Image>();

            descriptionInputField = RootTransform.GetComponentNamed<InputField>("DescriptionBox");

            var descriptionEventTrigger = RootTransform.GetComponentNamed<EventTrigger>("DescriptionBox");
            // The EventTrigger on the DescriptionBox object drives the placeholder: Select hides
            // the DefaultText title and Deselect brings it back only when the text is empty.
            var selectedEntry = new EventTrigger.Entry
            {
                eventID = EventTriggerType.Select
            };

            selectedEntry.callback.AddListener((BaseEventData data) =>
            {
                DescriptionSelected();
            });
            descriptionEventTrigger.delegates.Add(selectedEntry);

            // Every edit is copied into the PrayerDef at once, so the text posted is whatever the
            // field held when Post was tapped.
            descriptionInputField.onValueChange.AddListener(DescriptionChanged);

            var deslectedEntry = new EventTrigger.Entry
            {
                eventID = EventTriggerType.Deselect
            };

            deslectedEntry.callback.AddListener((BaseEventData data) =>
            {
                DescriptionDeselected(descriptionInputField.text);
            });
            descriptionEventTrigger.delegates.Add(deslectedEntry);

            addDescriptionTitleText = RootTransform.GetComponentNamed<Text>("DefaultText");

            clickOffButton = RootTransform.GetComponentNamed<Button>("ClickOffBackground");

            var aspectRatio = RootTransform.GetFirstInChildren<AspectRatioFitter>();
            // The image's aspect ratio comes from the HUB creations value in GameConfig rather
            // than from the texture.
            aspectRatio.aspectRatio = GameConfig.MyStoryHUBValues.CreationsAspectRatio;
        }

        private void ActivateUI()
        {
            creationImage.texture = prayerDef.Image.Texture;

            descriptionInputField.gameObject.SetActive(prayerDef.Visibility == PrayerVisibilityType.Private);

            // Microphone.devices lists recording devices; with none, the button stays hidden even
            // for private prayers.
            addAudioButton.gameObject.SetActive(prayerDef.Visibility ==
                                                PrayerVisibilityType.Private && Microphone.devices.Length > 0);

            AddButtonListener(postButton, PostPrayer);
            AddButtonListener(addAudioButton, StartAudioRecording);
            AddButtonListener(clickOffButton, () =>
            {
                if (OnCancel != null)
                {
                    OnCancel.Invoke();
                }
                Destroy();
            });
        }

        private void PostPrayer()
        {
            // Controls are locked and faded inside the chain, so they change only when the chain
            // reaches that step, before PushPostTask runs.
            var tasks = CreateHUBWebServiceTaskChain();
            tasks.AddFunctionCallTask(() =>
            {
                postButton.interactable = false;
                addAudioButton.interactable = false;
                descriptionInputField.interactable = false;

                CreateAnimationSequence(true).FadeTo(postButtonImage.rectTransform, 0.25f, 0.4f).Play();
                CreateAnimationSequence(true).FadeTo(addAudioButtonImage.rectTransform, 0.25f, 0.4f).Play();
                CreateAnimationSequence(true).FadeTo(descriptionInputField.GetComponent<RectTransform>(), 0.25f, 0.4f).Play();
            });
            tasks.Add(new PushPostTask(prayerDef));
            // Both callbacks given to Execute call PostPublished, so the screen moves to the
            // user's profile whichever outcome the chain reports.
            tasks.Execute(b => PostPublished(), b => PostPublished());
        }

        private void PostPublished()
        {
            // Switches the game to MyStoryHUBState with the user-profile destination.
            Manager.SetNextState<MyStoryHUBState>(new MyStoryHUBArgs(StoryHUBDestination.UserProfile));
        }

        private void StartAudioRecording()
        {
            var args = new RecordAudioControllerArgs(OnAudioRecorded);
            // The recorder gets the same args object for initialisation and activation and reports
            // back through OnAudioRecorded.
            var taskChain = CreateController<RecordAudioController>().GetInitialiseAndActivateTasks(args, args);
            taskChain.Execute();
        }

        private void OnAudioRecorded(AudioClip audioClip)
        {
            // The clip is stored on the PrayerDef, which PostPrayer later hands to PushPostTask.
            prayerDef.Audio.AudioClip = audioClip;
        }

        private void DescriptionSelected()
        {
            addDescriptionTitleText.gameObject.SetActive(false);
        }

        private void DescriptionDeselected(string description)
        {
            // An empty field brings the placeholder back; any text keeps it hidden.
            if (string.IsNullOrEmpty(description))
            {
                addDescriptionTitleText.gameObject.SetActive(true);
            }
        }

        private void DescriptionChanged(string newDescription)
        {
            prayerDef.SetText(newDescription);
        }
    }
}
