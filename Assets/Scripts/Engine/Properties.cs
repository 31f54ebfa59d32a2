using UnityEngine;

namespace Assets.Scripts.Engine {
	/// <summary>
	/// This clase parses the Properties.txt file, which should consist of a map or JSON data containing a list of keys and values, be sure to have the Version key so in combiation with the CURRENT_ENVIRONMENT the code can parse the correct set of properties
	/// </summary>
	public static class Properties {
		private const string AUDIO_FILE_PATH = "/game_audio/";
		/// <summary>
		/// Use this to switch the file the host files to correct ones
		/// </summary>
		private const string BUILD_CONFIG_FILEPATH = "Properties";
		#region Keys

		private const string CURRENT_ENVIRONMENT_KEY = "CurrentEnvironment";
		private const string VERSION_KEY             = "Version";
		private const string WEBSERVICES_KEY         = "WebServices";
		private const string WEBSERVICES_AUDIO_KEY   = "WebServicesAudio";
		private const string MIXPANEL_TOKEN          = "MixpanelToken";
		private const string GA_TOKEN                = "GAToken";

		#endregion

		#region Public Properties

		public static string CurrentEnvironment { get; private set; }

		/// <summary>
		/// The version is bascially the Bundle's semantic version
		/// </summary>
		public static string Version { get; private set; }

		public static string WebServiceUrl { get; private set; }

		public static string WebServiceIPAddress { get; private set; }

		public static string WebServiceAudioLocation {
			get {
				return WebServiceUrl + AUDIO_FILE_PATH;
			}
		}

		public static string MixpanelToken { get; private set; }

		public static string GAToken { get; private set; }

		public static Endpoints Endpoints;

		public static bool InEditorMode = false;

		#endregion

		/// <summary>
		/// Only call this once
		/// </summary>
		public static void ParseGlobalValues()
		{
			var globalJson = GetGlobalJson();
			var globalData = SimpleJson.Json.Parse(globalJson);
			var json = globalData.AsObject;

			// CurrentEnvironment names the block in the same file that holds the service URL and
			// tracking tokens. "endpoints" is read from the top level, not from that block.
			CurrentEnvironment = (string)json[CURRENT_ENVIRONMENT_KEY];
			Version = (string)json[VERSION_KEY];
			// If the environment key is missing or names no block, this lookup finds nothing to
			// read.
			var environment = json[CurrentEnvironment];
			WebServiceUrl = (string)environment[WEBSERVICES_KEY];
			MixpanelToken = (string)environment[MIXPANEL_TOKEN];
			GAToken = (string)environment[GA_TOKEN];
			Endpoints = new Endpoints();
			Endpoints.FromJson(json["endpoints"].AsObject);
		}

		#region Private methods

		private static string GetGlobalJson()
		{
			//Getting from resources
			var textAsset = Resources.Load(BUILD_CONFIG_FILEPATH) as TextAsset;
			// Resources.Load returns null when the asset is missing, and reading text would then
			// throw.
			return textAsset.text;
		}

		#endregion

		public class Fields {
			public const string Sender            = "sender";
			public const string Receiver          = "receiver";
			public const string PostID            = "post_id";
			public const string Amount            = "amount";
			public const string PaginationFromIndex   = "after={0}&";
			public const string PaginationPerPage     = "per_page={0}&";
		}
	}
}
