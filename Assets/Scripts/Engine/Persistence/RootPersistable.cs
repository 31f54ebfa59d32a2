using System.IO;
using System.Text;
using Assets.Scripts.Engine.Persistence;
using Assets.Scripts.Engine.Utils;
using SimpleJson;

namespace Assets.Scripts.Engine.Persistence
{
	/// <summary>
	/// Represents an object eligale for persistence, that maintains its own filepath, that can be saved, or loaded at will
	/// </summary>
	public abstract class RootPersistable : BasePersistable
	{
		#region Properties

		public string Filepath { get; set; }

		#endregion

		#region Initialisation methods

		protected RootPersistable(string filepath) {
			Filepath = filepath;
		}

		protected RootPersistable() {
		}

		#endregion

		#region Saving and loading methods

		public virtual void Save() {
			Save(Filepath);
		}

		public virtual void Save(string filepath) {
			// An empty path makes Save do nothing and Load return false.
			if (string.IsNullOrEmpty(filepath)) {
				return;
			}
			//Save the master data file
			var json = ToJson();
			var writer = new StreamWriter(filepath, false, Encoding.Default);
			writer.Write(json.ToString());
			writer.Close();
		}

		public virtual bool Load() {
			return Load(Filepath);
		}

		public virtual bool Load(string filepath) {
			if (string.IsNullOrEmpty(filepath)) {
				return false;
			}
			//If there is no file, then nothing to load, just create the empty data file
			if (!File.Exists(filepath)) {
				CreateEmptyRootPersistableFile(filepath);
			}
			var reader = new StreamReader(filepath, Encoding.Default);
			var json = reader.ReadToEnd();
			reader.Close();
			var data = SimpleJson.Json.Parse(json);
			// The cast fails if the top level of the file is not a JSON object.
			FromJson((SimpleJson.JsonClass) data);
			return true;
		}

		#endregion

		#region Private methods

		private void CreateEmptyRootPersistableFile(string filepath) {
			var directoryPath = new FileInfo(filepath).Directory.FullName;
			FileUtils.CreateDirectories(directoryPath);
			var writer = new StreamWriter(filepath, false, Encoding.Default);
			writer.Write("{}");
			writer.Close();
		}

		#endregion
	}
}
