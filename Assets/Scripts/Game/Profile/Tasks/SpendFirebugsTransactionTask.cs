using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Web;
using SimpleJson;

namespace Assets.Scripts.Game.Profile.Tasks
{
    /// <summary>
    /// Takes firebugs from the current user's wallet for a receiver, such as a district unlock, and
    /// queues the transaction for the server. Faults, leaving the wallet unchanged and sending
    /// nothing, when the balance is too low. Reports the new balance.
    /// </summary>
    public class SpendFirebugsTransactionTask : AbstractTask<int>
    {
        private readonly string receiver;
        private readonly int amount;

        public SpendFirebugsTransactionTask(string receiver, int amount)
        {
            this.receiver = receiver;
            this.amount = amount;
        }

        protected override void RunTask()
        {
            var wallet = GameManager.User.Wallet;
            if (!wallet.RemoveCurrency(amount))
            {
                var message = "Not enough currency to spend " + amount + " on " + receiver;
                NotifyFault(message, message);
                return;
            }

            var json = new JsonClass();
            json[Properties.Fields.Receiver] = receiver;
            json[Properties.Fields.Amount] = string.Empty + amount;
            var endpoint = Properties.Endpoints.FirebugsTransaction;
            var transaction = new WebServiceTransaction(endpoint, endpoint);
            transaction.JsonData = json;
            ((GameManager)GameManager).WebServiceTransactionProcessor.ProcessTransaction(transaction);

            NotifyResult("Spent " + amount + " firebugs on " + receiver, wallet.Currency);
        }
    }
}
