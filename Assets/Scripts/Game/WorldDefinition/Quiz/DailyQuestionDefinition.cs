/*
 * Daily question item whose single question is built in the constructor from fixed localisation
 * keys. Loading only adds the localised content task; no config is parsed.
 */
using System.Collections.Generic;

using SimpleJson;

using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Persistence;


namespace Assets.Scripts.Game.WorldDefinition.Quiz
{
    public class DailyQuestionDefinition : AbstractContentItemDefinition
    {     
        public DailyQuestionDefinition(string id, string path)
            : base(id, path)
        {
            BuildQuestion();
        }        

        public override string ContentType
        {
            get { return "DailyQuestion"; }
        }
        

        public Question TheQuestion { get; private set; }



        /// <summary>
        /// This override replaces the base load tasks with just the localisation task.
        /// </summary>
        public override ITask GetLoadTasks()
        {
            TaskChain taskChain = new TaskChain();

            taskChain.Add(GetLocaliseContentTask());

            return taskChain;
        }


        private void BuildQuestion()
        {
            List<Answer> answers = new List<Answer>();
            // Builds four answers with keys Answer_1 to Answer_4, and each one is marked IsCorrect
            // true. The question uses the defaults: no time limit and CorrectAnswerIndex -1.
            for(int i=0; i<4; i++)
            {
                string currentAnswerLocalisationID = "Answer_" + (i+1);
                answers.Add(new Answer(currentAnswerLocalisationID, true));
            }
            TheQuestion = new Question("Question", answers);
        }
    }
}
