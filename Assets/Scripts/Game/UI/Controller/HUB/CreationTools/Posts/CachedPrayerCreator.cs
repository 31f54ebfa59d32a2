/*
 * Lays out the prayer dialog box and its children in pixels for a given width. It then points an
 * orthographic camera at the box so the box renders into a new RenderTexture, and sets up the
 * PrayerPrefabElements object to display that texture at the same layout. Every rect anchors both
 * corners at the parent's bottom-left, so each offset pair gives an absolute position and size.
 * All sizes scale with Screen.height.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Game;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.UI.Elements;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts
{
	public class CachedPrayerCreator : AbstractPostCreator
	{
		public RectTransform DialogBox;

		public RectTransform Content;
		public RectTransform Paper;

		public RectTransform ProfilePicBackground;
		public RectTransform ProfilePicPaper;

		public RectTransform ImageRect;

		public PrayerPrefabElements PrefabPrayer;
		public Camera rtCamera;

		public void CreatePrayerPrefab(float dialogBoxWidth)
		{
			// Example, assuming Screen.height 1000, width 400 and a creations aspect ratio of 1:
			// padding 17.5, descriptionHeight 50, imgW 330, imgH 330, height 450.
			float padding = BORDER_PADDING_FRACTION * Screen.height;
			float descriptionHeight = DESCRIPTION_HEIGHT_FRACTION * Screen.height;
			float imgWidthByHeight = GameConfig.MyStoryHUBValues.CreationsAspectRatio;
			float imgW = dialogBoxWidth - padding * 4f;
			float imgH = imgW * (1f / imgWidthByHeight);
			float height = descriptionHeight + imgH + padding * 4f;


			DialogBox.anchorMin = Vector2.zero;
			DialogBox.anchorMax = Vector2.zero;
			DialogBox.offsetMin = new Vector2(0, 0);
			DialogBox.offsetMax = new Vector2(dialogBoxWidth, height);

			// Content
			Content.anchorMin = Vector2.zero;
			Content.anchorMax = Vector2.zero;
			// Content sits above the description strip and holds the image plus three paddings.
			Content.offsetMin = new Vector2(0, descriptionHeight);
			Content.offsetMax = new Vector2(dialogBoxWidth, descriptionHeight + imgH + padding * 3);


			Paper.anchorMin = Vector2.zero;
			Paper.anchorMax = Vector2.zero;
			Paper.offsetMin = new Vector2(padding, 0);
			Paper.offsetMax = new Vector2(dialogBoxWidth - padding, imgH + padding * 3);


			// Image
			ImageRect.anchorMin = Vector2.zero;
			ImageRect.anchorMax = Vector2.zero;
			ImageRect.offsetMin = new Vector2(padding, padding);
			ImageRect.offsetMax = new Vector2(imgW + padding, imgH + padding);

			// Profile icon
			float size = descriptionHeight * 1.2f;
			ProfilePicBackground.anchorMin = Vector2.zero;
			ProfilePicBackground.anchorMax = Vector2.zero;
			ProfilePicBackground.offsetMin = new Vector2(padding, height - descriptionHeight);
			ProfilePicBackground.offsetMax = new Vector2(padding + size, height - descriptionHeight + size);

			// Adds that overhang so the capture includes the whole icon: 450 + 10 = 460 in the
			// example.
			float capturedHeight = height + descriptionHeight * 0.2f;

			Vector3 camPos = rtCamera.transform.position;

			// Shifts the camera up by half the overhang so the captured area is centred on box
			// plus icon; z becomes the box's z plus the camera's previous z.
			camPos = DialogBox.position + new Vector3(0f, descriptionHeight * 0.2f * 0.5f, camPos.z);

			rtCamera.transform.position = camPos;

			// An orthographic size is half the visible height, so the view spans capturedHeight
			// units vertically and dialogBoxWidth horizontally.
			float rtCameraAspect = dialogBoxWidth / capturedHeight;
			float rtCameraSize = capturedHeight * 0.5f;

			rtCamera.aspect = rtCameraAspect;
			rtCamera.orthographicSize = rtCameraSize;
			// The int casts drop fractions, giving a 400 x 460 texture in the example.
			rtCamera.targetTexture = new RenderTexture((int)dialogBoxWidth, (int)capturedHeight, 1);
			rtCamera.gameObject.SetActive(true);

			// Configure the Prayer worldspace Image
			PrefabPrayer.DialogBoxImage.texture = rtCamera.targetTexture;
			PrefabPrayer.LayoutElement.preferredHeight = capturedHeight;
			PrefabPrayer.DialogBoxImage.rectTransform.anchorMin = Vector2.zero;
			PrefabPrayer.DialogBoxImage.rectTransform.anchorMax = Vector2.zero;
			PrefabPrayer.DialogBoxImage.rectTransform.offsetMin = Vector2.zero;
			PrefabPrayer.DialogBoxImage.rectTransform.offsetMax = new Vector2(dialogBoxWidth, capturedHeight);

			PrefabPrayer.PrayerImage.rectTransform.anchorMin = Vector2.zero;
			PrefabPrayer.PrayerImage.rectTransform.anchorMax = Vector2.zero;
			// Places the image two paddings in from the left and above the description strip,
			// inside the captured area.
			PrefabPrayer.PrayerImage.rectTransform.offsetMin = new Vector2(padding * 2f, descriptionHeight + padding * 2f);
			PrefabPrayer.PrayerImage.rectTransform.offsetMax = new Vector2(padding * 2f + imgW, descriptionHeight + imgH + padding * 2f);

			RectTransform firebugIconRect = PrefabPrayer.FirebugIcon.GetComponent<RectTransform>();
			// The firebug icon is a square of descriptionHeight minus padding (32.5 in the
			// example), right-aligned 1.1 paddings from the edge.
			float firebugSize = descriptionHeight - padding;
			firebugIconRect.anchorMin = Vector2.zero;
			firebugIconRect.anchorMax = Vector2.zero;
			firebugIconRect.offsetMin = new Vector2(dialogBoxWidth - padding * 1.1f - firebugSize, padding);
			firebugIconRect.offsetMax = new Vector2(dialogBoxWidth - padding * 1.1f, descriptionHeight);

			RectTransform firebugsCountRect = PrefabPrayer.FirebugsCount.GetComponent<RectTransform>();
			firebugsCountRect.anchorMin = Vector2.zero;
			firebugsCountRect.anchorMax = Vector2.zero;
			// The count spans from 72% of the width up to the icon's left edge.
			firebugsCountRect.offsetMin = new Vector2(dialogBoxWidth * 0.72f, padding);
			firebugsCountRect.offsetMax = new Vector2(dialogBoxWidth - padding * 1.1f - firebugSize, descriptionHeight);

			RectTransform reportProfileButtonRect = PrefabPrayer.ReportProfileButton.GetComponent<RectTransform>();
			float reportProfileButtonSize = descriptionHeight * 1f;
			reportProfileButtonRect.anchorMin = Vector2.zero;
			reportProfileButtonRect.anchorMax = Vector2.zero;
			reportProfileButtonRect.offsetMin = new Vector2(padding, padding);
			reportProfileButtonRect.offsetMax = new Vector2(padding + reportProfileButtonSize, descriptionHeight);
		}
	}
}
