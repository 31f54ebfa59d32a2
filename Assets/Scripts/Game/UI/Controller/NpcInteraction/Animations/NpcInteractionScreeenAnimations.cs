/*
 * Builds the NPC interaction screen's reusable animation sequences once, at construction: the
 * speech bubble in and out, the NPC sliding in and out, and a tooltip animation. Sequences come
 * from the injected factory, and start and end points are taken from the elements' positions and
 * sizes at that moment, so the layout must already be settled. NpcInteractionScreenController
 * plays NpcIn followed by SpeechBubbleIn and then loops TooltipAnimation.
 */
namespace Assets.Scripts.Game.UI.Controller.NpcInteraction.Animations
{
    using System;
    using global::Assets.Scripts.Engine.Animator;
    using global::Assets.Scripts.Engine.Tween;
    using global::Assets.Scripts.Engine.Tween.UI;
    using global::Assets.Scripts.Game.UI.Controller.NpcInteraction.Elements;
    using UnityEngine;
    using UnityEngine.UI;

    public class NpcInteractionScreeenAnimations
    {
        private const float NPC_MOVE_DURATION = 0.5f;
        private const float SPEECH_BUBBLE_FADE_DURATION = 0.15f;
        private const float SPEECH_BUBBLE_MOVE_DURATION = 0.2f;
        public const float TOOLTIP_FADE_TIME = 1;

        private NpcInteractionCanvasElements elements;

        public NpcInteractionScreeenAnimations(Func<AnimationSequence> createAnimationSequence, NpcInteractionCanvasElements elements)
        {
            this.UpScreenHeightVector = new Vector3(0, Screen.height);
            this.elements = elements;
            this.CreateAnimationSequence = createAnimationSequence;

            this.CreateSpeechBubbleAnimations();
            this.CreateNpcAnimations();
            this.CreateTooltipAnimation();
        }

        public Vector3 UpScreenHeightVector { get; private set; }
        public AnimationSequence NpcIn { get; set; }

        public AnimationSequence NpcOut { get; set; }
        public AnimationSequence SpeechBubbleIn { get; set; }
        public AnimationSequence SpeechBubbleOut { get; set; }
        public AnimationSequence TooltipAnimation { get; set; }
        public Func<AnimationSequence> CreateAnimationSequence { get; private set; }

        private void CreateSpeechBubbleAnimations()
        {
            var bubble = this.elements.dialogueContainer;
            var bubbleStartPosition = bubble.localPosition;
            // Example: a bubble 200 units tall starts 100 units below its resting position. It
            // rises back over 0.2 s while fading from 0 to 1 over 0.15 s, both in parallel.
            var moveDownPosition = bubbleStartPosition - new Vector3(0, bubble.rect.height / 2);

            this.SpeechBubbleIn = this.CreateAnimationSequence().Activate(bubble).Add(
                new ParallelAnimationSequence().Fade(bubble, SPEECH_BUBBLE_FADE_DURATION,0,1)
                    .Move(bubble, SPEECH_BUBBLE_MOVE_DURATION, moveDownPosition, bubbleStartPosition));

            // The out animation only fades from 1 to 0; it does not move the bubble.
            this.SpeechBubbleOut = this.CreateAnimationSequence().Fade(bubble, SPEECH_BUBBLE_FADE_DURATION, 1, 0);
        }

        private void CreateNpcAnimations()
        {
            var npc = this.elements.npcHolder;
            // Example: an NPC holder 300 wide. NpcIn jumps at once to 300 left of its resting
            // spot, then moves 300 right over 0.5 s. NpcOut jumps to the resting spot, then moves
            // 300 left.
            var npcMoveVector = new Vector3(npc.rect.width, 0, 0);
            var npcInStartPosition = npc.localPosition;

            this.NpcIn = this.CreateAnimationSequence().MoveTo(npc, 0, npcInStartPosition - npcMoveVector).MoveRelative(npc, NPC_MOVE_DURATION, npcMoveVector);
            this.NpcOut = this.CreateAnimationSequence().MoveTo(npc, 0, npcInStartPosition).MoveRelative(npc, NPC_MOVE_DURATION, -npcMoveVector);
        }

        private void CreateTooltipAnimation()
        {
            this.TooltipAnimation = this.CreateAnimationSequence().Add(AnimationTypes.GetTooltipAnimation(this.elements.tooltipText.rectTransform));
        }
    }
}
