/*
 * Gives each sprite in the stickers list an integer ID equal to its position in the list, and
 * looks sprites up by that ID. The map is built by the initialisation task chain.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;

namespace Assets.Scripts.Game.UI
{
	public class ProfileStickers : AbstractGameComponent
	{
		[SerializeField]
        public List<Sprite> stickers;

		Dictionary<int, Sprite> profileStickers;

		/// <summary>
		/// Returns null for any ID with no sprite, such as a negative ID or one past the end of the
		/// list.
		/// </summary>
		public Sprite GetSticker(int stickerID)
		{
			Sprite sticker;
			if(profileStickers.TryGetValue(stickerID, out sticker))
			{
				return sticker;
			}
			return null;
		}

		public override global::Assets.Scripts.Engine.Task.TaskChain GetInitialisationTasks()
		{
			global::Assets.Scripts.Engine.Task.TaskChain chain = base.GetInitialisationTasks();

			chain.AddFunctionCallTask(() => 
			{
				profileStickers = new Dictionary<int, Sprite>();
				// IDs follow list order, so reordering or removing sprites in the inspector
				// changes which sprite an existing ID returns.
				int currID = 0;
				foreach(Sprite sticker in stickers)
				{
					profileStickers.Add(currID, sticker);
					currID ++;
				}
			});

			return chain;
		}
	}
}
