/*
 * Controls one prayer post in a feed. Activation takes the PrayerDef passed as activation data and
 * loads the post assets. It then clones the scene object named PrefabPrayer, wires its image
 * button to bubble DISPLAY_PRAYER with the def, and shows the def's texture and firebug count
 * before waiting a frame. Each late update raises the post's alpha from fadeTimer against
 * FADE_IN_DURATION.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Game.UI.Elements;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts
{
	public class Prayer: AbstractHUBController
	{
		public const string DISPLAY_PRAYER	                    =		"DisplayPrayer";
		private const float FADE_IN_DURATION = 1f;
		private static GameObject prefabPrayer;

		private readonly AssetID	postTemplateID		        =		new AssetID("Prefabs/UI/HUB/Post");
		private readonly AssetID	redMaterialID		        =		new AssetID("Materials/UI/Tint/Red");

		private PrayerPrefabElements	prefabElements;

		private float fadeTimer;

		private AudioClip audio;
		private PrayerDef prayerDef;
		
		
		private static GameObject PrefabPrayer
		{
			get
			{
				// Looked up by name once and shared by every instance through the static field;
				// while the field is null, each access searches again.
				prefabPrayer = prefabPrayer ?? GameObject.Find("PrefabPrayer");
				return prefabPrayer;
			}
		}
		
		public int PrayerID
		{
			get { return prayerDef.PostID; }
		}

		public Prayer(AbstractGameManager gameManager, AbstractController parent)
			: base(gameManager, parent, false)
		{
		}
		
		public override TaskChain GetActivationTasks(object activationData = null)
		{
			TaskChain tasks = base.GetActivationTasks(activationData);

			// The activation data must be a PrayerDef, because the cast throws for any other type.
			prayerDef = (PrayerDef)activationData;
			
			tasks.Add(CreateLoadAssetsTask(
				postTemplateID,
				redMaterialID));
			
			tasks.AddFunctionCallTask(SetupUI);
			tasks.Add(new WaitTillEndOfFrameTask());

			return tasks;
		}

		private void SetupUI()
		{
			GameObject prayerGO = UnityEngine.Object.Instantiate(PrefabPrayer);
			SetRootElement(prayerGO.GetComponent<RectTransform>());

			prefabElements = prayerGO.GetComponent<PrayerPrefabElements>();
			
			prefabElements.PrayerImageButton.onClick.AddListener(() =>
			{
				BubbleEventUp(DISPLAY_PRAYER, prayerDef);
			});

			SetImage(prayerDef.Image.Texture);
			UpdateFirebugsCount();
		}

		private void UpdateFirebugsCount()
		{
			prefabElements.FirebugsCount.SetFormatValues(new object[] { prayerDef.FirebugDonationCount.ToString() });
		}

		public void SetImage(Texture texture)
		{
			prefabElements.PrayerImage.texture = texture;
		}

		public void AddToFeed(RectTransform feedTransform)
		{
			RootTransform.SetParent(feedTransform, false);
		}

		public override void GameLateUpdate(float dt)
		{
			base.GameLateUpdate(dt);
			
			// fadeTimer starts at zero for each new controller and is never reset.
			fadeTimer += dt;

			prefabElements.CanvasGroup.alpha = MathUtils.Interpclamp(0f, 1f, fadeTimer, 0f, FADE_IN_DURATION);
		}
	}
}
