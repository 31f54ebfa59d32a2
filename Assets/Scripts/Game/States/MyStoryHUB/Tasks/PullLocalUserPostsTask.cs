using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	/// <summary>
	/// Pulls posts that the local User has stored in the cube's local filesystem.
	/// </summary>
	class PullLocalUserPostsTask : AbstractTask<List<PrayerDef>>
	{
		private const int POSTS_PER_PAGE = 15;
		private readonly int postsPerPage;
		private readonly int postsAfterId;

		/// <summary>
		/// Initializes a new instance of the <see cref="Assets.Scripts.Game.States.MyStoryHUB.Tasks.PullLocalUserPostsTask"/> class.
		/// </summary>
		/// <param name="postsAfterID">Posts after I.</param>
		/// <param name="postsPerPage">Posts per page.</param>
		public PullLocalUserPostsTask(int postsAfterID = -1, int postsPerPage = POSTS_PER_PAGE)
		{
			this.postsAfterId = postsAfterID;
			this.postsPerPage = postsPerPage;
		}

		#region implemented abstract members of Task

		protected override void RunTask()
		{
			List<PrayerDef> localPosts = ((GameManager)GameManager).Profile.HUBCreations.Creations;

			// postsAfterId is used as a list index, not a post ID: 4 starts at index 5, and any
			// negative value starts at 0.
			int indexStart = postsAfterId >= 0 ? postsAfterId + 1 : 0;
			// The number of posts to take, capped by the posts left: 20 posts, start 5, page 15
			// gives 15; start 18 gives 2.
			int postCount = Mathf.Min(postsPerPage, localPosts.Count - indexStart);

			// GetRange throws if indexStart is past the end of the list, because the count then
			// goes negative.
			List<PrayerDef> pulledPosts = localPosts.GetRange(indexStart, postCount);
			NotifyResult("Local posts pulled", pulledPosts);
		}

		#endregion
	}
}
