/*
 * Settings read by NpcInteractionScreenController: an empty AudioFilePath skips the voiceover, an
 * empty TooltipText keeps the current text, and a null ExitClickedHandler means deactivate.
 */
namespace Assets.Scripts.Game.UI.Controller.NpcInteraction.Args
{
    using System;

    public class NpcInteractionControllerArgs
    {
        public NpcInteractionControllerArgs()
        {
        }

        public string TooltipText { get; set; }

        public string DialogueText { get; set; }

        public bool ShowBackdrop { get; set; }

        public string AudioFilePath { get; set; }

        public Action ExitClickedHandler { get; set; }
    }
}
