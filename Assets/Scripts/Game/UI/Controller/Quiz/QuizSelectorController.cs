/*
 * Lists the quizzes of one type in a horizontal content selector and swaps between that list and a
 * quiz launcher. Initialisation creates the launcher child and a listener that returns from the
 * launcher to the list. Each activation builds a new selector from the args, with owned quizzes
 * first, and sets its title and content type before activating it. Clicking an item hides the
 * selector and activates the launcher with that quiz. Back and close bubble up to the parent.
 */
using System.Linq;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller.HorizontalContentSelector;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using Assets.Scripts.Engine.Localisation;

namespace Assets.Scripts.Game.UI.Controller.Quiz
{
    public class QuizSelectorController : AbstractController
    {
        private const string FACTS_TITLE = "Facts and Figures";
        private const string PROFILE_TITLE = "Personality Quizzes";
        private const string CONTENT_TYPE_VIEW_NAME = "Quiz";

        private LocalisedText title;

        private readonly QuizData quizData;

        private string quizType;

        private QuizLauncher quizLauncher;
        private HorizontalContentSelectorController contentSelector;
        private readonly GameDefinitions gameDefinitions;

        public QuizSelectorController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent)
        {
            quizData = gameManager.Profile.QuizData;
            gameDefinitions = gameManager.GameDefinitions;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateController<QuizLauncher>(out quizLauncher).GetInitialisationTasks(), true);
            // Sent up from below when leaving the selected-quiz view. The handler uses
            // contentSelector, which is assigned only during activation; the launcher is shown
            // only from an item click in an active selector.
            AddEventListener("BackQuizSelected", ()=>
            {
                quizLauncher.Deactivate();
                contentSelector.Activate();
            });
            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            var selectorArgs = (QuizSelectorArgs)activationData;

            quizType = selectorArgs.QuizType;

            // OrderBy on a bool sorts false before true, so quizzes the user's inventory holds
            // come first. OrderBy is stable, so the given order is kept within each group.
            var args = new HorizontalContentSelectorArgs
            {
                Content = selectorArgs.Quizes.Cast<AbstractContentItemDefinition>().OrderBy(q=> Manager.User.Inventory.GetItemByID(q.ID) == null).ToArray(),
                OnBackClicked = BackButtonClicked,
                OnCloseClicked = CloseButtonClicked,
                OnContentItemCreated = OnContentItemCreated
            };

            // A new selector controller is created on every activation and replaces the previous
            // reference.
            chain.Add(CreateController<HorizontalContentSelectorController>(out contentSelector).GetInitialisationTasks(args), true);
            chain.AddFunctionCallTask(ActivateUI, true);
            chain.Add(contentSelector.GetActivationTasks(), true);

            return chain;
        }

        private void ActivateUI()
        {
            // Any quiz type other than "Factual" gets the personality title.
            contentSelector.SetTitle(quizType == "Factual" ? FACTS_TITLE : PROFILE_TITLE);
            contentSelector.SetContentType(CONTENT_TYPE_VIEW_NAME);
        }

        private void OnContentItemCreated(AbstractContentItemDefinition definition, HorizontalContentPageItem contentItem)
        {
            var quiz = (QuizDefinition) definition;

            contentItem.name = definition.ID;

            var persistedQuizData = quizData.Get(quiz.ID);
            if (persistedQuizData != null)
            {
                // Whether a quiz counts as factual depends on the game definitions, not on the
                // type string. A factual quiz with no saved score shows 0. A profiling quiz with
                // no trait shows an empty personality, and an item with no saved data is left as
                // created.
                if (gameDefinitions.FactualQuizes.ContainsKey(definition.ID))
                {
                    contentItem.SetScore(persistedQuizData.FactualInfo.ContainsKey("Score") ? persistedQuizData.FactualInfo["Score"] : 0);
                }
                else if (!string.IsNullOrEmpty(persistedQuizData.Trait))
                {
                    var personality = Localisation.Get.GetTranslation(persistedQuizData.Trait, definition.LocalisedContentFilePath);
                    contentItem.SetPersonality(personality);
                }
                else
                {
                    contentItem.SetPersonality(string.Empty);
                }
            }

            contentItem.Button.onClick.AddListener(() =>
            {
                contentSelector.Deactivate();
                // The clicked definition becomes the launcher's activation data.
                quizLauncher.Activate(null, definition);
            });
        }

        private void BackButtonClicked()
        {
            BubbleEventUp("BackQuizSelector", null);
        }

        private void CloseButtonClicked()
        {
            BubbleEventUp("Close", null);
        }
    }
}
