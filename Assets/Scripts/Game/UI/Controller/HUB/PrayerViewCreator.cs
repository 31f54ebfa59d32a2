/*
 * Lays out a centred popup that shows a texture in a paper-like frame, sized from fractions of the
 * screen, in one of two modes: public (creator name, profile picture, donate button) or private
 * (description, optional audio button, post description). SetupPublic and SetupPrivate store their
 * inputs in the public fields and then call Setup, which recomputes every RectTransform. Setup
 * reads all four stored fields in both modes, so values left by an earlier call still affect the
 * layout. SetFirebugs, SetProfilePic and SetPostDescriptionID only fill in content after layout.
 */
using Assets.Scripts.Game.UI.Elements;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB
{
    [ExecuteInEditMode]
    public class PrayerViewCreator : MonoBehaviour
    {
        /// <summary>
        /// Padding and border fractions are multiplied by the shorter screen side. The image,
        /// text-height and text-size fractions use Screen.height, and the content-width fraction
        /// uses Screen.width.
        /// </summary>
        private const float PANEL_PADDING_TOP = 0.1f;
        private const float PANEL_PADDING_BOTTOM = 0.02f;
        private const float PANEL_PADDING_LEFTRIGHT = 0.1f;
        private const float MAX_CONTENT_WIDTH_FRACTION = 0.8f;
        private const float IMAGE_HEIGHT_FRACTION = 0.65f;
        private const float TEXT_HEIGHT_FRACTION = 0.15f;
        private const float PAPER_BORDER_FRACTION = 0.025f;
        private const float MAX_TEXT_SIZE_FRACTION = 0.045f;

        public RectTransform panelRect;
        public RectTransform contentRect;

        public RawImage image;
        public Text description;
        public Text createdByText;
        public LocalisedText creatorText;

        public RectTransform profilePicBackground;
        public RectTransform profilePicPaper;
        public Image profilePicImage;

        public Button DonateFirebugsButton;
        public Material AlreadyDonatedMaterial;
        public LocalisedText FirebugsCountText;
        public GameObject FirebugsAddText;

        public LocalisedText PostDescriptionText;

        public Button closeButton;
        public Button audioButton;
        public Button reportButton;
        public Button SelectProfileButton;

        /// <summary>
        /// Filled from the assigned components on every Setup call, so they are null until the
        /// first Setup.
        /// </summary>
        private RectTransform imageRect;
        private RectTransform descriptionRect;
        private RectTransform createdByTextRect;
        private RectTransform creatorTextRect;
        private RectTransform DonateFirebugsRect;
        private RectTransform closeButtonRect;
        private RectTransform audioButtonRect;
        private RectTransform reportButtonRect;
        private RectTransform selectProfileRect;

        /// <summary>
        /// Written by the two public setup methods and read by Setup. A setup call leaves untouched
        /// any field it does not take as a parameter.
        /// </summary>
        public Texture texture;
        public string descriptionText;
        public string creatorName;
        public bool hasAudio;

        /// <summary>
        /// Lays out public mode. descriptionText and hasAudio keep whatever values they last had.
        /// </summary>
        public void SetupPublic(Texture texture, string creatorName)
        {
            this.texture = texture;
            this.creatorName = creatorName;

            Setup(true);
        }

        /// <summary>
        /// Lays out private mode. creatorName keeps its previous value and is still passed to
        /// creatorText.
        /// </summary>
        public void SetupPrivate(Texture texture, string descriptionText, bool hasAudio)
        {
            this.texture = texture;
            this.descriptionText = descriptionText;
            this.hasAudio = hasAudio;

            Setup(false);
        }

        /// <summary>
        /// Computes the panel, content, image, text-strip and top-bar rectangles in one pass. Every
        /// referenced component and the texture must be assigned before it runs.
        /// </summary>
        private void Setup(bool isPublic)
        {
            // Null or empty both count as no description. In private mode this drops the text
            // strip and gives that height to the image.
            bool hasDescription = !string.IsNullOrEmpty(descriptionText);

            closeButtonRect = closeButton.GetComponent<RectTransform>();
            audioButtonRect = audioButton.GetComponent<RectTransform>();

            imageRect = image.GetComponent<RectTransform>();
            descriptionRect = description.GetComponent<RectTransform>();
            DonateFirebugsRect = DonateFirebugsButton.GetComponent<RectTransform>();
            createdByTextRect = createdByText.GetComponent<RectTransform>();
            creatorTextRect = creatorText.GetComponent<RectTransform>();
            reportButtonRect = reportButton.GetComponent<RectTransform>();
            selectProfileRect = SelectProfileButton.GetComponent<RectTransform>();

            // Padding is based on the shorter side, so it is the same size in portrait and
            // landscape.
            int dimenMinorSide = Mathf.Min(Screen.width, Screen.height);

            float paddingTop = PANEL_PADDING_TOP * dimenMinorSide;
            float paddingBottom = PANEL_PADDING_BOTTOM * dimenMinorSide;
            float paddingLR = PANEL_PADDING_LEFTRIGHT * dimenMinorSide;

            // The extra 0.15 equals TEXT_HEIGHT_FRACTION, so image plus text strip always budgets
            // 0.80 of the screen height whether or not the strip is shown.
            float imageHeight = (isPublic || hasDescription ? IMAGE_HEIGHT_FRACTION : IMAGE_HEIGHT_FRACTION + 0.15f) * Screen.height;
            float textHeight = TEXT_HEIGHT_FRACTION * Screen.height;
            float maxContentWidth = MAX_CONTENT_WIDTH_FRACTION * Screen.width;

            float paperBorder = PAPER_BORDER_FRACTION * dimenMinorSide;

            float ratio = (float)texture.width / texture.height;

            float maxHeight = imageHeight;
            float maxWidth = maxContentWidth;
            float imageWidth, imageHeightScaled;

            // Fits the texture inside maxWidth × maxHeight while keeping its aspect ratio. Example
            // at 1920×1080 in public mode: the box is 1536×702, so maxHeightRatio ≈ 2.19. A
            // 1000×500 texture (ratio 2) is height-bound, giving 702 high and 1404 wide. Only
            // textures wider than about 2.19:1 are width-bound instead.
            float maxHeightRatio = maxWidth / maxHeight;
            if (ratio > maxHeightRatio)
            {
                imageWidth = maxWidth;
                imageHeightScaled = imageWidth * (1f / ratio);
            }
            else
            {
                imageHeightScaled = maxHeight;
                imageWidth = imageHeightScaled * ratio;
            }

            // Reassigned so the panel hugs the fitted image instead of the 0.8 width cap.
            // Continuing the example, with paperBorder 27: 1404 + 54 = 1458.
            maxContentWidth = imageWidth + paperBorder * 2f;

            // The three borders sit above the image, between the image and the text strip, and
            // below the strip. Example: 702 + 162 + 81 = 945, then the panel height is 945 + 21.6
            // + 108 = 1074.6.
            float contentHeight = imageHeightScaled + ((isPublic || hasDescription) ? textHeight : 0f) + paperBorder * 3f;

            float panelWidth = maxContentWidth + paddingLR * 2;
            float panelHeight = contentHeight + (paddingBottom + paddingTop);

            // Anchors at the parent's centre with ± half-size offsets, so the panel is exactly
            // panelWidth × panelHeight and centred.
            panelRect.anchorMin = Vector2.one * 0.5f;
            panelRect.anchorMax = Vector2.one * 0.5f;
            panelRect.offsetMin = new Vector2(-panelWidth * 0.5f, -panelHeight * 0.5f);
            panelRect.offsetMax = new Vector2(panelWidth * 0.5f, panelHeight * 0.5f);

            // Anchored at the panel's bottom-left corner, so these offsets are absolute insets
            // from that corner.
            contentRect.anchorMin = Vector2.zero;
            contentRect.anchorMax = Vector2.zero;
            contentRect.offsetMin = new Vector2(paddingLR, paddingBottom);
            contentRect.offsetMax = new Vector2(panelWidth - paddingLR, panelHeight - paddingTop);

            // Anchored to the content's top-left. Negative y offsets measure downward, placing the
            // image one border in from the top and sides.
            imageRect.anchorMin = new Vector2(0, 1);
            imageRect.anchorMax = new Vector2(0, 1);
            imageRect.offsetMin = new Vector2(paperBorder, -(imageHeightScaled + paperBorder));
            imageRect.offsetMax = new Vector2(maxContentWidth - paperBorder, -(paperBorder));
            image.texture = texture;

            // A square of side textHeight at the bottom-left, inside the border.
            profilePicBackground.gameObject.SetActive(isPublic);
            profilePicBackground.anchorMin = Vector2.zero;
            profilePicBackground.anchorMax = Vector2.zero;
            profilePicBackground.offsetMin = new Vector2(paperBorder, paperBorder);
            profilePicBackground.offsetMax = new Vector2(paperBorder + textHeight, paperBorder + textHeight);
            
            // Fills the whole text strip along the bottom of the content.
            descriptionRect.gameObject.SetActive(!isPublic);
            description.text = descriptionText;
            // Caps best-fit text at 4.5% of screen height, e.g. ceil(48.6) = 49 at a height of
            // 1080.
            description.resizeTextMaxSize = Mathf.CeilToInt(MAX_TEXT_SIZE_FRACTION * Screen.height);
            descriptionRect.anchorMin = Vector2.zero;
            descriptionRect.anchorMax = Vector2.zero;
            descriptionRect.offsetMin = new Vector2(paperBorder, paperBorder);
            descriptionRect.offsetMax = new Vector2(maxContentWidth - paperBorder, textHeight + paperBorder);
            
            // Upper half of the strip, starting right of the profile picture with one extra border
            // as a gap.
            createdByText.gameObject.SetActive(isPublic);
            createdByText.resizeTextMaxSize = Mathf.CeilToInt(MAX_TEXT_SIZE_FRACTION * Screen.height);
            createdByTextRect.anchorMin = Vector2.zero;
            createdByTextRect.anchorMax = Vector2.zero;
            createdByTextRect.offsetMin = new Vector2(paperBorder * 2f + textHeight, paperBorder + textHeight * 0.5f);
            createdByTextRect.offsetMax = new Vector2(maxContentWidth - paperBorder, paperBorder + textHeight);
            
            creatorText.gameObject.SetActive(isPublic);
            creatorText.SetFormatValues(creatorName);
            creatorText.resizeTextMaxSize = Mathf.CeilToInt(MAX_TEXT_SIZE_FRACTION * Screen.height);
            creatorTextRect.anchorMin = Vector2.zero;
            creatorTextRect.anchorMax = Vector2.zero;
            // Occupies the strip from 10% to 50% of its height, below the created-by label.
            creatorTextRect.offsetMin = new Vector2(paperBorder * 2f + textHeight, paperBorder + textHeight * 0.1f);
            creatorTextRect.offsetMax = new Vector2(maxContentWidth - paperBorder, paperBorder + textHeight * 0.5f);

            // Spans the strip with no right border. Its active state is never changed here.
            selectProfileRect.anchorMin = Vector2.zero;
            selectProfileRect.anchorMax = Vector2.zero;
            selectProfileRect.offsetMin = new Vector2(paperBorder, paperBorder);
            selectProfileRect.offsetMax = new Vector2(maxContentWidth, paperBorder + textHeight);

            // Top-bar buttons sit inside the top padding: inset 0.2 and height 0.7 of paddingTop
            // leaves 0.1 below. At paddingTop 108 that is inset 21.6 and height 75.6, and the
            // donate button is 226.8 wide.
            float buttonSizeFull = paddingTop * 0.7f;
            float buttonSizeActual = buttonSizeFull * 3f;

            DonateFirebugsRect.gameObject.SetActive(isPublic);
            // Each call sets anchors and size along one axis only, so the Top call and the Left
            // call together place both axes.
            DonateFirebugsRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, paddingTop * 0.2f, buttonSizeFull);
            DonateFirebugsRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, paddingLR, buttonSizeActual);

            float audioButtonSizeActual = buttonSizeFull * 1.5f;
            audioButtonRect.gameObject.SetActive(!isPublic);
            audioButtonRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, paddingTop * 0.2f, buttonSizeFull);
            audioButtonRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, paddingLR, audioButtonSizeActual);

            // Close Button (ALWAYS PRESENT)
            closeButtonRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, paddingTop * 0.2f, paddingTop * 0.5f);
            // Square button, 0.5 of paddingTop on a side, inset 0.2 of paddingTop from the top and
            // right edges.
            closeButtonRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, paddingTop * 0.2f, paddingTop * 0.5f);

            float reportButtonSizeActual = buttonSizeFull * 1.1f;
            reportButtonRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, paddingTop * 0.2f, buttonSizeFull);
            // Sits paddingTop in from the right edge, just left of the close button.
            reportButtonRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, paddingTop, reportButtonSizeActual);

            // With audio, the post description shifts right past the audio button plus a
            // paddingTop gap and shrinks by the same amount. At paddingTop 108 that is 108 + 113.4
            // = 221.4.
            float audioOffset = hasAudio ? paddingTop + audioButtonSizeActual : 0f;
            float postDescriptionWidth = maxContentWidth - (paddingTop + reportButtonSizeActual + audioOffset);
            RectTransform postDescriptionRect = PostDescriptionText.rectTransform;
            // Whatever this sets can be overridden later by SetPostDescriptionID.
            postDescriptionRect.gameObject.SetActive(!isPublic);
            postDescriptionRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, paddingTop * 0.2f, buttonSizeFull);
            postDescriptionRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, paddingLR + audioOffset, postDescriptionWidth);

            // Runs last, so it overrides the earlier !isPublic toggle: in either mode the audio
            // button shows only when hasAudio is true.
            audioButtonRect.gameObject.SetActive(hasAudio);
        }

        /// <summary>
        /// When donation is not allowed, disables the button and swaps in AlreadyDonatedMaterial. A
        /// later call with canDonate true does not switch the material back.
        /// </summary>
        public void SetFirebugs(int firebugsCount, bool canDonate)
        {
            DonateFirebugsButton.interactable = canDonate;
            if (!canDonate)
            {
                DonateFirebugsButton.image.material = AlreadyDonatedMaterial;
            }

            FirebugsCountText.SetFormatValues(firebugsCount);
        }

        public void SetProfilePic(Sprite pic)
        {
            profilePicImage.sprite = pic;
        }

        /// <summary>
        /// A null or empty id hides the text. Otherwise the text is shown and the id is passed as
        /// its format value, even in public mode where Setup had hidden it.
        /// </summary>
        public void SetPostDescriptionID(string description)
        {
            if (string.IsNullOrEmpty(description))
            {
                PostDescriptionText.gameObject.SetActive(false);
            }
            else
            {
                PostDescriptionText.gameObject.SetActive(true);
                PostDescriptionText.SetFormatValues(description);
            }
        }
    }
}
