/*
 * HTTP request methods, with Get as the zero default.
 */
namespace Assets.Scripts.Engine.Web {
	public enum HttpVerb {
		Get = 0,
		Post,
		Put,
		Delete
	}
}
