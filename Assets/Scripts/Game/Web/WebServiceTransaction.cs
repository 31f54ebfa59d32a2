/*
 * Describes one queued web request: endpoint, identifier, creation time, and a JSON body or raw
 * POST bytes with headers, all marked for persistence. BuildTask turns it into a runnable task and
 * keeps the reply in Response, which is not persisted.
 */
using System;
using System.Collections;
using Assets.Scripts.Engine.Persistence;
using SimpleJson;
using UnityEngine;
using Assets.Scripts.Engine.Web;
using UnityHttp;

namespace Assets.Scripts.Game.Web
{
	public class WebServiceTransaction : BasePersistable {
		public WebServiceTransaction(string endpoint, string identifier = "")
		{
			Endpoint = endpoint;
			Identifier = identifier;
			// Identifier defaults to an empty string when omitted, and TimeStamp takes local time
			// from DateTime.Now.
			TimeStamp = DateTime.Now;
		}

		public WebServiceTransaction()
		{
			TimeStamp = DateTime.Now;
		}

        [Persisted]
        public string Endpoint { get; set; }

        [Persisted]
        public string Identifier { get; set; }

        [Persisted]
        public DateTime TimeStamp { get; set; }

        [Persisted]
        public JsonClass JsonData { get; set; }

        [Persisted]
        public byte[] PostData { get; set; }

        [Persisted]
        public System.Collections.Generic.Dictionary<string, string> PostHeaders { get; set; }

        public Response Response { get; private set; }

	    /// <summary>
	    /// Each call creates a new task; Response is replaced only when that task reports a result,
	    /// so it keeps the previous reply until then.
	    /// </summary>
	    public WebServiceTask<Response> BuildTask()
		{
	        WebServiceTask<Response> task = new WebServiceTask<Response>(this);

			// Store the reulst
            task.OnResult += response =>
            {
                Response = response;
            };

			return task;
		}



		/// <summary>
		/// Copies the form's body bytes and replaces PostHeaders with a fresh dictionary holding
		/// each header as a string pair.
		/// </summary>
		public void FromWWWForm(WWWForm form)
		{
            PostData = form.data;
            PostHeaders = new System.Collections.Generic.Dictionary<string, string>();
            foreach (DictionaryEntry header in form.headers)
			{
                PostHeaders.Add((string)header.Key, (string)header.Value);
			}
		}
	}
}
