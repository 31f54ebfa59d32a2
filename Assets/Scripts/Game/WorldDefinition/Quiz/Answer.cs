namespace Assets.Scripts.Game.WorldDefinition.Quiz
{
    /// <summary>
    /// An answer holding a localisation ID as its text and a correctness flag.
    /// </summary>
    public class Answer
    {
        public Answer()
        {
            IsCorrect = false;
        }

        /// <summary>
        /// Profiling and daily questions pass false or true regardless of real correctness; see
        /// each definition for meaning.
        /// </summary>
        public Answer(string text, bool isCorrect = false)
        {
            Text = text;
            IsCorrect = isCorrect;
        }


        /// <summary>
        /// text to be displayed
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// if this is the correct answer to give - or for profiling quizzes what the outcome of the answer is
        /// </summary>
        public bool IsCorrect { get; private set; }
    }


    /// <summary>
    /// trait of the user revealed as a result of a profiling quiz
    /// </summary>
    public class CharacterTrait
    {
        public CharacterTrait(string trait, string traitDescription)
        {
            Trait = trait;
            TraitDescription = traitDescription;
        }

        /// <summary>
        /// name of the trait
        /// </summary>
        public string Trait { get; private set; }

        /// <summary>
        /// description of the trait
        /// </summary>
        public string TraitDescription { get; private set; }
    }
}
