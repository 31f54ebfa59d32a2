using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Engine.Web;
using SimpleJson;
using System.Collections.Generic;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	/// <summary>
	/// Abstract base class for pulling posts (Abstract base because we need a similiar handling for the remote and the local data)
	/// </summary>
	abstract class AbstractPullPostsTask : WebServiceTask<List<PrayerDef>>
	{
		protected const int POSTS_PER_PAGE = 5;
		/// <summary>
		/// Initializes a new instance of the <see cref="Assets.Scripts.Game.States.MyStoryHUB.Tasks.AbstractPullPostsTask"/> class.
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="verb">Verb.</param>
		/// <param name="format">If set to <c>true</c> format.</param>
		public AbstractPullPostsTask(string url, HttpVerb verb, bool format) : base(url, verb, format) {}

		/// <summary>
		/// Parses the json.
		/// </summary>
		/// <returns>The json.</returns>
		/// <param name="jsonData">Json data.</param>
		protected List<PrayerDef> ParseJson(JsonClass jsonData)
		{
			List<PrayerDef> postList = new List<PrayerDef>();
			// An empty JSON object gives an empty list. A non-empty object without "posts" yields
			// no parsed posts rather than an error.
			if(jsonData.Count > 0)
			{
				JsonArray jsonPostArray = jsonData["posts"].AsArray;
				foreach(JsonNode node in jsonPostArray)
				{
					PrayerDef prayer = new PrayerDef();
					// Each post gets its own new PrayerDef, so values never carry over from one
					// post to the next.
					prayer.FromJson(node.AsObject);

					postList.Add(prayer);
				}
			}

			return postList;
		}
	}
}
