/*
 * Shows one timeline prompt's title, question and optional background sprite, with close and
 * respond buttons. The canvas is built once, during initialisation. Each activation then takes a
 * new PromptsDefinition from PromptCanvasControllerArgs, loads its background asset if one is set,
 * and refreshes the UI. Respond removes that prompt's notification and moves the game to the
 * MyStoryHUB state, passing the ResponsePrayer destination and the question text.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine.UI;
using UnityEngine;
using Assets.Scripts.Game.Profile;

namespace Assets.Scripts.Game.UI.Controller.Timeline
{
    public class PromptCanvasControllerArgs
    {
        public PromptCanvasControllerArgs(PromptsDefinition definition)
        {
            PromptDefinition = definition;
        }

        public PromptsDefinition PromptDefinition { get; private set; }
    }

    public class PromptCanvasController : AbstractCanvasController
    {
        private PromptResponseCanvasElements elements;

        private PromptsDefinition definition;

        /// <summary>
        /// Taken from the game manager's profile when the controller is constructed; respond clicks
        /// use it to clear prompt notifications.
        /// </summary>
        private readonly NotificationData notificationData;

        public PromptCanvasController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
            this.notificationData = gameManager.Profile.NotificationData;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain chain = base.GetInitialisationTasks(initData);

            chain.Add(CreateLoadAssetsTask(UICanvasNames.TimelinePromptsCanvas), true);
            chain.AddFunctionCallTask(SetupUI, true);

            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain chain = base.GetActivationTasks(activationData);

            // Activation data must be a PromptCanvasControllerArgs, because args is dereferenced
            // without a null check.
            PromptCanvasControllerArgs args = activationData as PromptCanvasControllerArgs;
            this.definition = args.PromptDefinition;

            if(definition.Background != null)
            {
                chain.Add(CreateLoadAssetsTask(definition.Background), true);
            }

            chain.AddFunctionCallTask(ActivateUI, true);

            return chain;
        }

        private void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.TimelinePromptsCanvas);
            elements = this.RootTransform.GetComponent<PromptResponseCanvasElements>();

            elements.CloseButton.onClick.AddListener(Deactivate);
            
            // The handler reads the definition field when the button is clicked, so a listener
            // added once at setup always acts on the prompt that is showing now.
            elements.RespondButton.onClick.AddListener(() =>
            {
                notificationData.RemoveNotification(NotificationType.Prompt, definition.ID);
                var args = new States.MyStoryHUB.MyStoryHUBArgs(Game.States.MyStoryHUB.StoryHUBDestination.ResponsePrayer, definition.Question.Value);
                Manager.SetNextState<States.MyStoryHUB.MyStoryHUBState>(args);
            });
        }

        private void ActivateUI()
        {
            elements.Title.text = definition.Name.Value;
            elements.Question.SetFormatValues(definition.Question.Value);

            // The sprite is cleared first so the previous prompt's background is not left showing
            // when this prompt has none or its asset did not load.
            elements.Background.sprite = null;

            if(definition.Background != null)
            {
                Sprite background = GetLoadedObject<Sprite>(definition.Background);

                if(background != null)
                {
                    elements.Background.sprite = background;
                }
            }
        }
    }
}
