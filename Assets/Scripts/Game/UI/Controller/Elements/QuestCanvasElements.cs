/*
 * Exposes the quest canvas's references: the background, NPC image, rank, cost container and cost
 * indicator, accept and close buttons, a rewards row, and a popup with its own close button, icon,
 * title and description. It also holds a purchase-failed group, tick and cross sprites, and
 * objective and dialogue text.
 */
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class QuestCanvasElements : MonoBehaviour
    {
        public Image CanvasBgImage;
        public Image NPC;
        public LocalisedText Rank;
        public RectTransform CostContainer;

        public Button AcceptQuestButton;
        public HorizontalLayoutGroup RewardsScrollableContent;
        public Button CloseButton;

        public GameObject PopupContainer;
        public Button ClosePopupButton;
        public Image PopupIcon;
        public Text PopupDescription;
        public Text PopupTitle;

        public Button PurchaseFailedButton;
        public RectTransform PurchaseFailedContainer;

        public Sprite TickIcon;
        public Sprite CrossIcon;
        public Text ObjectiveText;
        public Text DialogueText;
        public QuestCostIndicatorElements CostIndicatorElements;
    }
}
