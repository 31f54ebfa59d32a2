/*
 * Charges the local wallet a fixed 10 firebugs for a post, logs the donation to three analytics
 * services, marks the post as donated and queues a web transaction to the donate endpoint. If the
 * wallet holds less than 10, it faults before changing anything.
 */
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.MyStoryHUB.Posts;
using Assets.Scripts.Game.Web;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Task;
using static Assets.Scripts.Engine.Properties;

namespace Assets.Scripts.Game.States.MyStoryHUB.Tasks
{
	/// <summary>
	/// Donates firebugs to the creator of a given prayer.
	/// </summary>
	class DonateFirebugsToPostTask : AbstractTask<DistrictInfo>
	{
		private const int AMOUNT_TO_DONATE = 10;
		private PrayerDef donatedPost;

		public DonateFirebugsToPostTask(PrayerDef donatedPost)
		{
			this.donatedPost = donatedPost;
		}

		#region implemented abstract members of Task

		protected override void RunTask()
		{
			Wallet wallet = GameManager.User.Wallet;
			if(wallet.Currency < AMOUNT_TO_DONATE)
			{
				this.NotifyFault( "Not enough currency to donate " + AMOUNT_TO_DONATE + " to post " + donatedPost.PostID);
                // Returning here leaves the wallet, the post and the analytics untouched.
                return;
			}

			GoogleAnalytics.LogEvent("MyStoryHUB", "PrayerDonatedTo", donatedPost.PostID);
            new LogFaithMetricEventTask("HUBDONATE", "" + donatedPost.PostID).Execute();
            GameManager.MixpanelAnalytics.SendEvent("Post donated to");


            // The wallet debit and the post update happen locally before the transaction is
            // queued. This task does not undo them, whatever the transaction's outcome.
            wallet.RemoveCurrency(AMOUNT_TO_DONATE);
			donatedPost.Donate();

			//Send Persisted Object
			string url = string.Format(Endpoints.DonateFirebugs, donatedPost.PostID);
			// The post id fills the endpoint's format placeholder. The unformatted endpoint is
			// passed as the second argument.
			WebServiceTransaction transaction = new WebServiceTransaction(url, Endpoints.DonateFirebugs);
            ((GameManager)GameManager).WebServiceTransactionProcessor.ProcessTransaction(transaction);

            this.NotifyResult("Donated " + AMOUNT_TO_DONATE + " firebugs to creator " + donatedPost.Creator + " for post " + donatedPost.PostID);
		}

		#endregion
	}
}
