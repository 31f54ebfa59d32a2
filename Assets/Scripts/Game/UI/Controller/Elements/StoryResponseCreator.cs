/*
 * Lays out a story response dialog once the first frame ends, choosing between an embedded layout
 * and a standalone one. It runs in edit mode too, so the layout also applies in the editor.
 * Embedded, the box stretches over its parent and its layout element asks for a height of a third
 * of the box width. Standalone, the title is shown and the box is anchored to the middle of its
 * parent.
 */
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts;
using Assets.Scripts.Game.UI.Elements;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    [ExecuteInEditMode]
    public class StoryResponseCreator : AbstractPostCreator
    {
        private const float WIDTH_TO_HEIGHT_RATIO = 3;

        public bool standaloneVersion = false;

        //for 3:1 widht to height
        public RectTransform DialogBox;
        public LayoutElement BoxLayoutElement;
        public RectTransform Title;
        public RectTransform Content;
        public LocalisedText DescriptionText;

        public Button ResponseButton;
        public Button CloseButton;

        public RawImage BackgroundImage;

        private void Start()
        {
            StartCoroutine(Setup());
        }

        /// <summary>
        /// Waiting until the end of the frame means the rect width read in SetupResponse reflects
        /// that frame's layout.
        /// </summary>
        private IEnumerator Setup()
        {
            yield return new WaitForEndOfFrame();
            SetupResponse();
        }

        /// <summary>
        /// Height is width divided by 3, so a 900-wide box asks for 300; only the embedded branch
        /// uses it.
        /// </summary>
        private void SetupResponse()
        {
            //set box height
            var height = DialogBox.rect.width / WIDTH_TO_HEIGHT_RATIO;
            Title.gameObject.SetActive(standaloneVersion);

            if (!standaloneVersion)
            {
                DialogBox.transform.localScale = Vector3.one;
                BoxLayoutElement.preferredHeight = height;

                // Zero offsets with anchors from 0 to 1 stretch the box and its content over their
                // whole parents.
                DialogBox.offsetMin = Vector2.zero;
                DialogBox.offsetMax = Vector2.zero;
                DialogBox.anchorMin = Vector2.zero;
                DialogBox.anchorMax = Vector2.one;

                Content.anchorMin = Vector2.zero;
                Content.anchorMax = Vector2.one;

                Content.offsetMin = Vector2.zero;
                Content.offsetMax = new Vector2(0f, 0f);
            }
            else
            {
                DialogBox.offsetMin = Vector2.zero;
                DialogBox.offsetMax = Vector2.zero;
                // Anchors 0.2 to 0.8 across and 0.25 to 0.75 up give a centred box 60% wide and
                // 50% tall; the content's 0.875 top anchor keeps the top eighth of the box outside
                // it.
                DialogBox.anchorMin = new Vector2(0.2f, 0.25f);
                DialogBox.anchorMax = new Vector2(0.8f, 0.75f);
                DialogBox.localScale = Vector3.one;

                 
                Content.anchorMin = Vector2.zero;
                Content.anchorMax = new Vector2(1f, 0.875f);
                
            }
        }
    }
}
