/*
 * Fetches news posts and returns only their titles, in the order the response lists them. Faults
 * are reported as a plain "Fault" after the base handling.
 */
using Assets.Scripts.Engine.Web;
using static Assets.Scripts.Engine.Properties;
using UnityHttp;
using SimpleJson;
using System.Collections.Generic;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	class PullNewsUpdatesTask : WebServiceTask<List<string>>
	{
		public PullNewsUpdatesTask() : base(Endpoints.NewsUpdates)
		{
		}

		protected override void HandleFault( Response response )
		{
			base.HandleFault( response );
			NotifyFault( "Fault" );
		}

		protected override void HandleResult( Response response )
		{
			List<string> postTitles = new List<string>();
			JsonArray iPostsArray = response.AsJson["posts"].AsArray;
			foreach(JsonClass iPost in iPostsArray)
			{
				postTitles.Add(iPost["title"].Value);
			}

			NotifyResult( postTitles );
		}
	}
}
