/*
 * Plays a rank-up popup and then deactivates itself. Initialisation instantiates the canvas and
 * caches its elements component. Each activation resets the indicators and opacities and writes
 * the rank title. It then runs three stages in order. First the text fades in and holds. Next a
 * parallel stage sets the level, fades the title in, fades the text out, bounces the level in and
 * fills the experience. Last, after a wait, the level scales away.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller.Elements;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller
{
    public class RankedUpController: AbstractCanvasController
    {
        private RankedUpCanvasElements elements;
        private readonly RankData rankData;

        public RankedUpController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent, true)
        {
            rankData = gameManager.Profile.RankData;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(UICanvasNames.RankedUpCanvas), true);
            chain.AddFunctionCallTask(SetupUI, true);

            return chain;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var chain = base.GetActivationTasks(activationData);
            chain.AddFunctionCallTask(ActivateUI, true);

            return chain;
        }

        private void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.RankedUpCanvas);
            // ActivateUI reads every element through this component, so the canvas root must carry
            // RankedUpCanvasElements.
            elements = RootTransform.GetComponent<RankedUpCanvasElements>();
        }

        private void ActivateUI()
        {
            // Every activation starts from empty bars and hidden containers, so the popup looks
            // the same each time it is shown.
            elements.ExperienceIndicator.fillAmount = 0f;
            elements.ExperienceTrueIndicator.fillAmount = 0f;
            elements.LevelIndicator.alpha = 0f;
            elements.TextContainer.alpha = 0f;
            elements.RankTitleContainer.alpha = 0f;
            elements.RankTitle.text = "You have reached Rank " + rankData.CurrentRank.NumericRankValue;

            var textTransform = elements.TextContainer.transform as RectTransform;
            var levelTransform = elements.LevelIndicator.transform as RectTransform;

            var text = new AnimationSequence()
                    .Fade(textTransform, 1.0f, 0f, 1.0f, Ease.SineIn)
                    .Wait(2.0f);

            // Fades the level in, then sets the experience shown towards the next rank.
            var level = new AnimationSequence()
                    .Fade(levelTransform, 0.5f, 0f, 1.0f, Ease.Linear)
                    .Call(() =>
                    {
                        // At the highest rank there is no next rank to measure against, so a fixed
                        // 0 of 1 is passed instead of the rank's amounts.
                        if (rankData.CurrentRank.NextRank != null)
                        {
                            elements.SetExperience(rankData.ExperienceThroughRank, rankData.AmountBetweenCurrentRankAndNextRank);
                        }
                        else //Max level
                        {
                            elements.SetExperience(0, 1);
                        }
                    });

            // Every part of this stage starts together; the level sequence nested at the end
            // begins with the others.
            var popup = new ParallelAnimationSequence()
                    .Call(()=>
                    {
                        elements.SetLevel(rankData.CurrentRank.NumericRankValue);
                    })
                    .Fade(elements.RankTitleContainer.transform as RectTransform, 0.5f, 0f, 1.0f, Ease.Linear)
                    .Fade(textTransform, 0.25f, 1.0f, 0f, Ease.Linear)
                    .Scale(levelTransform, 0.5f, 0f, 1f, Ease.BoingTo)
                    .Add(level);

            // Holds for 2.5 before the level scales from 1 to 0.
            var scaleOff = new AnimationSequence()
                .Wait(2.5f)
                .Scale(levelTransform, 0.35f, 1f, 0f, Ease.BoingFrom);

            // The three stages run one after another.
            var animation = CreateAnimationSequence()
                .Add(text, popup, scaleOff);

            // Subscribing before Play makes the popup close itself once the last stage ends.
            animation.OnComplete += Deactivate;
            animation.Play();
        }
    }
}
