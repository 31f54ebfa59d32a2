/*
 * Describes one client release: a persisted version number plus three optional free-text sections.
 * GetReleaseNotes joins these into plain text with a header line, only the non-empty sections, and
 * a fixed list of credit lines. Subject and the header both print VersionID through the ToString
 * of the nested VersionInfo.
 */
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Engine.Releases
{
	
	public class ReleaseInfo : BasePersistable
	{
		private const string productTitle = "Guardians Of Valtevo";
		private const string producer = "Producer: Alex Morgan";
		private const string techLead = "Tech Lead: Sam Carter";
		private const string qaLead = "QA Lead: Jo Baker";

		public string Email { get { return "deploy@studio.example"; } }
		public string Subject { get { return productTitle + ", " + VersionID + ", Client deployed to Development"; } }
		[Persisted]
		public VersionInfo VersionID { get; set; }
		[Persisted]
		public string NewFeatures { get; set; }
		[Persisted]
		public string Updates { get; set; }
		[Persisted]
		public string BugFixes { get; set; }
 
		/// <summary>
		/// Creating VersionID up front lets FromJson update this instance in place rather than
		/// construct a new one.
		/// </summary>
		public ReleaseInfo() {
			VersionID = new VersionInfo();
		}

		public string GetReleaseNotes() {
			var result = string.Empty;
 
			result += productTitle + ", " + VersionID + ", Client has been deployed to Development\n\n\n";
 
			// An empty or null section is left out together with its heading.
			if (!string.IsNullOrEmpty(NewFeatures)) {
				result += "New Features:\n\n";
				result += NewFeatures + "\n\n\n";
			}
 
			if (!string.IsNullOrEmpty(Updates)) {
				result += "Updates:\n\n";
				result += Updates + "\n\n\n";
			}
 
			if (!string.IsNullOrEmpty(BugFixes)) {
				result += "Bug Fixes:\n\n";
				result += BugFixes + "\n\n\n";
			}
 
			result += producer + "\n";
			result += techLead + "\n";
			result += qaLead + "\n";
			
			return result;
		}
 
		public class VersionInfo : BasePersistable {
			[Persisted]
			public int Major { get; set; }
			[Persisted]
			public int Minor { get; set; }
			[Persisted]
			public int Bug { get; set; }
 
			/// <summary>
			/// Prints Major.Minor.Bug, e.g. 1.4.2.
			/// </summary>
			public override string ToString() {
				return Major + "." + Minor + "." + Bug;
			}
		}
	}
}
