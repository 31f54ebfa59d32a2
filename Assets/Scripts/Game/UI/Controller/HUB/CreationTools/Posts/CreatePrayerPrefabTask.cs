/*
 * Builds the prayer display object in a coroutine and reports it as the task result. It first
 * instantiates the hub canvas to measure the usable width of the left posts column, then destroys
 * that canvas. It then instantiates the creator prefab and lays it out at that width with
 * CachedPrayerCreator. Finally it moves the resulting PrayerPrefabElements object under a new
 * non-interactable parent and destroys the rest of the creator.
 */
using Assets.Scripts.Engine.Task;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Game.Bootstrap;
using Assets.Scripts.Game.UI.Controller;
using System;
using Assets.Scripts.Game;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Assets.Task;
using Assets.Scripts.Engine.Web;
using Assets.Scripts.Engine.UI;
using Assets.Scripts.Game.UI.Controller.HUB;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine.UI;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine.EventSystems;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts
{
	public class CreatePrayerPrefabTask : AbstractTask<GameObject>
	{
		private readonly string MyStoryHUBCanvasScreenPath = UICanvasNames.MyStoryHUB.StringID;
		private readonly string PrayerPrefabCreatorPath = "Prefabs/UI/HUB/PrayerPrefabCreator";

		private GameObject prayerPrefab;

		public CreatePrayerPrefabTask()
		{
		}

		protected override void RunTask()
		{
			// The result is reported with a null error once the coroutine finishes.
			GameManager.TriggerCoroutine(CreatePrayerPrefab, () => NotifyResult(null, prayerPrefab));
		}

		private IEnumerator CreatePrayerPrefab()
		{
			// Clone Hub Prefab
			UnityEngine.Object hubPrefab = Resources.Load(MyStoryHUBCanvasScreenPath);
			GameObject hubCanvasObj = UnityEngine.Object.Instantiate(hubPrefab) as GameObject;

			GameObject communityFeedCanvas = hubCanvasObj.GetComponentNamed<RectTransform>(UICanvasNames.CommunityFeedCanvas).gameObject;
			communityFeedCanvas.SetActive(true);

			// Waits two frame ends so the layout has run before the column rect is read.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			// Get the left posts
			VerticalLayoutGroup postsList = communityFeedCanvas.GetComponentNamed<VerticalLayoutGroup>("LeftPosts");
			// Usable width is the rect width minus left and right padding: for example, 500 - (20
			// + 20) = 460.
			float prayerWidth = postsList.GetComponent<RectTransform>().rect.width - (postsList.padding.left + postsList.padding.right);

			// Teardown the prefab
			UnityEngine.Object.Destroy(hubCanvasObj);

			// Clone Post Creator Prefab
			UnityEngine.Object creatorPrefab = Resources.Load(PrayerPrefabCreatorPath);
			GameObject creatorObj = UnityEngine.Object.Instantiate(creatorPrefab) as GameObject;

			CachedPrayerCreator creator = creatorObj.GetComponentNamed<CachedPrayerCreator>("TexturePrayer");
			creator.CreatePrayerPrefab(prayerWidth);

			yield return new WaitForEndOfFrame();

			GameObject prayerPrefabParentObj = new GameObject("PrayerPrefabObj", typeof(CanvasGroup), typeof(MarkPermanentMono));
			CanvasGroup prayerPrefabParentCanvasGroup = prayerPrefabParentObj.GetComponent<CanvasGroup>();

			// The element is moved out of creatorObj before creatorObj is destroyed below, so it
			// survives under the new parent.
			prayerPrefab = UnityEngine.Object.FindObjectOfType<PrayerPrefabElements>().gameObject;
			prayerPrefab.transform.SetParent(prayerPrefabParentObj.transform);

			prayerPrefabParentCanvasGroup.interactable = false;

			UnityEngine.Object.Destroy(creatorObj);
		}
	}
}
