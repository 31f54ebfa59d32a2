/*
 * Persistable ordered list of pending transactions, with index 0 as the head; new items go at the
 * end and items are removed by reference.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Game.Web
{
    public class WebServiceTransactionQueue : RootPersistable
	{
		public WebServiceTransactionQueue()
		{
            TransactionQueue = new List<WebServiceTransaction>();
		}

		/// <summary>
		/// Private and persisted, so the whole list is saved with the queue.
		/// </summary>
		[Persisted]
        private List<WebServiceTransaction> TransactionQueue { get; set; }

		public int Count
		{
			get { return TransactionQueue.Count; }
		}

		public WebServiceTransaction this[int index]
		{
			get { return TransactionQueue[index]; }
			set { TransactionQueue[index] = value; }
		}

		public void Add(WebServiceTransaction transaction)
		{
            TransactionQueue.Add(transaction);
		}

		public void Remove(WebServiceTransaction transaction)
		{
            // Removes only the first matching entry and does nothing if it is absent.
            TransactionQueue.Remove(transaction);
		}
	}
}
