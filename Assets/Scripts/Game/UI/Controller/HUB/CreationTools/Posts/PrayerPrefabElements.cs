/*
 * Holds inspector references to the parts of a prayer post, which CachedPrayerCreator lays out and
 * Prayer fills and fades.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Input;
using Assets.Scripts.Game.UI.Elements;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts
{
	public class PrayerPrefabElements : MonoBehaviour 
	{
		public CanvasGroup CanvasGroup;
		public LayoutElement LayoutElement;
		public RawImage DialogBoxImage;
		public LocalisedText FirebugsCount;
		public Image FirebugIcon;
		public RawImage PrayerImage;
		public Button PrayerImageButton;
		public Button ReportProfileButton;
	}
}
