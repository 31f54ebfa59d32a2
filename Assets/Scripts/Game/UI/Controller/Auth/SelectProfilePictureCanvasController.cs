/*
 * Lets the player pick a profile sticker from a grid of toggles and reports the chosen index to
 * the parent controller. Initialisation loads and instantiates the canvas and caches the accept
 * button. Activation gives each toggle a sticker, links each toggle to the large preview, and
 * hooks the accept button so that it bubbles the selected index up.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Auth
{
	class SelectProfilePictureCanvasController : AbstractCanvasController
	{
		public const string PROFILE_PICTURE_SELECTED = "AvatarSelected";
		
		private Button acceptButton;
		/// <summary>
		/// Index of the toggle most recently switched on. It starts at 0, matching the preview that
		/// ActivateUI sets to sticker 0, so accepting without touching a toggle reports 0.
		/// </summary>
		private int profileStickerID;

		public SelectProfilePictureCanvasController( GameManager gameManager, AbstractController parent ) : base( gameManager, parent )
		{
		}

		public override TaskChain GetInitialisationTasks( object initData = null )
		{
			var tc = base.GetInitialisationTasks( initData );

			tc.Add( CreateLoadAssetsTask( UICanvasNames.SelectProfilePictureCanvas ) );

			tc.AddFunctionCallTask( SetupUI );

			return tc;
		}

		public override TaskChain GetActivationTasks( object activationData = null )
		{
			TaskChain tc = base.GetActivationTasks( activationData );

			tc.AddFunctionCallTask( ActivateUI );

			tc.AddFunctionCallTask( () => GALogScreenLoaded() );

			return tc;
		}

		private void SetupUI()
		{
			InstantiateRootElement( UICanvasNames.SelectProfilePictureCanvas );

			acceptButton = RootTransform.GetComponentNamed<Button>( "AcceptButton" );
		}

		private void ActivateUI()
		{
			var stickers = ( (GameManager)GameManager ).ProfileStickers;

			var avatarLarge = RootTransform.GetComponentNamed<Image>( "AvatarLarge" );

			var avatarToggles = RootTransform.GetAllComponentsInChildren<Toggle>();

			for ( int i = 0; i < avatarToggles.Count; i++ )
			{
				var toggle = avatarToggles[i];
				// Toggle i shows sticker i, so the IndexOf lookup in the listener returns i.
				// Because toggle and sticker are declared inside the loop body, each listener
				// captures its own pair.
				var sticker = stickers.GetSticker( i );

				var image = toggle.GetComponentNamed<Image>( "Image" );
				image.sprite = sticker;

				toggle.onValueChanged.AddListener( enabled =>
				{
					if ( enabled )
					{
						avatarLarge.sprite = sticker;
						profileStickerID = avatarToggles.IndexOf( toggle );
					}
				} );
			}

			avatarLarge.sprite = stickers.GetSticker( 0 );
			// Removing the handler before adding it means repeated activations leave only one copy
			// attached to the accept button.
			acceptButton.onClick.RemoveListener( HandleNextClicked );
			acceptButton.onClick.AddListener( HandleNextClicked );
		}

		private void HandleNextClicked()
		{
			GALogScreenEvent( "ProfilePictureSelected", string.Empty, 0 );
			BubbleEventUp( PROFILE_PICTURE_SELECTED, profileStickerID );
		}
	}
}
