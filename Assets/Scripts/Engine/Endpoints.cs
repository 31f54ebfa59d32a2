/*
 * Holds the service endpoint strings that Properties.ParseGlobalValues fills by passing the
 * "endpoints" object of its configuration JSON to the inherited FromJson. Every property is marked
 * [Persisted] and has a private setter, so the reflection in BasePersistable is what assigns them.
 * A key absent from that JSON leaves its property null.
 */
using Assets.Scripts.Engine.Persistence;
namespace Assets.Scripts.Engine {
	/// <summary>
	/// There is no PersistableVersion tag here, so FromJson accepts the endpoints object without a
	/// "Version" key.
	/// </summary>
	public class Endpoints : BasePersistable
	{
		[Persisted]
		public string Guest { get; private set; }
		
		[Persisted]
		public string UserSession { get; private set; }
		
		[Persisted]
		public string UserRegistration { get; private set; }
		
		[Persisted]
		public string UserPosts { get; private set; }
		
		[Persisted]
		public string CommunityPosts { get; private set; }
		
		[Persisted]
		public string CreatePost { get; private set; }
		
		[Persisted]
		public string Followers { get; private set; }
		
		[Persisted]
		public string Following { get; private set; }
		
		[Persisted]
		public string FaithMetrics { get; private set; }
		
		[Persisted]
		public string SuggestedPopular { get; private set; }
		
		[Persisted]
		public string SuggestedLiked { get; private set; }
		
		[Persisted]
		public string SuggestedActive { get; private set; }
		
		[Persisted]
		public string User { get; private set; }
		
		[Persisted]
		public string DonateFirebugs { get; private set; }
		
		[Persisted]
		public string GetFirebugDonations { get; private set; }
		
		[Persisted]
		public string FirebugsTransaction { get; private set; }
		
		[Persisted]
		public string Videos { get; private set; }
		
		[Persisted]
		public string Questions { get; private set; }
		
		[Persisted]
		public string NewsUpdates { get; private set; }

		[Persisted]
		public string Clothes { get; private set; }
	}
}
