/*
 * Requests one page of a user's posts with a GET to a URL built from the user ID, page size and an
 * optional cursor; when the response arrives, its JSON object is parsed into prayer definitions
 * and reported as the task result.
 */
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using static Assets.Scripts.Engine.Properties;
using Assets.Scripts.Engine.Web;
using System.Collections.Generic;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	class PullUserPostsTask
		: AbstractPullPostsTask
	{
		public PullUserPostsTask(int userID = -1, int postsAfterID = -1, int postsPerPage = POSTS_PER_PAGE)
			: base(GetPullPostsURL(userID, postsAfterID, postsPerPage), HttpVerb.Get, true)
		{
		}
		protected override void HandleResult(UnityHttp.Response response)
		{
			List<PrayerDef> definitions = ParseJson(response.AsJson.AsObject);
			NotifyResult("Posts successfully pulled!", definitions);
		}
		#region helper methods
		/// <summary>
		/// The user ID is substituted into any {0} placeholder in the endpoint, and each query pair
		/// ends with '&amp;'. For example, page size 10 and startIndex 42 give
		/// "...?per_page=10&amp;after=42&amp;"; a startIndex of -1 leaves out "after".
		/// </summary>
		private static string GetPullPostsURL(int userID, int startIndex, int postsPerPage)
		{
			string result = Endpoints.UserPosts+"?";
			result = string.Format(result, userID);
			result += string.Format("per_page={0}&", postsPerPage);
			if (startIndex != -1) result += string.Format("after={0}&", startIndex);
			return result;
		}
		#endregion
	}
}
