using Assets.Scripts.Engine.Web;
using Assets.Scripts.Engine.User;
using static Assets.Scripts.Engine.Properties;
using Assets.Scripts.Game.Profile;
using SimpleJson;
using UnityHttp;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	/// <summary>
	/// Pull new donations For the local User
	/// </summary>
	class PullNewDonationsTask : WebServiceTask<Response>
	{
		private readonly User user;

		/// <summary>
		/// Initializes a new instance of the <see cref="Assets.Scripts.Game.States.MyStoryHUB.Tasks.PullNewDonationsTask"/> class.
		/// </summary>
		/// <param name="user">User.</param>
		public PullNewDonationsTask (User user) : base(GetURL(user), HttpVerb.Get, true)
		{
			this.user = user;
		}

		protected override void HandleResult (Response response)
		{
			JsonArray donationJsonArray = response.AsJson["firebugTransactions"].AsArray;
			// The user's profile must be a CubeProfile, or the cast throws.
			WalletTransactions localWalletTransactions = ((CubeProfile)user.Profile).WalletTransactions;

			foreach(JsonClass json in donationJsonArray)
			{
				// Each donation is stored one by one, and the server's count is reported even if
				// storing skips any.
				localWalletTransactions.StoreDonation(json);
			}

			NotifyResult (donationJsonArray.Count + " donations successfully pulled!", response);
		}

		/// <summary>
		/// Gets the URL.
		/// </summary>
		/// <returns>The URL.</returns>
		/// <param name="user">User.</param>
		private static string GetURL(User user)
		{
			string baseUrl = Endpoints.GetFirebugDonations + "?";

			// Only donations newer than the last stored ID are asked for, so repeated pulls do not
			// add earlier donations again.
			int lastDonation = ((CubeProfile)user.Profile).WalletTransactions.LastDonationID;
			baseUrl += string.Format("after={0}&", lastDonation);
			// per_page of -1 is sent unchanged; its meaning is left to the server.
			baseUrl += string.Format("per_page={0}&", -1);

			return baseUrl;
		}
	}
}
