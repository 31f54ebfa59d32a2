using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Task;

namespace Assets.Scripts.Game.Profile.Tasks
{
    /// <summary>
    /// Adds one donation notification per post for the unclaimed donations in the wallet
    /// transactions. The notification's content ID lists the donations' transaction IDs.
    /// </summary>
    public class CreateNewDonationNotificationsTask : AbstractTask<object>
    {
        private const char ID_SEPARATOR = ',';

        protected override void RunTask()
        {
            var profile = (CubeProfile)GameManager.User.Profile;
            foreach (var postDonations in profile.WalletTransactions.Donations.GroupBy(d => d.PostID))
            {
                var amount = postDonations.Sum(d => d.Amount);
                var transactionIDs = string.Join(ID_SEPARATOR.ToString(), postDonations.Select(d => d.ID.ToString()).ToArray());
                var message = "Your post received " + amount + " firebugs";
                profile.NotificationData.AddNotification(new Notification("Donation", message, NotificationType.Donation, transactionIDs));
            }
            NotifyResult("Donation notifications created", null);
        }

        /// <summary>
        /// Reads back the transactions a donation notification stands for and the firebugs they
        /// still hold unclaimed.
        /// </summary>
        public static void ConvertNotificationToDonations(Notification notification, out int amount, out List<int> transactionIDs)
        {
            var ids = string.IsNullOrEmpty(notification.ContentID)
                ? new List<int>()
                : notification.ContentID.Split(ID_SEPARATOR).Select(id => int.Parse(id)).ToList();
            var donations = ((CubeProfile)GameManager.User.Profile).WalletTransactions.Donations;
            amount = donations.Where(d => ids.Contains(d.ID)).Sum(d => d.Amount);
            transactionIDs = ids;
        }
    }
}
