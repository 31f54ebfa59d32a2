using System.Collections.Generic;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Persistence;
using UnityHttp;

namespace Assets.Scripts.Game.Web
{
    using System;
	using SimpleJson;
	using global::Assets.Scripts.Engine.Web;

    /// <summary>
    /// Sends queued transactions one at a time, in queue order, and raises an event for each
    /// response.
    /// </summary>
    public class CubeWebServiceTransactionProcessor
	{
		public CubeWebServiceTransactionProcessor()
		{
            Queue = new WebServiceTransactionQueue();
            _eventSystem = new WebServiceTransactionEventSystem();
		}

	    public bool IsProcessing { get; protected set; }

        protected WebServiceTransactionQueue Queue { get; private set; }

		/// <summary>
		/// The transaction is queued first, so Queue.Count is at least one below and the first
		/// branch cannot run; a send starts only while processing and nothing is in flight.
		/// </summary>
		public void ProcessTransaction(WebServiceTransaction transaction)
		{
            Queue.Add(transaction);

            if (IsProcessing)
			{
                if (Queue.Count == 0)
				{
					SendTransaction(transaction);
				}
				else if (_currentTransaction == null)
				{
                    SendTransaction(Queue[0]);
				}
			}
		}

        /// <summary>
        /// On success the next queued transaction is sent from inside this callback, so the queue
        /// drains one request at a time. On error the transaction stays in the queue and nothing
        /// more is sent until BeginProcessing or the next ProcessTransaction.
        /// </summary>
        private void SendTransaction(WebServiceTransaction transaction)
		{
			_currentTransaction = transaction;
            transaction.BuildTask().Execute(
                response =>
				{
                    Queue.Remove(transaction);

					// Notify the system of the event only after the transaction has been removed from the queue
					// that way, if the queue is saved after that event, there's no chance that this transaction
                    // will be saved inside the queue.
					_eventSystem.HandleEvent(new BaseEvent(transaction.Identifier, transaction));

                    // Queue[0] is the oldest remaining entry, so order follows Add order.
                    if (Queue.Count > 0)
					{
                        WebServiceTransaction nextTransaction = Queue[0];
                        SendTransaction(nextTransaction);
					}
					else
					{
						_currentTransaction = null;
					}
				},
				ignore =>
				{
					_currentTransaction = null; 
				});
		}

        /// <summary>
        /// Replaces the queue, for example with one restored from storage; it does not start
        /// sending by itself.
        /// </summary>
        public void SetQueue(WebServiceTransactionQueue queue)
		{
            Queue = queue;
		}

		/// <summary>
		/// Resumes by resending the head of the queue, including any entry that failed earlier,
		/// unless a send is still in flight; that chain carries on by itself.
		/// </summary>
		public void BeginProcessing()
		{
			IsProcessing = true;
            if (Queue.Count > 0 && _currentTransaction == null)
			{
                SendTransaction(Queue[0]);
			}
		}
        
		/// <summary>
		/// Only stops new sends from ProcessTransaction; a request already in flight still
		/// completes and chains onward.
		/// </summary>
		public void EndProcessing()
		{
			IsProcessing = false;
		}

		/// <summary>
		/// The handler gets the transaction itself, whose Response has already been stored by its
		/// task.
		/// </summary>
		public void RegisterEndpointResponseHandler(string identifier, Action<WebServiceTransaction> handler)
		{
			_eventSystem.AddEventListener(identifier, data =>
			{
                handler((WebServiceTransaction)data);
			});
		}

		// Current running transaction
		WebServiceTransaction _currentTransaction;
		WebServiceTransactionEventSystem _eventSystem;
	}
}
