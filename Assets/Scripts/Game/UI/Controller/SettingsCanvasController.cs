/*
 * Runs the settings popup. Initialization loads and instantiates the canvas. Each activation shows
 * a register offer or the logout section, depending on whether the user is registered, syncs the
 * music and sound toggles with the audio manager, wires the buttons, and fades in once the chain
 * finishes. Toggling writes the mute state to the audio manager and the app settings and recolours
 * the panel. Logout goes through a confirmation panel before switching to the authorization state.
 * Close removes the toggle listeners and fades out before deactivating.
 */
using UnityEngine.UI;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.Authorization;
using Assets.Scripts.Game.UI.Elements;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Localisation;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.UI;
using Assets.Scripts.Engine.User;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Game.UI.Controller
{
	public class SettingsCanvasController : AbstractCanvasController
	{
		private const string ON_LOCALIZATION_ID = "interface.SETTINGS.ON";
		private const string OFF_LOCALIZATION_ID = "interface.SETTINGS.OFF";
		/// <summary>
		/// Seconds used by both the fade-in and the fade-out.
		/// </summary>
		private const float FADE_TIME = 0.25f;

		private SettingsCanvasElements elements;

		public SettingsCanvasController( AbstractGameManager gameManager, AbstractController parent ) 
			: base( gameManager, parent, true ) {}

		public override TaskChain GetInitialisationTasks( object initData = null )
		{
			TaskChain initTasks = base.GetInitialisationTasks( initData );
			initTasks.Add( this.CreateLoadAssetsTask( UICanvasNames.SettingsCanvas ), true );
			initTasks.AddFunctionCallTask( this.SetupUI, true );
			return initTasks;
		}

		public override TaskChain GetActivationTasks( object activationData = null )
		{
			TaskChain activationTasks = base.GetActivationTasks( activationData );
			activationTasks.AddFunctionCallTask( this.ActivateUI, true );
			activationTasks.AddFunctionCallTask(this.GALogScreenLoaded, true);

			// Fires when the activation chain reports its result, so the fade-in starts after
			// ActivateUI has set up the panels.
			activationTasks.OnResult += t => 
			{
				this.CreateAnimationSequence()
					.Fade( this.RootTransform, FADE_TIME, 0f, 1f )
					.Play();
			};

			return activationTasks;
		}

		private void SetupUI()
		{
			this.InstantiateRootElement( UICanvasNames.SettingsCanvas );
			this.elements = this.RootTransform.GetComponent<SettingsCanvasElements>();
			this.elements.logoutConfirmationPanel.SetActive( false );
			this.elements.userNameText.text = GameManager.User.DisplayName;
		}

		private void ActivateUI()
		{
			var user = GameManager.User;

			// Unregistered users get the register section, with the registration reward amount
			// formatted into its text.
			if ( !user.Descriptor.IsRegisteredUser )
			{
				this.elements.logoutContainer.SetActive( false );
				this.elements.registerContainer.SetActive( true );
				this.elements.registerRewardAmountText.SetFormatValues( GameConfig.RewardValues.AccountRegistration.Firebugs );
				this.AddButtonListener( this.elements.registerButton, this.Register );
			}
			else
			{
				this.elements.registerContainer.SetActive( false );
				this.elements.logoutContainer.SetActive( true );
			}

			var audioManager = GameManager.AudioManager;
			// A channel that is not muted means the toggle is on. The handlers are called directly
			// before their listeners are added, so this initial sync sets the labels, materials
			// and settings without going through the toggles' events.
			this.ToggleMusicMute( !audioManager.GetChannelMuteState( AudioChannelType.Music ) );
			this.ToggleSoundMute( !audioManager.GetChannelMuteState( AudioChannelType.SFX ) );

			// The listeners are removed in HandleCloseClicked, so each activation adds a single
			// set again.
			this.elements.muteMusicButton.onValueChanged.AddListener( this.ToggleMusicMute );
			this.elements.muteSoundFXButton.onValueChanged.AddListener( this.ToggleSoundMute );

			// These buttons are found by name under the root transform rather than through
			// elements.
			this.AddButtonListener( this.RootTransform, "ConfirmLogoutButton", this.Logout );
			this.AddButtonListener( this.RootTransform, "CancelLogoutButton", this.CancelLogout );
			this.AddButtonListener( this.RootTransform, "CloseButton", this.HandleCloseClicked );
			this.AddButtonListener( this.RootTransform, "LogoutButton", this.HandleLogoutClicked );
			this.elements.logoutButton.gameObject.SetActive( false );
		}

		private void Register()
		{
			// Not handled here; the event is passed up the controller hierarchy for an ancestor to
			// act on.
			BubbleEventUp( "Register" );
		}

		/// <summary>
		/// value true means music on. Audio is muted with !value and the choice is stored in
		/// CubeAppSettings. Setting isOn to the value it already has does not raise onValueChanged
		/// again.
		/// </summary>
		private void ToggleMusicMute( bool value )
		{
			this.elements.muteMusicButton.isOn = value;
			this.elements.muteMusicStatusLabel.SetLocalisedTextID( value ? ON_LOCALIZATION_ID : OFF_LOCALIZATION_ID );
			this.GameManager.AudioManager.SetChannelMute( AudioChannelType.Music, !value );

			var settings = (CubeAppSettings) GameManager.AppSettings;
			settings.MusicEnabled = value;

			this.elements.musicPanel.material = value ? this.elements.greenMaterial : this.elements.redMaterial;
		}

		private void ToggleSoundMute( bool value )
		{
			this.elements.muteSoundStatusLabel.SetLocalisedTextID( value ? ON_LOCALIZATION_ID : OFF_LOCALIZATION_ID );
			this.elements.muteSoundFXButton.isOn = value;
			GameManager.AudioManager.SetChannelMute( AudioChannelType.SFX, !value );
			var settings = (CubeAppSettings) GameManager.AppSettings;
			settings.SFXEnabled = value;

			this.elements.soundFXPanel.material = value ? this.elements.greenMaterial : this.elements.redMaterial;
		}

		/// <summary>
		/// Swaps the logout panel for its confirmation; CancelLogout swaps them back.
		/// </summary>
		private void HandleLogoutClicked()
		{
			this.elements.logoutConfirmationPanel.SetActive( true );
			this.elements.logoutPanel.SetActive( false );
		}

		private void CancelLogout()
		{
			this.elements.logoutConfirmationPanel.SetActive( false );
			this.elements.logoutPanel.SetActive( true );
		}

		private void Logout()
		{
			GameManager.SetNextState<AuthorizationState>();
		}

		/// <summary>
		/// Toggle listeners are removed before the fade so no toggle change fires during it, and
		/// Deactivate runs only when the fade-out ends.
		/// </summary>
		public void HandleCloseClicked()
		{
			this.elements.muteMusicButton.onValueChanged.RemoveAllListeners();
			this.elements.muteSoundFXButton.onValueChanged.RemoveAllListeners();

			this.CreateAnimationSequence()
				.Fade( this.RootTransform, FADE_TIME, 1f, 0f )
				.Play( this.Deactivate );

		}
	}
}
