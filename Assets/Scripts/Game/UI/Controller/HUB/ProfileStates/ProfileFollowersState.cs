/*
 * Lists the contacts who follow the profile's user, as one state of the shared contact-list base.
 * It gives the title text ID, reads the values of user.ContactList.Followers, and names the text
 * ID the base shows when that list is empty.
 */
using UnityEngine;
using Assets.Scripts.Engine.Task;
using System.Collections.Generic;
using Assets.Scripts.Engine.Contact.Tasks;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Contact;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Utils.Extensions;

namespace Assets.Scripts.Game.UI.Controller.HUB.ProfileStates
{
	public class ProfileFollowersState : AbstractProfileContactListState
	{
		public ProfileFollowersState(GameManager gameManager, Engine.Game.AbstractController parent) : base(gameManager, parent) { }
		protected override string TitleLocalisedID { get { return "interface.HUB.FOLLOWERS"; } }
		protected override System.Collections.Generic.IEnumerable<Engine.Contact.Contact> GetContactsToDisplay()
		{
			return user.ContactList.Followers.Values;
		}
		protected override string GetNoContactsLocalisedTextID()
		{
			return "interface.HUB.NO_FOLLOWERS";
		}
	}
}
