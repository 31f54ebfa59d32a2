/*
 * Exposes the horizontal content selector's title, close and back buttons, page number text,
 * layout group and scroll snapper, plus the page prefab and page option prefab references.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game.Assets;
using Assets.Scripts.Game.UI.Elements;
namespace Assets.Scripts.Game.UI.Controller.Elements
{
    class HorizontalContentSelectorCanvasElements : MonoBehaviour
    {
        public Text TitleText;
        public Button CloseButton;
        public Button BackButton;
        public LocalisedText PageNumbers; 
        public HorizontalLayoutGroup LayoutGroup;
        public ScrollRectSnapper ScrollRectSnapper;
        public Object ContentPagePrefab;
        public HorizontalContentSelector.HorizontalContentPageItem ContentPageOptionPrefab;
    }
}
