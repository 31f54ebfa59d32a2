/*
 * Lays out a text post from Screen.height fractions one frame after Start, then sets the post's
 * preferred layout height. DialogBox stretches across the width; the other rects anchor at the
 * bottom-left with absolute offsets based on this component's own width. SetData fills the title,
 * the body and the profile picture and is separate from the layout.
 */
using System.Collections;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Task;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts
{
	public class TextPostCreator : AbstractPostCreator
	{
		public LayoutElement LayoutElement; 

		public RectTransform DialogBox;
		public RectTransform Content;
		public RectTransform Paper;
	
		public RectTransform ProfilePicBackground;

		public Image ProfilePic;
		public Text ContentText;
		public Text TitleText;

		public float TextHeightFraction = 0.15f;

		private void Start()
		{
			StartCoroutine(Setup());
		}

		private IEnumerator Setup()
		{
			// Waiting a frame end lets this RectTransform get its width before SetupPost reads it.
			yield return new WaitForEndOfFrame();

			SetupPost();
		}

		public void SetupPost()
		{
			float padding = BORDER_PADDING_FRACTION * Screen.height;
			float descriptionHeight = DESCRIPTION_HEIGHT_FRACTION * Screen.height;
			float profileSize = PROFILE_PIC_SIZE_FRACTION * Screen.height;
			// Example at Screen.height 1000: padding 17.5, description 50, profile 175, extra
			// 26.25, content 150, height 50 + 150 + 35 = 235.
			float profileExtraSize = profileSize * 0.15f;

			float contentHeight = TextHeightFraction * Screen.height;

			float height = descriptionHeight + contentHeight + padding * 2f;

			float width = GetComponent<RectTransform>().rect.width;

			// Dialog Box
			DialogBox.anchorMin = new Vector2(0f, 0f);
			DialogBox.anchorMax = new Vector2(1f, 0f);
			DialogBox.offsetMin = new Vector2(0, 0);
			// The box top is lowered by profileExtraSize (to 208.75 in the example), so the
			// profile picture, whose top is at the full height, sticks out above it.
			DialogBox.offsetMax = new Vector2(0, height - profileExtraSize);

			// Content
			Content.anchorMin = Vector2.zero;
			Content.anchorMax = Vector2.zero;
			Content.offsetMin = new Vector2(0, 0);
			Content.offsetMax = new Vector2(width, contentHeight + padding * 2);

			Paper.anchorMin = Vector2.zero;
			Paper.anchorMax = Vector2.zero;
			Paper.offsetMin = new Vector2(padding, padding);
			Paper.offsetMax = new Vector2(width - padding, contentHeight + padding * 1);

			// Profile icon
			ProfilePicBackground.anchorMin = Vector2.zero;
			ProfilePicBackground.anchorMax = Vector2.zero;
			ProfilePicBackground.offsetMin = new Vector2(padding, height - profileSize);
			ProfilePicBackground.offsetMax = new Vector2(padding + profileSize, height);

			TitleText.rectTransform.anchorMin = Vector2.zero;
			TitleText.rectTransform.anchorMax = Vector2.zero;
			TitleText.rectTransform.offsetMin = new Vector2(padding * 2f + profileSize, height - descriptionHeight + padding);
			// The title sits right of the profile picture and its top stops padding plus
			// profileExtraSize below the full height.
			TitleText.rectTransform.offsetMax = new Vector2(width - padding, height - (padding + profileExtraSize));

			LayoutElement.preferredHeight = height;
		}

		public void SetData(string titleText, string contentText, Sprite profilePic)
		{
			ProfilePic.sprite = profilePic;
			TitleText.text = titleText;
			ContentText.text = contentText;
		}
	}
}
