/*
 * Builds a popup from a GenericPopupInitArgs: a title, a body text and a row of option buttons.
 * Initialisation runs the base tasks, then loads the popup canvas and button prefab, then calls
 * InitialiseUI; both added steps abort the chain on failure. InitialiseUI sets the texts and sizes
 * the panel to fit the content, capping its height to the screen. It then lays the buttons out
 * side by side, centred horizontally. Every button deactivates the popup when clicked, after
 * running its option's action if it has one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.UI.Controller
{
    public class GenericPopupController : AbstractCanvasController
    {
        // Asset IDs
        private readonly AssetID ButtonAssetID = new AssetID ("Prefabs/UI/HUB/GenericPopupButton");

        // Child object names
        private const string PANEL_NAME = "Panel";
        private const string TITLE_NAME = "Title";
        private const string CONTENT_NAME = "Content";
        private const string OPTIONS_NAME = "Options";

        // Options
        private const float MAX_BUTTON_WIDTH_FRACTION = 0.3f;
        /// <summary>
        /// Gap between neighbouring buttons, as a fraction of the options area width.
        /// </summary>
        private const float BUTTON_GAP_FRACTION = 0.05f;

        // Text size
        private const float TITLE_TEXT_MAX_FRACTION = 0.07f;
        /// <summary>
        /// Font size caps are fractions of the screen height, so text scales with the display; for
        /// example, a 1080 px screen gives a title cap of (int)(1080 * 0.07) = 75.
        /// </summary>
        private const float CONTENT_TEXT_MAX_FRACTION = 0.045f;
        private const float BUTTON_TEXT_MAX_FRACTION = 1f / 16f;


        // Construction
        public GenericPopupController(AbstractGameManager gameManager, AbstractController parent)
            : base (gameManager, parent, true) {}

        /// <summary>
        /// initData must be a GenericPopupInitArgs; any other type makes the cast throw before any
        /// task is added.
        /// </summary>
        public override TaskChain GetInitialisationTasks(object initData=null) {
            GenericPopupInitArgs args = (GenericPopupInitArgs)initData;

            var taskChain = base.GetInitialisationTasks(initData);

            taskChain.Add(CreateLoadAssetsTask(new AssetID[] {
                UICanvasNames.GenericPopup, ButtonAssetID
            }), /*abortOnFail:*/true);

            // The lambda captures args. Because the load task aborts the chain on failure,
            // InitialiseUI only runs once both assets are loaded.
            taskChain.AddFunctionCallTask(() => {InitialiseUI(args);}, /*abortOnFail:*/true);

            return taskChain;
        }

        // Initialisation
        private void InitialiseUI(GenericPopupInitArgs initArgs) {
            InstantiateRootElement(UICanvasNames.GenericPopup);

            var panel = RootTransform.GetComponentNamed<RectTransform>(PANEL_NAME);
            var title = RootTransform.GetComponentNamed<Text>(TITLE_NAME);
            var content = RootTransform.GetComponentNamed<Text>(CONTENT_NAME);
            var options = RootTransform.GetComponentNamed<RectTransform>(OPTIONS_NAME);

            title.text = initArgs.Title;
			title.resizeTextMaxSize = (int)(Screen.height * TITLE_TEXT_MAX_FRACTION);

            content.text = initArgs.Content;
            content.resizeTextMaxSize = (int)(Screen.height * CONTENT_TEXT_MAX_FRACTION);

            // Fit panel to content width
            if (content.preferredHeight < Screen.height * 0.2f) {
                float blankPadding = (panel.anchorMin.x + 0.1f);
                panel.anchorMin = new Vector2(blankPadding, panel.anchorMin.y);
                panel.anchorMax = new Vector2(1f-blankPadding, panel.anchorMax.y);
            }

            // Fit panel to content height
            float titleHeightFraction = title.rectTransform.anchorMax.y - title.rectTransform.anchorMin.y;
            float optionsHeightFraction = options.anchorMax.y - options.anchorMin.y;

            // The content is capped so the title, content and options fit on screen. With title
            // 0.15, options 0.2, screen 1000 and preferred height 800: min(800, 650) = 650, so the
            // panel is 650 + 350 = 1000.
            float contentHeight = Mathf.Min(content.preferredHeight, Screen.height * (1f - (titleHeightFraction + optionsHeightFraction)));
            float panelHeight = contentHeight + ((titleHeightFraction + optionsHeightFraction) * Screen.height);

            // Both vertical anchors collapse to the centre, so the offsets alone give a panel
            // panelHeight pixels tall, centred vertically.
            panel.anchorMin = new Vector2(panel.anchorMin.x, 0.5f);
            panel.anchorMax = new Vector2(panel.anchorMax.x, 0.5f);
            panel.offsetMin = new Vector2(0f, -(0.5f * panelHeight));
            panel.offsetMax = new Vector2(0f, 0.5f * panelHeight);

            // Reposition content
            GameObject.Destroy(content.GetComponent<ContentSizeFitter>());
            content.rectTransform.offsetMin = Vector3.zero;
            content.rectTransform.offsetMax = Vector3.zero;
            content.rectTransform.anchorMin = new Vector2(0f, optionsHeightFraction);
            content.rectTransform.anchorMax = new Vector2(1f, 1f-titleHeightFraction);

            // Create buttons
            int numButtons = initArgs.Options.Count;
            // Button width is 1/n minus the total gap width, capped at 0.3. For n = 3: 0.333 - 0.1
            // = 0.233, so total = 0.7 + 0.1 = 0.8 and the margin is 0.1. For n = 2: 0.45 is capped
            // to 0.3, so total = 0.65 and the margin is 0.175.
            float eachButtonMinX = 1f/(float)numButtons - ((numButtons - 1) * BUTTON_GAP_FRACTION);
            eachButtonMinX = Mathf.Min(eachButtonMinX, MAX_BUTTON_WIDTH_FRACTION);

            float totalButtonWidthFraction = eachButtonMinX * numButtons + (numButtons - 1) * BUTTON_GAP_FRACTION;
            float buttonBlankFraction = (1f-totalButtonWidthFraction)*0.5f;

            foreach (var option in initArgs.Options) {
                GameObject newButton = InstantiatePrefab (ButtonAssetID, options);
                RectTransform newButtonRectTransform = newButton.GetComponent<RectTransform>();

                newButton.name = option.Text;
                Image image = newButton.GetComponent<Image> ();
                // Each button gets its own material copy, so setting its colour does not tint
                // every other user of the shared material.
                image.material = UnityEngine.Object.Instantiate (image.material);
                image.material.color = option.Colour;

                newButtonRectTransform.offsetMin = Vector3.zero;
                newButtonRectTransform.offsetMax = Vector3.zero;
                newButtonRectTransform.anchorMin = new Vector2 (buttonBlankFraction, 0f);
                newButtonRectTransform.anchorMax = new Vector2 (buttonBlankFraction+eachButtonMinX, 1f);

                Text text = newButton.GetFirstInChildren<Text> ();
                text.text = option.Text;
                text.resizeTextMaxSize = (int)(Screen.height * BUTTON_TEXT_MAX_FRACTION);

                Button button = newButton.GetComponent<Button> ();
                // Options with a null Action add no listener. The option's own action is
                // registered before Deactivate.
                if(option.Action != null) {
                    button.onClick.AddListener (option.Action);
                }

                button.onClick.AddListener(Deactivate);

                // Moves the next button's left anchor past this button and one gap.
                buttonBlankFraction += eachButtonMinX + BUTTON_GAP_FRACTION;
            }
        }
    }
}
