using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Web;
using SimpleJson;

namespace Assets.Scripts.Game.Profile.Tasks
{
    /// <summary>
    /// Credits the current user's wallet with firebugs from a sender, such as a reward, and queues
    /// the transaction for the server. The wallet changes at once; the server's record of the
    /// transaction is stored in WalletTransactions when it answers. Reports the new balance.
    /// </summary>
    public class ReceiveFirebugsTransactionTask : AbstractTask<int>
    {
        private readonly string sender;
        private readonly int amount;

        public ReceiveFirebugsTransactionTask(string sender, int amount)
        {
            this.sender = sender;
            this.amount = amount;
        }

        protected override void RunTask()
        {
            var wallet = GameManager.User.Wallet;
            wallet.AddCurrency(amount);

            var json = new JsonClass();
            json[Properties.Fields.Sender] = sender;
            json[Properties.Fields.Amount] = string.Empty + amount;
            var endpoint = Properties.Endpoints.FirebugsTransaction;
            var transaction = new WebServiceTransaction(endpoint, endpoint);
            transaction.JsonData = json;
            ((GameManager)GameManager).WebServiceTransactionProcessor.ProcessTransaction(transaction);

            NotifyResult("Received " + amount + " firebugs from " + sender, wallet.Currency);
        }
    }
}
