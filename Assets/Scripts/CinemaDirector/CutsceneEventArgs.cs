namespace CinemaDirector
{
    /// <summary>
    /// Event data passed along with cutscene events.
    /// </summary>
    public class CutsceneEventArgs : System.EventArgs
    {
        /// <summary>
        /// The reason the event was raised.
        /// </summary>
        public Cutscene.EventType EventReason = Cutscene.EventType.Invalid;
    }
}
