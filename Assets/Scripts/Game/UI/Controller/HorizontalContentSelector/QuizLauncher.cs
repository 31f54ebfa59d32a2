/*
 * Shows the launcher canvas for a quiz, choosing a profiling or a factual layout by the runtime
 * type of the QuizDefinition passed at activation. Both canvas prefabs are only loaded at
 * initialisation. Each activation clears the previous instance, instantiates the right one and
 * fills it from the profile's saved quiz result. The shared base elements then get the title and
 * the play, back and close listeners. Clicks are bubbled up to the parent as events, and play
 * carries the quiz.
 */
using System;
using Assets.Scripts.Game.WorldDefinition.Quiz;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HorizontalContentSelector
{
    public class QuizLauncerArgs
    {
        public QuizDefinition Definition;
    }

    public class QuizLauncher : AbstractCanvasController
    {
        private ContentLauncherCanvasElements elements;
        private readonly QuizData quizData;

        private QuizDefinition quiz;

        public QuizLauncher( GameManager gameManager, AbstractController parent ) : base( gameManager, parent )
        {
            quizData = gameManager.Profile.QuizData;
        }

        public override TaskChain GetInitialisationTasks( object initData = null )
        {
            TaskChain initialisation = base.GetInitialisationTasks( initData );

            initialisation.Add( CreateLoadAssetsTask( UICanvasNames.FactualQuizLauncherCanvas ), true );
            initialisation.Add( CreateLoadAssetsTask( UICanvasNames.ProfileQuizLauncherCanvas ), true );

            return initialisation;
        }

        public override TaskChain GetActivationTasks( object activationData = null )
        {
            TaskChain activation = base.GetActivationTasks( activationData );

            // activationData must be a QuizDefinition; ActivateUI reads this field when the queued
            // task runs.
            quiz = (QuizDefinition)activationData;

            activation.AddFunctionCallTask( ActivateUI );

            return activation;
        }

        private void ActivateUI()
        {
            // Called before a new canvas is instantiated, and again on Deactivate, to clear the
            // instance from an earlier activation.
            DestroyPrefabs();

            // Profiling quizzes are matched by subclass; every other QuizDefinition gets the
            // factual layout.
            if ( quiz is ProfilingQuizDefinition )
            {
                ActivateProfileQuiz();
            }
            else
            {
                ActivateFactualQuiz();
            }

            elements.SetTitle( quiz.Name.Value );

            // The listeners go onto the freshly instantiated canvas, so they are added on each
            // activation.
            elements.PlayButton.onClick.AddListener( HandlePlayButtonClicked );
            elements.BackButton.onClick.AddListener( BackButtonClicked );
            elements.CloseButton.onClick.AddListener( CloseButtonClicked );
        }

        private void ActivateFactualQuiz()
        {
            GameObject factualQuizLauncherCanvas = InstantiatePrefab( UICanvasNames.FactualQuizLauncherCanvas );

            FactualQuizLauncherCanvasElements factualElements = factualQuizLauncherCanvas.GetComponent<FactualQuizLauncherCanvasElements>();
            elements = factualElements;

            QuizInfo quizInfo = quizData.Get( quiz.ID );
            
            // With no saved result the factual canvas keeps its prefab defaults for the score,
            // time bonus and correct answers.
            if( quizInfo != null )
            {
                // Each saved stat falls back to 0 when its key is absent.
                factualElements.SetScore( ( quizInfo.FactualInfo.ContainsKey("Score") ) ? quizInfo.FactualInfo["Score"] : 0 );

                TimeSpan timeBonus = new TimeSpan(0, 0, 0);
                if ( quizInfo.FactualInfo.ContainsKey("TimeBonus") )
                {
                    int timeBonusInSeconds = quizInfo.FactualInfo["TimeBonus"];
                    // Stored as whole seconds, e.g. 90 becomes a TimeSpan of 1 minute 30 seconds.
                    timeBonus = TimeSpan.FromSeconds(timeBonusInSeconds);
                }
                factualElements.SetTimeBonus( timeBonus );
                // The total is the quiz's question count, so a saved 7 on a 10-question quiz is
                // passed as 7 and 10.
                factualElements.SetCorrectAnswers( ( quizInfo.FactualInfo.ContainsKey("CorrectAnswers") ) ? quizInfo.FactualInfo["CorrectAnswers"] : 0, quiz.Questions.Count );
            }

            factualElements.SetDescription( quiz.Description.Value );
        }

        private void ActivateProfileQuiz()
        {
            GameObject profileQuizLauncherCanvas = InstantiatePrefab( UICanvasNames.ProfileQuizLauncherCanvas );

            ProfileQuizLauncherCanvasElements profileElements = profileQuizLauncherCanvas.GetComponent<ProfileQuizLauncherCanvasElements>();
            elements = profileElements;

            profileElements.SetTitle( quiz.Name.Value );

            QuizInfo quizInfo = quizData.Get( quiz.ID );

            if( quizInfo != null )
            {
                // Only a finished profiling quiz shows its result: the stored trait and trait
                // description are keys translated from the quiz's own localised content file. An
                // unfinished or never-played quiz shows the quiz description.
                if ( quizInfo.Completed )
                {
                    profileElements.SetScore( Localisation.Get.GetTranslation(quizInfo.Trait, quiz.LocalisedContentFilePath) );
                    
                    profileElements.SetDescription( Localisation.Get.GetTranslation( quizInfo.TraitDescription, quiz.LocalisedContentFilePath ) );
                }
                else
                {
                    profileElements.SetDescription( quiz.Description.Value );
                }
            }
            else
            {
                profileElements.SetDescription( quiz.Description.Value );
            }
        }

        private void HandlePlayButtonClicked()
        {
            BubbleEventUp( "PlayQuiz", quiz );
        }

        private void BackButtonClicked()
        {
            BubbleEventUp( "BackQuizSelected", null );
        }

        private void CloseButtonClicked()
        {
            BubbleEventUp( "Close", null );
        }

        public override void Deactivate()
        {
            // The base deactivation runs first, then the instantiated canvas is cleared so the
            // next activation starts fresh.
            base.Deactivate();

            DestroyPrefabs();
        }
    }
}
