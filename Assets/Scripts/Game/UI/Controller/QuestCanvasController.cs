/*
 * Shows a quest offer and handles accepting it. Initialisation loads the canvas, the reward
 * element prefab, and the product icons and colour materials, then wires the buttons once. Each
 * activation takes a QuestCanvasArgs, rebuilds the reward list with an XP entry plus one entry per
 * product, and enables accept only when the wallet covers the quest cost. Accepting logs
 * analytics, adds XP, plays a currency animation, then spends firebugs, buys rewards the user does
 * not own, completes the quest, invokes UpdateWorldQuestPoints and closes.
 */
using Assets.Scripts.Game.Analytics;
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Quests;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Game;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.UI.Elements;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Commerce.Task;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.UI.Controller.Rewards;

namespace Assets.Scripts.Game.UI.Controller
{
    /// <summary>
    /// Only Quest is set by the constructor. ActivateUI dereferences QuestInfo, so callers must
    /// fill it in. A null backgroudSprite hides the background image.
    /// </summary>
    public class QuestCanvasArgs
    {
        public Quest Quest;
        public QuestInfo QuestInfo;
        public Sprite NPCSprite;
        public Sprite backgroudSprite;

        public QuestCanvasArgs(Quest quest)
        {
            this.Quest = quest;
        }
    }

    public class QuestCanvasController : AbstractCanvasController
    {
        private const string REWARD_PREFAB_FILEPATH = "Prefabs/UI/Quest/RewardElement";
        private const string XP_POPUP_TITLE = "interface.QUEST.XP_POPUP_TITLE";
        private const string XP_POPUP_DESCRIPTION = "interface.QUEST.XP_POPUP_DESCRIPTION";
        private readonly AssetID rewardsPrefab;
        private readonly CommerceManager commerceManager;
        private readonly Engine.User.User user;
        private readonly Profile.CubeProfile profile;
        private QuestCanvasElements canvasElements;
        private QuestCanvasArgs args;
        private AssetID blueMaterial;

        /// <summary>
        /// Invoked directly after a claim, so it must be assigned before ClaimRewards' animation
        /// finishes, otherwise the Invoke call throws.
        /// </summary>
        public Action UpdateWorldQuestPoints;

        public QuestCanvasController(GameManager gameManager, AbstractController parent) : base(gameManager, parent, true)
        {
            user = gameManager.User;
            commerceManager = gameManager.CommerceManager;
            rewardsPrefab = new AssetID(REWARD_PREFAB_FILEPATH);
            profile = gameManager.Profile;
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            var tasks = base.GetInitialisationTasks(initData);
            tasks.Add(CreateLoadAssetsTask(UICanvasNames.QuestCanvas));
            tasks.Add(CreateLoadAssetsTask(rewardsPrefab));
            tasks.Add(CreateLoadAssetsTask(UIDefines.PRODUCT_ICONS_COLOURS.Values.ToArray()));
            tasks.Add(CreateLoadAssetsTask(UIDefines.PRODUCT_ICONS.Values.Cast<AssetID>().ToList()));
            // SetupUI instantiates the loaded canvas prefab, so it must come after the load tasks.
            tasks.AddFunctionCallTask(SetupUI);
            return tasks;
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            var tasks = base.GetActivationTasks(activationData);
            // Replaced on every activation. It is null when activationData is not a
            // QuestCanvasArgs, and ActivateUI then fails when it reads args.
            args = activationData as QuestCanvasArgs;
            tasks.AddFunctionCallTask(ActivateUI);
            MixPanelHelper.MixPanelEvent(tasks, "Quest screen opened");
            return tasks;
        }

        private void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.QuestCanvas);
            canvasElements = RootTransform.GetComponent<QuestCanvasElements>();
            canvasElements.Rank.SetFormatValues(0);

            // Listeners are added once during initialisation rather than on each activation, so
            // repeated activations do not stack handlers.
            canvasElements.CloseButton.onClick.AddListener(Deactivate);
            canvasElements.AcceptQuestButton.onClick.AddListener(() => {
                // Both buttons are locked while the claim animation runs. ActivateUI re-enables
                // close, and it sets accept again from affordability.
                canvasElements.CloseButton.interactable = false;
                canvasElements.AcceptQuestButton.interactable = false;
                ClaimRewards();
            });

