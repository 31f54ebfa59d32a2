using System;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Game.States.MyStoryHUB.Tasks;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Controller
{
	/// <summary>
	/// Arguments to be passed to a <code>StoryResponseController</code>. Declares:
	/// 
	/// <list type="bullets">
	/// 	<item>ParentRect: An optional parent transform - if specified the controller will be parented under this object.
	///		If this is not specified the controller will be created as a root canvas and placed on top of the world wherever
	///		the app may be.
	///		</item>
	/// 
	/// 	<item>
	///			Prompt: The <code>HubPrompt</code> to configure the controller with.	
	/// 	</item>
	/// 
	/// 	<item>
	/// 		OnResponseSelected: A callback to invoke when this controller has completed. 
	/// 	</item>
	/// </list>
	/// </summary>
	public class StoryResponseControllerArgs
	{
		/// <summary>
		/// parentRect defaults to null, which makes StandaloneVersion true.
		/// </summary>
		public StoryResponseControllerArgs( HubPrompt prompt, Action onResponseSelected, RectTransform parentRect = null )
		{
			this.Prompt = prompt;
			this.ParentRect = parentRect;
			this.OnResponseSelected = onResponseSelected;
		}

		/// <summary>
		/// The parent <code>Transform</code> to position this instance's <code>RootTransform</code> under.
		/// </summary>
		public RectTransform ParentRect{ get; private set; }

		/// <summary>
		/// Specifies which <code>HubPrompt</code> to display as part of this controller.
		/// </summary>
		public HubPrompt Prompt { get; private set; }

		/// <summary>
		/// A callback to invoke when this controller is complete.
		/// </summary>
		public Action OnResponseSelected { get; private set; }

		/// <summary>
		/// Specifies if we're displaying the response as a 'regular' UI element or a standalone screen.
		/// </summary>
		/// <value>
		/// If <code>true</code> we're using a standalone canvas - else if <code>false</code> we're displaying on a regular UI.
		/// </value> 
		public bool StandaloneVersion { get { return ParentRect == null; } }
	}
}
