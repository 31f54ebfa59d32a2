/*
 * Runs sign-in when the authorization state activates. It creates the user-selection,
 * character-creation and sync-user controllers, and Setup then chooses a path from the
 * AuthorizationArgs. A chosen or newly created descriptor becomes a User whose local data is
 * loaded and set as current; new users go through character creation first. Ready users are saved
 * and logged in in the background, with guests registered first, and completion is reported
 * through the args. The sync path reports completion when the sync screen signals it.
 */
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Engine.User.Task;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.Auth;
using Assets.Scripts.Game.UI.Controller.CharacterCustomization;
using System.Collections.Generic;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Engine.Clothing;

namespace Assets.Scripts.Game.States.Authorization
{
    class AuthorizationController : AbstractGameState
    {
        private UserSelectionScreenController userSelectionScreenController;
        private CharacterCreationController characterCreationController;
        private SyncUserScreenController syncUserScreenController;

        private AuthorizationArgs args;

        public AuthorizationController(GameManager gameManager, AbstractController parent) : base(gameManager, parent)
        {
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            // Direct cast: activationData must be an AuthorizationArgs, which AuthorizationState
            // always supplies. Setup reads args, so null would fail there.
            args = (AuthorizationArgs)activationData;
            var sequence = base.GetActivationTasks(activationData);
            sequence.Add(this.CreateController(out userSelectionScreenController).GetInitialisationTasks(), true);
            sequence.Add(this.CreateController(out characterCreationController).GetInitialisationTasks(), true);
            sequence.Add(this.CreateController(out syncUserScreenController).GetInitialisationTasks(), true);
            // Setup runs as the last task, after all three child controllers have initialised.
            sequence.AddFunctionCallTask(Setup);
            return sequence;
        }

        private void Setup()
        {
            if (args.OpenSyncUserScreen)
            {
                SyncUser();
                return;
            }

            var userList = gm.UserList;
            if (userList.KnownUsers.Count == 0) // new user
            {
                CreateNewUser();
            }
            else { // existing users found
                UserDescriptor userToLogin = null;
                var lastUser = userList.LastActiveUser;
                // Auto-login needs both the flag and a last active user; otherwise the selection
                // screen is shown.
                if (lastUser != null && args.AutoLoginUser)
                {
                    userToLogin = lastUser;
                }

                if (userToLogin != null)
                {
                    UserDescriptorSelected(userToLogin);
                }
                else
                {
                    userSelectionScreenController.OnUserSelected += (userDescriptor) => {
                        userSelectionScreenController.Deactivate();
                        UserDescriptorSelected(userDescriptor);
                    };

                    userSelectionScreenController.OnNewUserClicked += () => {
                        userSelectionScreenController.Deactivate();
                        CreateNewUser();
                    };

                    userSelectionScreenController.OnSyncUserClicked += () => {
                        userSelectionScreenController.Deactivate();
                        SyncUser();
                    };

                    userSelectionScreenController.Activate();
                }
            }
        }

        void CreateNewUser()
        {
            var userDescriptor = gm.UserList.CreateNewUserDescriptor();
            UserDescriptorSelected(userDescriptor, true);
        }

		private void SetupNewUser(User user)
        {
            // Runs when character creation deactivates itself after an avatar is picked, by which
            // time Selection has been set.
            characterCreationController.Deactivated += (controller) => {

                // New users receive the configured starting currency.
                new ReceiveFirebugsTransactionTask("StartingCurrency", GameConfig.DefaultInventoryValues.Currency).Execute();

				AvatarSelection selection = characterCreationController.Selection;
				user.Clothes.SetBaseAvatar(selection.CharacterID);
				var clothing = new Dictionary<string, ClothingItemConfig>();
				clothing.Add( "body", new ClothingItemConfig( selection.Body ) );
				clothing.Add( "clothes", new ClothingItemConfig( selection.Clothes ) );
				clothing.Add( "head", new ClothingItemConfig( selection.Head ) );
				clothing.Add( "hair", new ClothingItemConfig( selection.Hair ) );
				new UpdateClothesTask( user, clothing, false ).Execute();

				// Gender comes from the avatar ID: any ID containing "female" in any letter case
				// gives "f", and everything else gives "m".
				string gender = selection.CharacterID.ToLower().Contains ("female") ? "f" : "m";
				user.Descriptor.SetGender( gender );

				HandleUserReadyToPlay( user );
				
            };

            characterCreationController.Activate();
        }

        void UserDescriptorSelected(UserDescriptor descriptor, bool isNewUser = false)
        {
            var user = CreateUser(descriptor);

            // The user becomes current only after its local data has loaded.
            new LoadLocalUserTask(user).Execute(() =>
            {
                gm.SetCurrentUser(user);
                if (isNewUser)
                {
                    SetupNewUser(user);
                }
                else
                {
                    HandleUserReadyToPlay(user);
                }
            });
        }

        private void HandleUserReadyToPlay(User user)
        {
            // Saves before login starts. NotifyComplete follows as soon as LoginUser returns,
            // without waiting for the login result, which arrives later through NotifyLoginSuccess
            // or NotifyLoginFault.
            gm.Save();

            LoginUser(user);

            args.NotifyComplete();
        }

        User CreateUser(UserDescriptor descriptor)
        {
            // gm is cast to GameManager to reach GameDefinitions, from which the new CubeProfile
            // is built.
            GameDefinitions gameDefinitions = ((GameManager)gm).GameDefinitions;
            var user = new User(new CubeProfile(gameDefinitions), descriptor);
            return user;
        }

        void SyncUser()
        {
            // This path neither saves nor logs in here; completion waits for the screen's
            // "UserSyncCompleted" event.
            syncUserScreenController.AddEventListener("UserSyncCompleted", () =>
            {
                syncUserScreenController.Deactivate();
                args.NotifyComplete();
            });

            syncUserScreenController.Activate();
        }

        void LoginUser(User user)
        {
            System.Action login = () =>
            {
                var task = new LoginTask(user);
                task.Execute(() =>
                {
                    args.NotifyLoginSuccess();
                },
                    (object response) =>
                    {
                        // A fault payload that is not a Response is passed on as null through the
                        // as-cast.
                        args.NotifyLoginFault(response as UnityHttp.Response);
                    });
            };

            // Online users log in at once. Guests are first registered, given a notification
            // offering the registration reward, and then logged in.
            if (user.IsOnlineUser)
            {
                login();
            }
            else
            {
                new RegisterGuestUserTask(user).Execute(() =>
                {
                    string message = "Register now and get " + GameConfig.RewardValues.AccountRegistration.Firebugs + " free firebugs";
                    var notification = new Notification("Register", message, NotificationType.Register);
                    new AddNotificationTask(notification).Execute();
                    login();
                });
            }
        }
    }
}
