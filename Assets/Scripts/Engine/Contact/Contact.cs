/*
 * A persisted user profile holding ID, display name, sticker, follow flags and clothing data, with
 * the JSON field name set on each attribute. Equality and hash code use only the ID, so contacts
 * parsed from different responses match when they are the same user.
 */
using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Engine.Contact
{
	public class Contact : BasePersistable
	{
		public Contact()
		{
			this.Contacts = new ContactList();
		}

		public Contact(int id, string name)
		{
			this.ID = id;
			this.Name = name;
			this.Contacts = new ContactList();
		}

		[Persisted(PersistedFieldName = "id")]
		public int ID { get; private set; }

		[Persisted(PersistedFieldName = "displayName")]
		public string Name { get; private set; }

		[Persisted(PersistedFieldName = "stickerId")]
		public int ProfileStickerID { get; private set; }

		[Persisted(PersistedFieldName = "followedByYou")]
		public bool FollowingUser { get; private set; }

		[Persisted(PersistedFieldName = "followingYou")]
		public bool FollowedByUser { get; private set; }

		[Persisted]
		public object ClothingData { get; private set; }

		/// <summary>
		/// Not persisted; every contact starts with an empty list.
		/// </summary>
		public ContactList Contacts { get; private set; }

		public override bool Equals(object obj)
		{
			if(obj is Contact)
			{
				return ((Contact)obj).ID == ID;
			}

			return false;
		}

		public override int GetHashCode()
		{
			return this.ID;
		}
	}
}
