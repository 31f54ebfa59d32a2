/*
 * Loads the text post prefab asynchronously, clones it under the given parent, fills in its body
 * text and reports the TextPostCreator as the result. PrefabLoaded runs only after LoadAssetTask
 * succeeds; if loading fails, OnLoadingFailed reports a fault and no post is created.
 */
using Assets.Scripts.Engine.Task;
using UnityEngine;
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
using UnityEngine.UI;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Game.UI.Elements;
using UnityEngine.EventSystems;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools;

namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts
{
	/// <summary>
	/// Instantiates the text post prefab under the given parent and fills in its body text.
	/// </summary>
	public class CreateTextPostTask : AbstractTask<TextPostCreator>
	{
		/// <summary>
		/// Every instance of this task loads this same prefab path.
		/// </summary>
		private readonly AssetID prefabID = new AssetID("Prefabs/UI/HUB/TextPost");

		private readonly RectTransform parentRect;
		private readonly string postText;
	
		public CreateTextPostTask(string postText, RectTransform parentRect)
		{
			this.postText = postText;
			this.parentRect = parentRect;
		}
	
		protected override void RunTask()
		{
			LoadAssetTask assetTask = new LoadAssetTask(prefabID);
			assetTask.Execute(PrefabLoaded, OnLoadingFailed, null);
		}

		private void PrefabLoaded(Asset prefabAsset)
		{
			// Each run makes a new clone of the loaded asset, so several text posts can share one
			// prefab.
			GameObject parentObject = (GameObject) UnityEngine.Object.Instantiate(prefabAsset.LoadedObj);
			// The component is read from the clone's root object only, not from its children.
			TextPostCreator textPost = parentObject.GetComponent<TextPostCreator>();

			textPost.transform.SetParent(parentRect);
			// Resets scale after reparenting so the parent's scale does not shrink or grow the
			// post.
			textPost.transform.localScale = Vector3.one;
			textPost.ContentText.text = postText;

			NotifyResult(null, textPost);
		}

		private void OnLoadingFailed(object obj)
		{
			// The failure object from the loader is passed on unchanged, with a fixed message.
			NotifyFault("Loading Failed", obj);
		}
	}
}
