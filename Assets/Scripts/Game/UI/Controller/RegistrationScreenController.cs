/*
 * Runs the account registration screen. Activation loads the canvas assets, sets up three fields
 * (username, password, email), each with its own validator, and then logs the screen load. Every
 * field is edited in one shared popup. That popup's OK button writes the value back to the field,
 * with passwords shown masked, and sends a per-field analytics event. When Register is clicked and
 * the fields validate, the UI is disabled and a registration task runs. Success moves to the map
 * state, grants the reward firebugs and clears the register notification. An HTTP error puts the
 * server's messages on the fields, and any other failure shows a no-connection popup.
 */
using UnityEngine.UI;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.UI.Controller.Auth;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User.Task;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Game.UI.Controller
{
    public class RegistrationScreenController : AbstractAuthorizationScreenController
    {
        /// <summary>
        /// Length bounds are inclusive. A username may be 3 to 16 characters and a password 5 to
        /// 32, so a 4-character password fails and a 5-character one passes.
        /// </summary>
        private const int PASSWORD_MIN_LENGTH = 5;
        private const int PASSWORD_MAX_LENGTH = 32;
        private const int USERNAME_MIN_LENGTH = 3;
        private const int USERNAME_MAX_LENGTH = 16;
        private AuthorizationField UsernameField;
        private AuthorizationField PasswordField;
        private AuthorizationField EmailField;
        private RegistrationScreenElements elements;
        /// <summary>
        /// Saved in SetupUI before anything disables the button, because SetUIEnabled clears the
        /// material while disabled and restores this one afterwards.
        /// </summary>
        private Material registerButtonMaterial;
        
        public RegistrationScreenController( GameManager gameManager, AbstractController parent) : base(gameManager, parent) {}

        public override TaskChain GetActivationTasks( object activationData = null )
        {
            TaskChain activationTasks = base.GetActivationTasks( activationData );

            // SetupUI must come after this load task, because it instantiates the root element
            // from the loaded canvas assets.
            activationTasks.Add( this.CreateLoadAssetsTask( UICanvasNames.RegistrationScreen ), true );
            
            activationTasks.AddFunctionCallTask( this.SetupUI, true );

            activationTasks.AddFunctionCallTask(this.GALogScreenLoaded, true);
            
            // The analytics event is appended to the same chain, so it follows the screen-load
            // log.
            MixPanelHelper.MixPanelEvent( activationTasks, "Account registration started" );

            return activationTasks;
        }
        
        private void SetupUI()
        {
            this.InstantiateRootElement( UICanvasNames.RegistrationScreen );
            // elements must be assigned before the AddEditButtonListener calls below, which read
            // the shared popup from it.
            this.elements = this.RootTransform.GetComponent<RegistrationScreenElements>();
            this.UsernameField = this.SetupAuthorizationField( "Username", InputField.ContentType.Standard, this.UsernameValidator );
            this.PasswordField = this.SetupAuthorizationField( "Password", InputField.ContentType.Password, this.PasswordValidator );
            this.EmailField = this.SetupAuthorizationField( "Email", InputField.ContentType.EmailAddress, this.EmailValidator );

            // Captured once, so each edit-complete lambda sends its event through the same
            // analytics instance.
            MixpanelAnalytics mixPanel = GameManager.MixpanelAnalytics;
            AddEditButtonListener(this.UsernameField, () => mixPanel.SendEvent("Account user name entered"));
            AddEditButtonListener(this.PasswordField, () => mixPanel.SendEvent("Account password entered"));
            AddEditButtonListener(this.EmailField, () => mixPanel.SendEvent("Account email entered"));
            
            Button registerButton = this.elements.registerButton;
            registerButtonMaterial = registerButton.image.material;
            this.AddButtonListener( registerButton, this.HandleRegistrationClicked );
            this.AddButtonListener( this.elements.exitButton, this.HandleExitClicked );
            // The no-connection popup shown after a failed request is only hidden here; no other
            // state is reset.
            this.AddButtonListener( this.elements.noConnectionCloseButton,
                () => this.elements.noConnectionPopup.SetActive( false ) );
        }

        /// <summary>
        /// The popup, its title text, input field and OK button are shared by all three fields.
        /// Each edit-button click reconfigures them from that field's title, displayed text and
        /// content type, then binds OK to that field.
        /// </summary>
        private void AddEditButtonListener(AuthorizationField authField, System.Action onEditComplete = null)
        {
            var editFieldPopup = elements.editFieldPopup.gameObject;
            var inputField = elements.inputField;

            authField.EditButton.onClick.AddListener( () =>
            {
                editFieldPopup.SetActive( true );
                this.elements.editFieldNameText.text = authField.Title.text;
                // Loads the displayed text, not Value. For a password field that text is the
                // asterisk mask written below, so the popup opens on the mask.
                inputField.text = authField.TextField.text;
                inputField.contentType = authField.ContentType;
                
                EventSystem current = UnityEngine.EventSystems.EventSystem.current;
                // Selecting the input field and sending it a synthetic pointer click gives it
                // focus, so typing can start without a further tap.
                current.SetSelectedGameObject( inputField.gameObject );
                inputField.OnPointerClick( new PointerEventData( current ) );
                // A new OK listener is added on every edit-button click. The handler removes all
                // OK listeners when it runs, so the next edit does not also write into this field.
                elements.editFieldOkButton.onClick.AddListener( () =>
                    {
                        // Value holds the real text that is sent to the server; TextField only
                        // displays it.
                        authField.Value = inputField.text;
                        this.elements.editFieldOkButton.onClick.RemoveAllListeners();
                        
                        if ( inputField.contentType == InputField.ContentType.Password )
                        {
                            // Shows one asterisk per character, so an 8-character password shows
                            // as "********".
                            authField.TextField.text = string.Empty.PadRight( inputField.text.Length, '*' );
                        }
                        else
                        {
                            authField.TextField.text = inputField.text;
                        }
                        editFieldPopup.SetActive( false );

                        // Runs only when OK is pressed, so the analytics event marks a confirmed
                        // edit.
                        if (onEditComplete != null)
                            onEditComplete();
                    }
                );
            } );
        }

        private void HandleRegistrationClicked()
        {
            // Validate comes from the base class. When it returns false, nothing else happens
            // here.
            bool valid = this.Validate();
            if ( valid == true )
            {
                // Disabled before the request starts so neither the fields nor Register can be
                // used while it is pending; both failure branches enable it again.
                this.SetUIEnabled( false );
                new RegisterUserTask(
                        this.UsernameField.Value,
                        this.PasswordField.Value,
                        this.EmailField.Value,
                        GameManager.User )
                    .Execute( () =>
                    {
                        GameManager.SetNextState<ValtevoMapState>();
                        // The reward size is read from GameConfig; it is the same value the
                        // settings screen shows in its register offer.
                        new ReceiveFirebugsTransactionTask( "AccountRegistration", GameConfig.RewardValues.AccountRegistration.Firebugs ).Execute();
                        new RemoveNotificationTask( NotificationType.Register ).Execute();
                        this.GALogScreenEvent( "UserRegistration" );
                        GameManager.MixpanelAnalytics.SendEvent("Account registered");

                    }, ( response ) =>
                    {
                        // An UnityHttp.Response means the server answered with an error body.
                        // Anything else is treated as no connection.
                        if ( response is UnityHttp.Response )
                        {
                            this.FailedWebServiceValidation( (UnityHttp.Response) response );
                            this.SetUIEnabled( true );
                        }
                        else
                        {
                            this.SetUIEnabled( true );
                            this.elements.noConnectionPopup.SetActive( true );
                        }
                    } );

            }
        }
        
        /// <summary>
        /// Expects a body shaped like {"errors":{"user":{"username":…,"password":…,"email":…}}}. A
        /// missing level skips everything below it. Each non-empty message is prefixed with its
        /// field name, so "is taken" under username becomes "username is taken".
        /// </summary>
        private void FailedWebServiceValidation( UnityHttp.Response response )
        {
            var errors = response.AsJson.AsObject[ "errors" ];
            if ( errors != null )
            {
                var user = errors["user"];
                if (user != null)
                {
                    var username = user[ "username" ];
                    var password = user[ "password" ];
                    var email = user[ "email" ];


                    // The JSON nodes are converted to string for the emptiness check, so an absent
                    // key and an empty message are both skipped.
                    if ( !string.IsNullOrEmpty( username ) )
                    {
                        this.UsernameField.Error( "username " + (string) username );
                    }

                    if ( !string.IsNullOrEmpty( password ) )
                    {
                        this.PasswordField.Error( "password " + (string) password );
                    }

                    if ( !string.IsNullOrEmpty( email ) )
                    {
                        this.EmailField.Error( "email " + (string) email );
                    }
                }
            }
        }

        /// <summary>
        /// Turns off the Button component itself and only the fields' edit buttons. Setting the
        /// image material to null drops the saved look while disabled, and the saved material is
        /// put back on enable.
        /// </summary>
        private void SetUIEnabled(bool value)
        {
            Button button = this.elements.registerButton;
            button.enabled = value;
            this.UsernameField.EditButton.interactable = value;
            this.PasswordField.EditButton.interactable = value;
            this.EmailField.EditButton.interactable = value;
            if (value)
            {
                button.image.material = registerButtonMaterial;
            }
            else
            {
                button.image.material = null;
            }
        }

        private void HandleExitClicked()
        {
            GameManager.SetNextState<ValtevoMapState>();
        }

        /// <summary>
        /// Checks only length: 2 or 17 characters fail, while exactly 3 or 16 pass.
        /// </summary>
        private ValidationResult UsernameValidator( string text )
        {
            var textLength = text.Length;

            if ( textLength < USERNAME_MIN_LENGTH )
            {
                return new ValidationResult( false, "username too short" );
            }

            if ( textLength > USERNAME_MAX_LENGTH )
            {
                return new ValidationResult( false, "username too long" );
            }

            return new ValidationResult( true, string.Empty );
        }

        private ValidationResult EmailValidator( string text )
        {
            string email = text.Trim();
            var atSign = email.IndexOf( "@" );
            // Uses the last dot. In "a.b@c" that dot comes before @, so dot−atSign is negative and
            // the between-characters check fails.
            var dot = email.LastIndexOf( "." );

            if ( atSign == -1 )
            {
                return new ValidationResult( false, "@ sign must be present" );
            }

            if ( dot == -1 )
            {
                return new ValidationResult( false, "'.' must be present" );
            }


            // After the trim, only spaces inside the address are left to catch here.
            if ( email.Contains( " " ) )
            {
                return new ValidationResult( false, "contains whitespace" );
            }

            if ( atSign < 1 )
            {
                return new ValidationResult( false, "cannot start with @" );
            }

            if ( dot - atSign < 2 )
            {
                return new ValidationResult( false, "must be at least one character between @ and '.'" );
            }

            if ( dot == email.Length - 1 )
            {
                return new ValidationResult( false, "'.' cannot be the last character" );
            }

            return new ValidationResult( true, string.Empty );
        }

        /// <summary>
        /// Inclusive bounds of 5 and 32 characters; content is not checked.
        /// </summary>
        private ValidationResult PasswordValidator( string text )
        {
            int textLength = text.Length;
            if ( textLength < PASSWORD_MIN_LENGTH )
            {
                return new ValidationResult( false, "password is too short" );
            }

            if ( textLength > PASSWORD_MAX_LENGTH )
            {
                return new ValidationResult( false, "password is too long" );
            }

            return new ValidationResult( true, string.Empty );
        }
    }


}
