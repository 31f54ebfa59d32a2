/*
 * Builds the arguments for the BPM summary NPC prompt: a fixed voiceover path, localised tooltip
 * and dialogue text, and a visible backdrop. The caller's callback becomes the exit handler, so
 * clicking next runs it instead of deactivating the screen.
 */
namespace Assets.Scripts.Game.UI.Controller.NpcInteraction.Args.Factories
{
    using System;
    using global::Assets.Scripts.Engine.Localisation;
    using global::Assets.Scripts.Game.Profile;

    internal class BpmSummaryInteractionArgsFactory
    {
        public BpmSummaryInteractionArgsFactory()
        {
        }

        public NpcInteractionControllerArgs BuildArgs(BPMPlaythroughState bpmState, Action onLightTheSpireClicked)
        {
            return new NpcInteractionControllerArgs
                {
                    AudioFilePath = "Tutorial/fabula_valtevo_1_7",
                    TooltipText = Localisation.Get.GetTranslation("interface.BPM_SUMMARY.LIGHT_THE_SPIRE_TOOLTIP"),
                    DialogueText = Localisation.Get.GetTranslation("interface.BPM_SUMMARY.LIGHT_THE_SPIRE_TEXT"),
                    ShowBackdrop = true,
                    ExitClickedHandler = onLightTheSpireClicked
                };
        }
    }
}
