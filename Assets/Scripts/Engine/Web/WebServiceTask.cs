/*
 * Generic task that sends one HTTP request and reports the outcome. The constructors fix the url,
 * the verb and an optional body. RunTask picks the body in order: raw transaction data, then the
 * form, then JSON, else none. The response callback routes to HandleFault or HandleResult, and
 * subclasses override HandleResult to turn the response into T.
 */
using UnityEngine;
using SimpleJson;
using UnityHttp;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Web;

namespace Assets.Scripts.Engine.Web
{
	public enum HttpVerb
	{		
		Get, Post, Put, Delete, Notify, Head		
	};
	
	public class WebServiceTask<T> : AbstractTask<T>
	{
		private string url;
		private WebServiceTransaction transaction;
        private HttpVerb verb;
		private JsonClass jsonPostData;
		private WWWForm formPostData;
		
		public WebServiceTask(string url)
		{
			this.url = Properties.WebServiceUrl + url;
			verb = HttpVerb.Get;
		}
		
		public WebServiceTask(string url, HttpVerb verb, bool formatUrl = true, JsonClass jsonPostData = null)
		{
			// With formatUrl true the url is a path under Properties.WebServiceUrl; false passes
			// an absolute URL through unchanged.
			this.url = formatUrl ? Properties.WebServiceUrl + url: url;
			this.verb = verb;
			this.jsonPostData = jsonPostData;
		}

        public WebServiceTask(string url, HttpVerb verb, bool formatUrl, WWWForm formPostData)
        {
            this.url = formatUrl ? Properties.WebServiceUrl + url : url;
            this.verb = verb;
            this.formPostData = formPostData;
        }

		public WebServiceTask(WebServiceTransaction transaction)
		{
			// Transaction requests always use POST against the configured base URL.
			url = Properties.WebServiceUrl + transaction.Endpoint;
			verb = HttpVerb.Post;
			this.transaction = transaction;
		}
		
		protected override void RunTask()
		{
			string methodName = verb.ToString();

			bool rawPost = transaction != null && transaction.PostData != null;
			// A transaction supplies its own JSON; jsonPostData is set only by the other
			// constructors.
			JsonClass jsonData = transaction != null ? transaction.JsonData : jsonPostData;

			Request request;

			if (rawPost)
			{
				request = new Request(methodName, url, transaction.PostHeaders, transaction.PostData);
			}
			else if (formPostData != null)
			{
				request = new Request(methodName, url, formPostData);
			}
			else if (jsonData != null)
			{
				request = new Request(methodName, url, jsonData);
			}
			else
			{
				request = new Request(methodName, url);
			}
			
			request.Send(r =>
			             {
				HandleResponse(r.response);
				return;
			});
		}

		protected void HandleResponse (Response response)
		{
			if (response == null || response.Error)
			{
				HandleFault(response);
			}
			else
			{
				HandleResult(response);
			}
		}

		protected virtual void HandleResult (Response response)
		{
			// The raw response is passed on only when T is Response itself; any other T yields a
			// null url and default(T), so subclasses must override to produce real values.
			if (typeof(T) == typeof(Response)) {
				NotifyResult (url, (T)(object)response);
			} else {
				NotifyResult (null, default(T));
			}
		}

		protected virtual void HandleFault (Response response)
		{
			if (response != null)
			{
				NotifyFault (response.status + " " + response.message + " - " + url, response.Text);
			}
			else
			{
				NotifyFault ("No response", url);
			}
		}
		
		protected void NotifyResult(T result)
		{
			NotifyResult(url, result);
		}
	}
}
