/*
 * Web-service task that reports the response body text as its result; the base class routes
 * faults.
 */
namespace Assets.Scripts.Engine.Web
{
	public class TextWebServiceTask : WebServiceTask<string>
	{
		public TextWebServiceTask(string url) : base(url)
		{
		}
		
		protected override void HandleResult(UnityHttp.Response response)
		{
			NotifyResult(response.Text);
		}
	}
}
