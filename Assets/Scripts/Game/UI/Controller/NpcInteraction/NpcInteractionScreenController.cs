/*
 * Shows an NPC with a speech bubble, an optional voiceover and a tooltip, then waits for the next
 * button. Initialisation loads and instantiates the canvas, finds its elements, and builds the
 * animations in that order, since the animations read the elements' layout. Activation stores the
 * args, loads the voiceover clip if there is one, and fills in the UI. When the chain reports its
 * result, it plays the intro animations and only then wires the button. Exit stops the voiceover,
 * then runs the caller's handler or deactivates.
 */
namespace Assets.Scripts.Game.UI.Controller.NpcInteraction
{
    using global::Assets.Scripts.Engine.Assets;
    using global::Assets.Scripts.Engine.Audio;
    using global::Assets.Scripts.Engine.Game;
    using global::Assets.Scripts.Engine.Task;
    using global::Assets.Scripts.Game.UI.Controller.NpcInteraction.Animations;
    using global::Assets.Scripts.Game.UI.Controller.NpcInteraction.Args;
    using global::Assets.Scripts.Game.UI.Controller.NpcInteraction.Elements;
    using UnityEngine;

    public class NpcInteractionScreenController : AbstractCanvasController
    {
        private const float VOICEOVER_VOLUME = 1f;
        private const float CUTOFF_FADE_DURATION = 0.5f;
        private const string VOICEOVER_ID = "voiceover";

        private NpcInteractionControllerArgs args;
        private NpcInteractionScreeenAnimations animations;
        private NpcInteractionCanvasElements elements;

        public NpcInteractionScreenController(AbstractGameManager gameManager, AbstractController parent)
            : base(gameManager, parent, true)
        {
        }

        /// <summary>
        /// Args are replaced only by an NpcInteractionControllerArgs; null or any other object
        /// keeps the previous args.
        /// </summary>
        private void SetArgs(object inputArgs)
        {
            if (inputArgs is NpcInteractionControllerArgs)
            {
                this.args = (NpcInteractionControllerArgs)inputArgs;
            }
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);

            chain.Add(this.CreateLoadAssetsTask(new[] { UICanvasNames.NpcInteraction }), true);

            chain.Add(this.GetInstantiateCanvasTask(UICanvasNames.NpcInteraction, false), true);
            chain.AddFunctionCallTask(() => { this.elements = this.RootTransform.GetComponent<NpcInteractionCanvasElements>(); }, true);
            chain.AddFunctionCallTask(() => { this.animations = new NpcInteractionScreeenAnimations(() => this.CreateAnimationSequence(), this.elements); }, true);

            // Runs while the chain is being built, not when its tasks execute.
            this.SetArgs(initData);

            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            chain.UseCoroutine = false;
            this.SetArgs(activationData);

            // Both here and in ActivateUI the path gets the "Audio/" prefix, so the loaded clip is
            // found under the same AssetID.
            if (!string.IsNullOrEmpty(this.args.AudioFilePath))
            {
                chain.Add(this.CreateLoadAssetsTask(new[] { new AssetID("Audio/" + this.args.AudioFilePath) }), true);
            }

            chain.AddFunctionCallTask(this.ActivateUI, true);
            // Hides the bubble and tooltip so the intro sequence reveals them; the backdrop
            // follows ShowBackdrop.
            chain.OnResult += obj =>
                {
                    this.elements.backdrop.gameObject.SetActive(this.args.ShowBackdrop);
                    this.elements.dialogueContainer.gameObject.SetActive(false);
                    this.elements.tooltipText.gameObject.SetActive(false);

                    this.CreateAnimationSequence().Add(this.animations.NpcIn).Add(this.animations.SpeechBubbleIn).Play(() =>
                        {
                            // The next button is wired only after NpcIn and SpeechBubbleIn finish,
                            // so clicks during the intro do not reach HandleExitClicked.
                            this.AddButtonListener(this.elements.nextButton, this.HandleExitClicked);
                            this.animations.TooltipAnimation.Loop();
                        });
                };

            return chain;
        }

        private void ActivateUI()
        {
            this.SetRootTransformActive(true);
            
            if (!string.IsNullOrEmpty(this.args.AudioFilePath))
            {
                var audioClip = this.GetLoadedObject<AudioClip>(new AssetID("Audio/" + this.args.AudioFilePath));
                // Played under VOICEOVER_ID so HandleExitClicked can stop this clip by the same
                // ID.
                this.Manager.AudioManager.PlayOneOffAudio(AudioChannelType.SFX, audioClip, VOICEOVER_VOLUME, VOICEOVER_ID);
            }

            this.elements.dialogueText.text = this.args.DialogueText;
            if (!string.IsNullOrEmpty(this.args.TooltipText))
            {
                this.elements.tooltipText.text = this.args.TooltipText;
            }
        }
        
        /// <summary>
        /// Stops the voiceover with a 0.5 s fade, even when no audio was played. A supplied handler
        /// replaces deactivation, so the screen then stays active unless the handler ends it.
        /// </summary>
        private void HandleExitClicked()
        {
            this.Manager.AudioManager.StopAudio(AudioChannelType.SFX, VOICEOVER_ID, CUTOFF_FADE_DURATION);

            if (this.args.ExitClickedHandler != null)
            {
                this.args.ExitClickedHandler();
            }
            else
            {
                this.Deactivate();
            }
        }
    }
}
