/*
 * A holder for the two callbacks a quit popup runs: Quit on confirm, and Cancel on cancel or exit.
 */
namespace Assets.Scripts.Game.States.QuitPopup
{
    public class QuitPopupArgs
    {
        public System.Action Quit;
        public System.Action Cancel;

        public QuitPopupArgs(System.Action quit, System.Action cancel)
        {
            Quit = quit;
            Cancel = cancel;
        }
    }
}
