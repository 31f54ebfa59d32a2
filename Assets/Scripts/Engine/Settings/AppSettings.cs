/*
 * Settings saved as AppSettings.json under persistentDataPath. ApplySettings does nothing here and
 * is left for subclasses to override.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Persistence;
using UnityEngine;

namespace Assets.Scripts.Engine.Settings {
	public class AppSettings : RootPersistable {
		public AppSettings() : base(SaveFilepath) {
		}

		private static string SaveFilepath {
			get { return Application.persistentDataPath + "/AppSettings.json"; }
		}

		public virtual void ApplySettings(AbstractGameManager gameManager) {
		}
	}
}
