/*
 * Two persisted maps of contacts by ID, one of followers and one of followed users, with add,
 * remove and clear operations.
 */
using System.Collections.Generic;

using Assets.Scripts.Engine.Persistence;

namespace Assets.Scripts.Engine.Contact
{
	public class ContactList : BasePersistable
	{
		public ContactList()
		{
			this.Followers = new Dictionary<int, Contact>();
			this.Following = new Dictionary<int, Contact>();
		}

		[Persisted]
		public Dictionary<int, Contact> Followers { get; private set; }

		[Persisted]
		public Dictionary<int, Contact> Following { get; private set; }

		public void AddFollower(Contact contact)
		{
			// Add throws if the ID is already present, which is why the fetch tasks clear a map
			// before refilling it.
			this.Followers.Add(contact.ID, contact);
		}

		public void AddFollowing(Contact contact)
		{
			this.Following.Add(contact.ID, contact);
		}

		public void RemoveFollowing(Contact contact)
		{
			// Removing an ID that is not followed does nothing.
			if(this.Following.ContainsKey(contact.ID))
			{
				this.Following.Remove(contact.ID);
			}
		}

		public void ClearFollowers()
		{
			this.Followers.Clear();
		}
		
		public void ClearFollowing()
		{
			this.Following.Clear();
		}
	}
}
