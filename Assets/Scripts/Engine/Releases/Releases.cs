/*
 * Holds the list of ReleaseInfo entries, loaded through FromJson from the "appReleases" text asset
 * in Unity Resources. If that asset is not found, Load changes nothing.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Engine.Releases;
using SimpleJson;
using UnityEngine;

namespace Assets.Scripts.Engine.Releases
{
	public class Releases : BasePersistable
	{
		public const string RELEASES_NAME = "appReleases";
		public readonly string RELEASES_READ_PATH = RELEASES_NAME;
		public readonly string RELEASES_WRITE_PATH = "Assets/Resources/appReleases.json";
		
		public Releases() {
			ReleasesList = new List<ReleaseInfo>();
		}

		[Persisted]
		public List<ReleaseInfo> ReleasesList { get; set; }

		public ReleaseInfo LatestRelease {
			get {
				// Treats the first entry as the latest, so the JSON must list releases newest
				// first. An empty list gives null.
				return ReleasesList.Count > 0 ? ReleasesList[0] : null;
			}
		}
		public void Load() {
			var releasesJson = Resources.Load<TextAsset>(RELEASES_READ_PATH);
			if (releasesJson != null) {
				var jsonObject = SimpleJson.Json.Parse(releasesJson.text).AsObject;
				FromJson(jsonObject);
			}
		}
	}
}
