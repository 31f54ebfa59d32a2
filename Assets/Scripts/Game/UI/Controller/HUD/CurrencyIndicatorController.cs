/*
 * Displays the user's currency total on a bar and keeps it in step with the wallet. Activation
 * optionally slides the bar in, subscribes to the wallet's change event, refreshes the label and
 * publishes the controller through the static Instance; deactivation unsubscribes and clears
 * Instance. AnimateAway slides the bar off screen, deactivates it and puts the container back at
 * its recorded home position.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Tasks;
using Assets.Scripts.Engine.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUD
{
    public class CurrencyIndicatorController : AbstractCanvasController
    {
        /// <summary>
        /// Non-null only from the end of activation until deactivation.
        /// </summary>
        public static CurrencyIndicatorController Instance { get; private set; }

        /// <summary>
        /// World position of the currency icon, valid only after SetupUI has found the icon.
        /// </summary>
        public Vector3 FirebugIconPosition { get { return currencyIcon.rectTransform.position; } }

        private const string CURRENCY_TEXT_NAME = "CurrencyText";
        private const string CURRENCY_ICON_NAME = "CurrencyIcon";
        private const string LEFT_CONTAINER_NAME = "LeftContainer";

        public CurrencyIndicatorController(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent) { }

        private const float ANIMATION_TIME = 0.5f;

        private Text currencyLabel;
        private Image currencyIcon;

        private RectTransform leftContainer;
        private Vector3 leftContainerHomePosition;

        private int currencyAmount;

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            TaskChain chain = base.GetInitialisationTasks(initData);
            chain.Add(CreateLoadAssetsTask(new AssetID[] { UICanvasNames.CurrencyBar }), true);

            // The canvas is instantiated by its own task before SetupUI, which reads
            // RootTransform.
            chain.Add(GetInstantiateCanvasTask(UICanvasNames.CurrencyBar), true);
            chain.AddFunctionCallTask(SetupUI, true);

            return chain;
        }

        private void SetupUI()
        {
            currencyLabel = RootTransform.GetComponentNamed<Text>(CURRENCY_TEXT_NAME);
            currencyIcon = RootTransform.GetComponentNamed<Image>(CURRENCY_ICON_NAME);
            // The enter and exit tweens move the container named LeftContainer.
            leftContainer = RootTransform.GetComponentNamed<RectTransform>(LEFT_CONTAINER_NAME);
            // Captured once so that AnimateAway can restore the container after sliding it away.
            leftContainerHomePosition = leftContainer.localPosition;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            // Only a boxed true requests the slide-in; null or any non-bool value skips it.
            bool animateIn = activationData is bool && (bool)activationData;

            TaskChain chain = base.GetActivationTasks(activationData);
            if (animateIn)
            {
                chain.Add(new PlayAnimationTask(GetEnterAnimation()), true);
            }

            chain.AddFunctionCallTask(ActivateUI, true);
            chain.AddFunctionCallTask(() => { Instance = this; }, true);
            return chain;
        }

        private AnimationSequence GetEnterAnimation()
        {
            // The zero-duration step shifts the container up one screen height, e.g. 1080 units,
            // and the timed step brings it back down over ANIMATION_TIME, so it ends where it
            // began.
            return CreateAnimationSequence().Activate(RootTransform)
                .MoveRelative(leftContainer, 0f, Vector3.up * Screen.height)
                .MoveRelative(leftContainer, ANIMATION_TIME, Vector3.down * Screen.height);
        }

        private void ActivateUI()
        {
            Manager.User.Wallet.OnCurrencyAmountChanged += UpdateLabelToCurrencyAmount;
            UpdateLabelToCurrencyAmount();
        }

        public override void Deactivate()
        {
            base.Deactivate();

            Manager.User.Wallet.OnCurrencyAmountChanged -= UpdateLabelToCurrencyAmount;

            Instance = null;
        }

        private void UpdateLabelToCurrencyAmount()
        {
            SetCurrencyAmount(Manager.User.Wallet.Currency);
        }

        public void SetCurrencyAmount(int amount)
        {
            currencyAmount = amount;
            // Only the label and the local count change; the wallet itself is untouched.
            currencyLabel.text = "" + amount;
        }

        public void AdjustCurrencyAmount(int delta)
        {
            // Changes only the displayed count, e.g. 120 with delta -20 shows 100; the next wallet
            // change overwrites it with the wallet total.
            currencyAmount += delta;
            SetCurrencyAmount(currencyAmount);
        }

        public void AnimateAway(Action onComplete = null)
        {
            AnimationSequence sequence = CreateAnimationSequence()
                .MoveRelative(leftContainer, ANIMATION_TIME, Vector3.up * Screen.height);

            sequence.Play(() =>
            {
                // The caller's callback runs before deactivation, while Instance is still set.
                if (onComplete != null) onComplete();
                Deactivate();
                // Restoring the position after Deactivate leaves the container in place for the
                // next entry animation.
                leftContainer.localPosition = leftContainerHomePosition;
            });
        }
    }
}