            canvasElements.ClosePopupButton.onClick.AddListener(() => {
                canvasElements.PopupContainer.SetActive(false);
            });

            canvasElements.PurchaseFailedButton.onClick.AddListener(() => {
                canvasElements.PurchaseFailedContainer.gameObject.SetActive(false);
            });
        }

        private void ActivateUI()
        {
            canvasElements.CloseButton.interactable = true;

            // The canvas is reused across activations, so entries from the previous quest are
            // cleared before rebuilding.
            canvasElements.RewardsScrollableContent.transform.DestroyChildren();

            canvasElements.ObjectiveText.text = args.QuestInfo.Objective;
            canvasElements.DialogueText.text = args.QuestInfo.Dialogue;
            canvasElements.NPC.sprite = args.NPCSprite;
            canvasElements.CanvasBgImage.sprite = args.backgroudSprite;

            if (canvasElements.CanvasBgImage.sprite != null)
            {
                canvasElements.CanvasBgImage.gameObject.SetActive(true);
            }
            else
            {
                canvasElements.CanvasBgImage.gameObject.SetActive(false);
            }


            // The XP entry is created before any product entries.
            AddXPReward();

            List<Product> products = args.Quest.GetRewards(commerceManager);
            foreach (Product product in products)
            {
                GameObject rewardObject = InstantiatePrefab(rewardsPrefab);
                LayoutElement reward = rewardObject.GetComponent<LayoutElement>();
                canvasElements.RewardsScrollableContent.AddChildElement(rewardObject.transform, 1);
                rewardObject.transform.localScale = Vector3.one;

                Image icon = rewardObject.GetComponentNamed<Image>("Icon");
                // The icon is looked up by product type, so each type needs a key in
                // PRODUCT_ICONS, whose sprites were loaded at initialisation.
                icon.sprite = GetLoadedObject(UIDefines.PRODUCT_ICONS[product.Type]) as Sprite;
                SetupRewardElement(reward, product);
            }

            // For example, with currency 40 and cost 50 the button is disabled, has no material,
            // and SetupCost shows the cost in red. With a cost of 40 it is enabled and blue.
            bool isAffordable = user.Wallet.Currency >= args.Quest.Cost;
            Button button = canvasElements.AcceptQuestButton;
            button.interactable = isAffordable;
            button.image.material = isAffordable ? GetLoadedObject(UIDefines.Material.Blue) as Material : null;

            SetupCost(isAffordable);
        }

        private void SetupCost(bool canAfford)
        {
            Text costText = canvasElements.CostContainer.GetComponentNamed<Text>("CostText");
            LocalisedText costTitle = canvasElements.CostContainer.GetComponentNamed<LocalisedText>("CostTitle");
            costText.text = args.Quest.Cost.ToString();

            CubeTextEffect costTextEffect = costText.gameObject.GetComponent<CubeTextEffect>();
            CubeTextEffect.Colour textColour = canAfford ? CubeTextEffect.Colour.Blue : CubeTextEffect.Colour.Red;
            costTextEffect.SetColour(textColour);
            costTextEffect = costTitle.gameObject.GetComponent<CubeTextEffect>();
            costTextEffect.SetColour(textColour);

            canvasElements.CostIndicatorElements.UpdateIndicator(canAfford);
        }

        private void AddXPReward()
        {
            GameObject rewardObject = InstantiatePrefab(rewardsPrefab);
            LayoutElement reward = rewardObject.GetComponent<LayoutElement>();
            canvasElements.RewardsScrollableContent.AddChildElement(rewardObject.transform, 1);
            rewardObject.transform.localScale = Vector3.one;

            Image icon = rewardObject.GetComponentNamed<Image>("Icon");
            icon.sprite = GetLoadedObject(UIDefines.PRODUCT_ICONS["XP"]) as Sprite;
            Image iconBG = reward.GetComponentNamed<Image>("Circle");
            iconBG.material = GetLoadedObject(UIDefines.PRODUCT_ICONS_COLOURS["XP"]) as Material;

            // Shows the same config XP amount that ClaimRewards later adds to the rank data.
            reward.GetComponent<RewardElement>().SetText(GameConfig.RewardValues.Quest.Experience.ToString());
            // Translations are fetched when the entry is built and captured by the click listener.
            string xp_title = Localisation.Get.GetTranslation(XP_POPUP_TITLE);
            string xp_description = Localisation.Get.GetTranslation(XP_POPUP_DESCRIPTION);
            reward.GetComponent<Button>().onClick.AddListener(() => ActivateRewardPopup("XP", xp_title, xp_description));
        }

        private void SetupRewardElement(LayoutElement element, Product reward)
        {
            Image iconBG = element.GetComponentNamed<Image>("Circle");
            // Product entries use the material stored under the "XP" key, not one chosen by
            // product type.
            iconBG.material = GetLoadedObject(UIDefines.PRODUCT_ICONS_COLOURS["XP"]) as Material;

            element.GetComponent<Button>().onClick.AddListener(() => ActivateRewardPopup(reward.Type, reward.Name, reward.Description));
        }

        private void ActivateRewardPopup(string rewardType, string rewardName, string rewardDescription)
        {
            canvasElements.PopupIcon.sprite = GetLoadedObject(UIDefines.PRODUCT_ICONS[rewardType]) as Sprite;
            canvasElements.PopupTitle.text = rewardName;
            // Measures the description's wrapped height at the popup's width and scales
            // anchorMin.y by its ratio to the current rect height. For example, a needed height of
            // 120 against a rect of 60 gives a ratio of 2, so 0.2 becomes 0.4.
            var height = UITextUtils.CalcHeight(rewardDescription, canvasElements.PopupDescription.font, canvasElements.PopupDescription.fontSize, true, canvasElements.PopupDescription.rectTransform.rect.width);
            Vector2 anchor = canvasElements.PopupDescription.rectTransform.anchorMin;
            float anchoredHeight = canvasElements.PopupDescription.rectTransform.rect.height;
            float ratio = height / anchoredHeight ;
            anchor.y *= ratio;
            canvasElements.PopupDescription.rectTransform.anchorMin = anchor;
            canvasElements.PopupDescription.text = rewardDescription;
            canvasElements.PopupContainer.SetActive(true);
        }

        public void ClaimRewards()
        {
            // Disabled here too because this public method can be called without going through the
            // button handler.
            canvasElements.AcceptQuestButton.interactable = false;

            string rewardString = string.Empty;
            // Each reward is followed by "|", so rewards a and b give "a|b|".
            args.Quest.Rewards.ForEach(x => rewardString += x + "|");
            GoogleAnalytics.LogEvent("QuestComplete", "QuestType", args.Quest.QuestType, "QuestRewards", rewardString);
            new SendMixPanelEventTask("Quest complete").Execute();
            new LogFaithMetricEventTask("NPC", args.QuestInfo.Name).Execute();
            // XP is granted at once, whereas spending and purchases wait for the animation
            // callback.
            profile.RankData.AddXP(GameConfig.RewardValues.Quest.Experience);

            RectTransform costIcon = canvasElements.CostContainer.GetComponentNamed<RectTransform>("Icon");
            new CurrencyTransferAnimationTask(args.Quest.Cost, costIcon.position, false, 5).Execute(() =>
            {
                new SpendFirebugsTransactionTask("Quest", args.Quest.Cost).Execute();

                List<Product> rewards = args.Quest.GetRewards(commerceManager);
                // Only rewards with no inventory item of the same ID are bought, so owned products
                // are skipped.
                List<Product> newProducts = rewards.Where(p => user.Inventory.GetItemByID(p.ID) == null).ToList();

                // Adds one notification for each bought product. The failure callback does
                // nothing.
                new BuyProductsTask(newProducts).Execute(productsBought =>
                {
                    foreach (Product product in productsBought)
                    {
                        new AddNotificationTask(new Notification(product)).Execute();
                    }
                }, data =>
                {  }, null);

                // These run as soon as BuyProductsTask.Execute returns, whether or not its
                // callbacks have fired yet.
                args.Quest.CompleteQuest();
                UpdateWorldQuestPoints.Invoke();
                Deactivate();
            });
        }
    }
}
