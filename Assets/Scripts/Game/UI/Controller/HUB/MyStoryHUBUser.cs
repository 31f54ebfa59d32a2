/*
 * Gives HUB screens one read-only view of a user, built from a User, a Contact or a bare ID and
 * name, with ID, name, sticker and contact list. The creation, following and follower counts stay
 * zero until SetCounts stores them and marks the info as pulled.
 */
using System;

using UnityEngine;

using Assets.Scripts.Engine.Contact;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Utils;

namespace Assets.Scripts.Game.UI.Controller.HUB {
	public class MyStoryHUBUser {
		/// <summary>
		/// Only this constructor takes the sticker from stored data; the other two derive it from
		/// the ID.
		/// </summary>
		public MyStoryHUBUser(User user) {
			this.OriginalUser = user;
			this.OriginalContact = null;

			this.ID = user.ID;
			this.ProfileStickerID = user.ProfilePictureID;
			this.Displayname = user.DisplayName;
			this.ContactList = user.ContactList;

			this.NumCreations = 0;
		}

		public MyStoryHUBUser(Contact contact) {
			this.OriginalUser = null;
			this.OriginalContact = contact;

			this.ID = contact.ID;
			this.Displayname = contact.Name;
			this.ContactList = contact.Contacts;

			this.NumCreations = 0;

			// NOTE : this assumes that there are always 12 stickers

			System.Random rand = new System.Random(contact.ID);

			this.ProfileStickerID = rand.Next(12);
		}

		public MyStoryHUBUser(int userID, string displayname, int profileStickerID) {
			this.OriginalUser = null;
			// A fresh Contact is made so ContactList has a source even without downloaded data.
			this.OriginalContact = new Contact(userID, displayname);

			this.ID = userID;
			this.Displayname = displayname;
			this.ContactList = this.OriginalContact.Contacts;

			this.NumCreations = 0;

			// NOTE : this assumes that there are always 12 stickers

			System.Random rand = new System.Random(userID);

			this.ProfileStickerID = rand.Next(12);
		}

        public int ID { get; private set; }
        public int ProfileStickerID { get; private set; }
        public string Displayname { get; private set; }

        public ContactList ContactList { get; private set; }
        public int NumCreations { get; private set; }
		public int NumFollowing { get; private set; }
		public int NumFollowers { get; private set; }

		/// <summary>
		/// False until SetCounts runs; MyStoryProfileController downloads the user again while it
		/// is false.
		/// </summary>
		public bool HUBInfoPulled { get; private set; }

		public User OriginalUser { get; private set; }
		public Contact OriginalContact { get; private set; }

		public void SetCounts(int numCreations, int numFollowing, int numFollowers) {
			this.NumCreations = numCreations;
			this.NumFollowing = numFollowing;
			this.NumFollowers = numFollowers;

			this.HUBInfoPulled = true;
		}
	}
}
