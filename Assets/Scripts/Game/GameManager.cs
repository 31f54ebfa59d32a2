/*
 * Game-specific manager that builds the startup task chain, signs the user in, and picks the first
 * game state. GetBootstrapTasks sets up, in order: definitions and game components, channel
 * volumes, the user list, static content, the web transaction processor, authorization
 * (SetupUser), loading-screen activation, content items and products, profile setup, the tutorial,
 * and the rank-up hook. Several steps read GameDefinitions, TutorialManager or Profile, and the
 * earlier steps must have created these first. After bootstrap, OnGameManagerInitialised records
 * the active user and chooses the starting state. A successful login runs GetPostLoginTaskChain.
 * The user and app settings are saved each time a game state ends.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Commerce.Task;
using Assets.Scripts.Engine.Debug;
using Assets.Scripts.Engine.Game;
using static Assets.Scripts.Engine.Properties;
using Assets.Scripts.Engine.Settings;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.Analytics;
using Assets.Scripts.Game.Audio;
using Assets.Scripts.Game.Bootstrap;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.WorldDefinition;
using Assets.Scripts.Game.Profile.Tasks;
using Assets.Scripts.Game.States.ValtevoMap;
using Assets.Scripts.Game.States.Authorization;
using Assets.Scripts.Game.States.DailyQuestion;
using Assets.Scripts.Game.States.MyStoryHUB.Tasks;
using Assets.Scripts.Game.States.Test;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Game.UI;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.UI.Controller.CharacterCustomization;
using Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Posts;
using Assets.Scripts.Game.Web;
using UnityEngine;
using UnityHttp;

namespace Assets.Scripts.Game
{
    public class GameManager : AbstractGameManager
    {
        public TutorialManager TutorialManager { get; private set; }
        public GameDefinitions GameDefinitions { get; private set; }
        public ProfileStickers ProfileStickers { get; private set; }
        public FaithMetricsService FaithMetrics { get; private set; }

        /// <summary>
        /// Casts the engine's generic User.Profile, so the profile must be a CubeProfile or this
        /// getter throws InvalidCastException.
        /// </summary>
        public CubeProfile Profile
        {
            get { return (CubeProfile) User.Profile; }
        }

        public CubeWebServiceTransactionProcessor WebServiceTransactionProcessor { get; protected set; }

        public System.Type StartingState = typeof(ValtevoMapState);


        private bool IsActive(Enum type)
        {
            return (DebugType) type != DebugType.Default;
        }

        protected override AppSettings CreateAppSettings()
        {
            return new CubeAppSettings();
        }

        protected override void ParseGameConfig()
        {
            GameConfig.ParseGlobalValues();
        }

        /// <summary>
        /// Records this user as the last active one and persists the user list before a state is
        /// chosen. It passes false, so any editor starting-state override is ignored at this point.
        /// </summary>
        protected override void OnGameManagerInitialised()
        {
            // set globals
            UserList.LastActiveUserID = User.ID;
            UserList.Save();
            SetStartingState(false);
            base.OnGameManagerInitialised();
        }

        private void DeactivateSplashScreen()
        {
            var splashScreen = FindObjectOfType<SplashScreen>();
            splashScreen.Deactivate();
        }

        /// <summary>
        /// Outside play mode this always queues TestState. In play mode, nothing is queued here
        /// when the editor override applies (non-empty StartingGameState and useEditorStartingState
        /// true) or while the tutorial is active. Otherwise DailyQuestionState is queued if no
        /// question has been shown today, and ValtevoMapState if one has.
        /// </summary>
        public void SetStartingState(bool useEditorStartingState = true)
        {
            if (Application.isPlaying)
            {
                if (string.IsNullOrEmpty(StartingGameState) || (!useEditorStartingState))
                {
                    if (!Profile.TutorialData.IsTutorialActive)
                    {
                        if (Profile.DailyQuestionData.CanShowQuestion())
                        {
                            SetNextState<DailyQuestionState>();
                        }
                        else
                        {
                            SetNextState<ValtevoMapState>();
                        }
                    }
                }
            }
            else
            {
                SetNextState<TestState>();
            }
        }

        /// <summary>
        /// Saves after every state ends, so progress made in a state is persisted at each
        /// transition.
        /// </summary>
        protected override void OnGameStateEnded(AbstractGameState state)
        {
            base.OnGameStateEnded(state);
            Save();
        }

        /// <summary>
        /// The lambdas in this chain read GameDefinitions, TutorialManager and Profile only when
        /// they run, after earlier tasks have assigned them. Moving a step ahead of the one that
        /// creates what it reads would dereference null.
        /// </summary>
        protected override TaskChain GetBootstrapTasks()
        {
            var bootstrapTask = base.GetBootstrapTasks();

            bootstrapTask.MixPanelEvent("Splash screen start");

            bootstrapTask.AddFunctionCallTask(() =>
            {
                GameDefinitions = new GameDefinitions();
                ProfileStickers = GetGameComponent<ProfileStickers>();
                TutorialManager = GetGameComponent<TutorialManager>();
                FaithMetrics = new FaithMetricsService();
            });

            bootstrapTask.Add(new SetChannelVolumesTask());

            bootstrapTask.AddFunctionCallTask(() => UserList.Load(), taskName: "GetUserList");

            // Static content/quiz definitions must load before the user is set up and before
            // content items are loaded below.
            bootstrapTask.AddTaskDelegate(() =>
            {
                // create content/quiz definitions first
                var loadStaticDefinitions = GameDefinitions.GetLoadStaticContentTasks();
                return loadStaticDefinitions;
            });

            bootstrapTask.AddFunctionCallTask(
                () => { WebServiceTransactionProcessor = new CubeWebServiceTransactionProcessor(); });

            bootstrapTask.MixPanelEvent("Splash screen end");

            // SetupUser receives the chain's completion callback, so the chain waits here until
            // authorization finishes.
            bootstrapTask.Add(new FunctionCallTask(SetupUser, taskName: "SetupUserTask"));

            bootstrapTask.AddTaskDelegate(() => { return loadingController.GetActivationTasks(); });

            bootstrapTask.AddFunctionCallTask(DeactivateSplashScreen);

            // Load all community and resource content items
            bootstrapTask.AddTaskDelegate(() =>
            {
                var loadContentDefinitions = GameDefinitions.GetLoadContentItemsTasks();
                return loadContentDefinitions;
            });

            bootstrapTask.Add(new BuildContentProductsTask());
            bootstrapTask.Add(new AddDefaultContentTask());
            bootstrapTask.Add(new FunctionCallTask(() => { }, taskName: "Assert User exists"));
            // Runs after content products are built, because linking the inventory and populating
            // BPMs need CommerceManager and GameDefinitions to be complete.
            bootstrapTask.Add(GetUserProfileSetupTasks());
            bootstrapTask.Add(new MarkPermanentTask());

            bootstrapTask.Add(new CreatePrayerPrefabTask());

            bootstrapTask.AddTaskDelegate(() => { return TutorialManager.GetActivationTasks(); });

            // Subscribed only after the profile is set up, so rank-up popups and rewards are
            // handled from this point on.
            bootstrapTask.AddFunctionCallTask(() => { Profile.RankData.OnLevelUp += RankUp; });

            bootstrapTask.Add(new VerifyRankRewardsOwnedTask());

            return bootstrapTask;
        }

        /// <summary>
        /// Shows the ranked-up popup at once. The passed definition only gates the reward step
        /// through NumericRankValue; the rewards themselves are read from the profile's current
        /// rank. Products already in the inventory are filtered out, each product bought raises one
        /// notification, and a failed purchase is ignored.
        /// </summary>
        private void RankUp(RankDefinition rankDefinition)
        {
            CurrentGameState.CreateController<RankedUpController>().GetInitialiseAndActivateTasks().Execute();

            if (rankDefinition.NumericRankValue <= GameDefinitions.MaximumRank)
            {
                var rewards = Profile.RankData.CurrentRank.Rewards.Select(r => CommerceManager.GetProductByID(r));
                var rewardsToBuy =
                    rewards.Where(p => User.Inventory.GetItemByID(p.ID) == null)
                           .ToList();

                new BuyProductsTask(rewardsToBuy).Execute(productsBought =>
                {
                    foreach (var product in productsBought)
                    {
                        new AddNotificationTask(new Notification(product)).Execute();
                    }
                }, data => { });
            }
        }

        /// <summary>
        /// The inventory is linked to commerce products before BPM states are created or rebound to
        /// the current definitions.
        /// </summary>
        private ITask GetUserProfileSetupTasks()
        {
            var tasks = new TaskChain();

            tasks.Add(new FunctionCallTask(() => { User.Inventory.LinkToProducts(CommerceManager); },
                taskName: "LinkCommerceToInventory"));

            tasks.Add(new FunctionCallTask(() =>
            {
                Profile.BPMData.PopulateProfile(GameDefinitions);
            }, taskName: "PopulateProfileWithBPMs"));

            return tasks;
        }

        /// <summary>
        /// Opens the authorization controller. When it reports completion, the controller is
        /// destroyed before the bootstrap callback is invoked. Login success and fault are handled
        /// by the two handlers below.
        /// </summary>
        private void SetupUser(Action completeCallback)
        {
            var authController =
                AbstractController.CreateController(typeof(AuthorizationController), this) as
                    AuthorizationController;
            var authArgs = new AuthorizationArgs(
                () =>
                {
                    authController.Destroy();
                    completeCallback.Invoke();
                },
                true,
                false,
                loginSuccessCallback: HandleLoginSuccess,
                loginFaultCallback: HandleLoginFault
            );
            authController.GetInitialiseAndActivateTasks(null, authArgs).Execute(() => { });
        }


        private void HandleLoginSuccess()
        {
            var taskChain = GetPostLoginTaskChain();

            taskChain.Execute();
        }

        /// <summary>
        /// LoginAmount is read before User.Login() runs, so the online clothing save is added only
        /// on the first login (amount 0). User.Login() runs when the chain is built, not when it
        /// executes. Existing donation notifications are removed before new ones are created from
        /// the freshly pulled donations, which replaces them.
        /// </summary>
        public TaskChain GetPostLoginTaskChain()
        {
            var taskChain = new TaskChain();

            taskChain.AddFunctionCallTask(StartWebServiceTransactionProcessor);
            taskChain.AddFunctionCallTask(CreateNewFollowerNotificationsTask);
            taskChain.Add(new PullNewDonationsTask(User));
            taskChain.AddFunctionCallTask(
                () => { Profile.NotificationData.RemoveNotificationsOfType(NotificationType.Donation); });
            taskChain.Add(new CreateNewDonationNotificationsTask());

            if (User.LoginAmount <= 0)
                taskChain.Add(new SaveClothingOnlineTask(User.Clothes));

            User.Login();

            return taskChain;
        }

        /// <summary>
        /// The IsProcessing guard stops handlers from being registered again on a later login. Both
        /// endpoints store the response's JSON object in the profile's wallet transactions.
        /// </summary>
        private void StartWebServiceTransactionProcessor()
        {
            if (!WebServiceTransactionProcessor.IsProcessing)
            {
                WebServiceTransactionProcessor.BeginProcessing();
                WebServiceTransactionProcessor.RegisterEndpointResponseHandler(Endpoints.FirebugsTransaction,
                                                                               (transaction) =>
                                                                               {
                                                                                   Profile.WalletTransactions.
                                                                                           StoreTransaction(transaction.
                                                                                                                Response
                                                                                                                .AsJson
                                                                                                                .
                                                                                                                AsObject);
                                                                               });
                WebServiceTransactionProcessor.RegisterEndpointResponseHandler(Endpoints.DonateFirebugs,
                                                                               (transaction) =>
                                                                               {
                                                                                   Profile.WalletTransactions.
                                                                                           StoreTransaction(transaction.
                                                                                                                Response
                                                                                                                .AsJson
                                                                                                                .
                                                                                                                AsObject);
                                                                               });
            }
        }

        private void CreateNewFollowerNotificationsTask()
        {
            new CreateNewFollowerNotificationsTask().Execute();
        }


        /// <summary>
        /// Only a 401 response opens the popup; any other fault, or a null response, is ignored.
        /// Choosing Yes deletes the cached user file if it exists, removes the user from the saved
        /// list, saves it, and quits.
        /// </summary>
        private void HandleLoginFault(Response response)
        {
            if (response != null && response.status == 401)
            {
                var args = new GenericPopupInitArgs(
                    "Failed To Login",
                    "Invalid Username/Password. The server may have been wiped. Delete cached User? (Restart will be required)",
                    new GenericPopupInitArgs.Option(
                        "No",
                        Color.red,
                        () => { }
                    ),
                    new GenericPopupInitArgs.Option(
                        "Yes",
                        Color.green,
                        () =>
                        {
                            if (File.Exists(User.Filepath))
                            {
                                File.Delete(User.Filepath);
                            }

                            // Destroy data
                            UserList.RemoveKnownUser(User.ID);
                            UserList.Save();


                            // Exit
                            Application.Quit();
                        }
                    )
                );
                var controller = AbstractController.CreateController(typeof(GenericPopupController), this);
                controller.GetInitialiseAndActivateTasks(args).Execute();
            }
        }

        /// <summary>
        /// Saves the engine state first, then the app settings, which are persisted separately.
        /// </summary>
        public override void Save()
        {
            base.Save();
            AppSettings.Save();
        }
    }
}
