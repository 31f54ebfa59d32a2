using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Persistence;
using SimpleJson;

namespace Assets.Scripts.Game.Profile
{
    /// <summary>
    /// Firebug transactions as the server recorded them: the player's own transfers, and the
    /// donations other players made to the player's posts that are still to be claimed.
    /// </summary>
    public class WalletTransactions : BasePersistable
    {
        public WalletTransactions()
        {
            Transactions = new List<Transaction>();
            Donations = new List<Transaction>();
        }

        [Persisted]
        public List<Transaction> Transactions { get; private set; }

        /// <summary>
        /// Unclaimed donations, oldest first.
        /// </summary>
        [Persisted]
        public List<Transaction> Donations { get; private set; }

        /// <summary>
        /// Highest donation ID received; the server is asked only for donations after it.
        /// </summary>
        [Persisted]
        public int LastDonationID { get; private set; }

        public void StoreTransaction(JsonClass json)
        {
            Transactions.Add(new Transaction(json));
        }

        /// <summary>
        /// A donation already held is ignored.
        /// </summary>
        public void StoreDonation(JsonClass json)
        {
            var donation = new Transaction(json);
            if (Donations.Any(d => d.ID == donation.ID))
            {
                return;
            }
            Donations.Add(donation);
            LastDonationID = Math.Max(LastDonationID, donation.ID);
        }

        /// <summary>
        /// The donation is dropped once its firebugs have been given to the player.
        /// </summary>
        public void DonationClaimed(int transactionID)
        {
            Donations.RemoveAll(d => d.ID == transactionID);
        }

        /// <summary>
        /// One transaction; the keys are those of the server's transaction objects.
        /// </summary>
        public class Transaction : BasePersistable
        {
            public Transaction()
            {
            }

            public Transaction(JsonClass json)
            {
                FromJson(json);
            }

            [Persisted(PersistedFieldName = "id")]
            public int ID { get; private set; }

            [Persisted(PersistedFieldName = Properties.Fields.Sender)]
            public string Sender { get; private set; }

            [Persisted(PersistedFieldName = Properties.Fields.Receiver)]
            public string Receiver { get; private set; }

            [Persisted(PersistedFieldName = Properties.Fields.PostID)]
            public int PostID { get; private set; }

            [Persisted(PersistedFieldName = Properties.Fields.Amount)]
            public int Amount { get; private set; }
        }
    }
}
