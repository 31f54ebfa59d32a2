using Assets.Scripts.Engine.Web;
using static Assets.Scripts.Engine.Properties;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using SimpleJson;
using UnityHttp;
using System.Collections.Generic;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	/// <summary>
	/// Pull news feed posts.
	/// </summary>
	class PullNewsFeedPostsTask : AbstractPullPostsTask
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Assets.Scripts.Game.States.MyStoryHUB.Tasks.PullNewsFeedPostsTask"/> class.
		/// </summary>
		/// <param name="postsAfterID">Posts after I.</param>
		/// <param name="postsPerPage">Posts per page.</param>
		public PullNewsFeedPostsTask (int postsAfterID = -1, int postsPerPage = POSTS_PER_PAGE) 
		:base(GetPullPostsURL(postsAfterID, postsPerPage), HttpVerb.Get, true)
		{
		
		}

		protected override void HandleResult (Response response)
		{
			List<PrayerDef> postList = ParseJson(response.AsJson.AsObject);
			NotifyResult("Posts successfully pulled!", postList);
		}

		/// <summary>
		/// Gets the pull posts URL.
		/// </summary>
		/// <returns>The pull posts URL.</returns>
		/// <param name="startIndex">Start index.</param>
		/// <param name="postsPerPage">Posts per page.</param>
		private static string GetPullPostsURL(int startIndex, int postsPerPage)
		{
			string baseUrl = Endpoints.CommunityPosts + "?";
			// Each parameter ends with '&', so every URL ends with a trailing '&'.
			baseUrl += string.Format("per_page={0}&", postsPerPage);

			// The default of -1 leaves out "after" so paging starts at the beginning; any other
			// value, including other negatives, is sent.
			if(startIndex != -1)
			{
				baseUrl += string.Format("after={0}&", startIndex);
			}

			return baseUrl;
		}
	}
}
