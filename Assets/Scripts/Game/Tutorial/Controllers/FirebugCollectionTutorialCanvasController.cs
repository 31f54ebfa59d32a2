/*
 * Shows a tutorial canvas with a voiceover and a looping "TapToContinue" hint. Initialisation
 * loads the canvas and the audio clip together and instantiates the canvas. Activation shows it,
 * hooks its button to Deactivate and plays the clip once. A later task finds the hint and starts
 * its looping fade.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    public class FirebugCollectionTutorialCanvasController
        : AbstractCanvasController
    {
        /// <summary>
        /// Loaded with the canvas, so the clip is ready when activation plays it.
        /// </summary>
        private readonly AssetID voiceoverAssetID = new AssetID("Audio/Tutorial/fabula_valtevo_1_9");
        private AnimationSequence tooltipAnimation;

        public FirebugCollectionTutorialCanvasController(GameManager gameManager, AbstractController controller)
            : base(gameManager, controller, true)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain tasks = base.GetInitialisationTasks(initData);

            tasks.Add(
                CreateLoadAssetsTask(new[] {UICanvasNames.FirebugCollectionTutorialCanvas, voiceoverAssetID}), true);
            tasks.AddFunctionCallTask(() => { InstantiateRootElement(UICanvasNames.FirebugCollectionTutorialCanvas); },
                true);

            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);

            tasks.AddFunctionCallTask(() =>
            {
                SetRootTransformActive(true);

                // The first Button found under the root is used, and clicking it ends this
                // controller.
                Button button = RootTransform.GetComponentInChildren<Button>();
                button.onClick.AddListener(Deactivate);

                AudioClip voiceoverClip = GetLoadedObject<AudioClip>(voiceoverAssetID);
                AudioManager.PlayOneOffAudio(AudioChannelType.SFX, voiceoverClip);
            }, true);

            tasks.AddFunctionCallTask(ActivateUI);

            return tasks;
        }

        private void ActivateUI()
        {
            // The hint is found by object name, so the canvas must contain an object called
            // TapToContinue.
            RectTransform toolTip = RootTransform.GetComponentNamed<RectTransform>("TapToContinue");

            CreateTooltipAnimation(toolTip);
            tooltipAnimation.Loop();
        }

        private void CreateTooltipAnimation(RectTransform toolTip)
        {
            // The sequence fades the hint in and then out, and Loop in ActivateUI repeats it.
            tooltipAnimation = CreateAnimationSequence(true)
                .Activate(toolTip)
                .Fade(toolTip, 1, 0, 1)
                .Fade(toolTip, 1, 1, 0);
        }
    }
}
