using System;
using System.Reflection;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Debug;
using Assets.Scripts.Engine.Input;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.User;
using Assets.Scripts.Game.UI.Controller;
using Assets.Scripts.Game.Debug;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Engine.Commerce;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Settings;
using Assets.Scripts.Engine.Utils;
using Assets.Scripts.Game.Character;
using Assets.Scripts.Engine.Web;
using DebugNotifications = Assets.Scripts.Game.Debug.DebugNotifications;

namespace Assets.Scripts.Engine.Game
{
	
	/// <summary>
	/// Root MonoBehaviour that gathers the AbstractGameComponent services on its GameObject, runs
	/// their bootstrap tasks, then drives the current game state each frame. State changes are
	/// queued by SetNextState and applied in FixedUpdate.
	/// </summary>
	public abstract class AbstractGameManager : MonoBehaviour
	{
		/// <summary>
		/// Keyed by concrete type, so two components of the same concrete type on one GameObject
		/// make Start throw on the second Add.
		/// </summary>
		private Dictionary<Type, AbstractGameComponent> gameComponents;

		// This can be overriden by a specific game state to load it instead. If not set, they will be auto-discovered
		[SerializeField, HideInInspector] 
		public string StartingGameState;

		// Used to store the user selected state change "intent" until the next frame
		private Type nextStateType;
		private object nextStateChangeData;
		private ITask additionalStateChangeTasks;

		// The controller to use for handling loading transitions when state is changing
		protected LoadingController loadingController;
		private bool displayLoadScreen;
		private bool isLoading;

		// A non-generic dictionary to handle any app pause listeners
		private Dictionary<object, Action<bool>> applicationPauseListeners;
		private Dictionary<object, Action<bool>> applicationFocusListeners;
		private List<object> applicationPauseListenersToRemove;
		private List<object> applicationFocusListenersToRemove;

		public event Action<User.User> UserSelected;
		public event Action<AbstractGameState> GameStateEnded;
		public event Action<float> GameLateUpdate;
		public event Action<float> GameUpdate;
		public event Action LoadingScreenFadeComplete;

		public bool IsInitialised { get; private set; }

		public InputManager InputManager { get; private set; }
		public AudioManager AudioManager { get; private set; }
		public AssetDatabase AssetDatabase { get; private set; }
		public CommerceManager CommerceManager { get; private set; }
		public CharacterPackages CharacterPackages { get; private set; }
		public GoogleAnalyticsDispatcher GoogleAnalytics { get; private set; }
		public MixpanelAnalytics MixpanelAnalytics { get; private set; }
		public AppSettings AppSettings { get; private set; }
		public GlobalEntities GlobalEntities { get; private set; }

		public User.User User { get; private set; }
		public UserList UserList { get; private set; }
		public AbstractGameState CurrentGameState { get; private set; }

		public TimerManager TimerManager { get; protected set; }

		public DebugNotifications debugNotifications;

		public float playbackSpeed = 1f;

		public void Awake()
		{
			// Application values
			displayLoadScreen = false;
			isLoading = false;
			loadingController = null;

			// Setup the application pause listeners
			applicationPauseListeners = new Dictionary<object, Action<bool>>();
			applicationFocusListeners = new Dictionary<object, Action<bool>>();
			applicationFocusListenersToRemove = new List<object>();
			applicationPauseListenersToRemove = new List<object>();

			TimerManager = new TimerManager();
			debugNotifications = new DebugNotifications(this);

			gameComponents = new Dictionary<Type, AbstractGameComponent>();
		}

		/// <summary>
		/// Returns the first component assignable to T, so a subclass also satisfies a base-type
		/// lookup. Returns null when none is attached, and the service properties then stay null.
		/// </summary>
		protected T GetGameComponent<T>() where T : AbstractGameComponent
		{
			Type componentType = typeof(T);

			foreach (var component in gameComponents.Values)
			{
				if (componentType.IsInstanceOfType(component))
					return (T) component;
			}

			return null;
		}

		public void Start()
		{
			// Initialise debug elements now so that they can be used in the bootstrap process
			DebugManager.Get().Initialise();

			// Workout what services the developer has provided
			var components = GetComponents<AbstractGameComponent>();
			foreach (var component in components)
			{
				// Registration happens in Start, not Awake, so GetGameComponent returns null for
				// any call made before Start.
				gameComponents.Add(component.GetType(), component);
			}

			AssetDatabase = GetGameComponent<AssetDatabase>();
			InputManager = GetGameComponent<InputManager>();
			AudioManager = GetGameComponent<AudioManager>();
			CommerceManager = GetGameComponent<CommerceManager>();
			CharacterPackages = GetGameComponent<CharacterPackages>();
			GoogleAnalytics = GetGameComponent<GoogleAnalyticsDispatcher>();
			MixpanelAnalytics = GetGameComponent<MixpanelAnalytics>();
			GlobalEntities = GetGameComponent<GlobalEntities>();
			UserList = new UserList();

			CurrentGameState = null;

			Properties.ParseGlobalValues();
			ParseGameConfig();

			// Load the settings for the app
			AppSettings = CreateAppSettings();
			// Settings are loaded and applied before the loading controller and bootstrap tasks
			// exist, so ApplySettings must not depend on either.
			AppSettings.Load();
			AppSettings.ApplySettings(this);
								
			// Initialise the loading controller
			loadingController = (LoadingController) AbstractController.CreateController(typeof(LoadingController), this, null);

			// Start listening for connectivity on the WebConnectivityUtility
			WebConnectivityUtility.Instance.Initialise(Properties.WebServiceUrl);

			// IsInitialised stays false until this chain completes, and until then Update,
			// FixedUpdate and LateUpdate skip components and states.
			GetBootstrapTasks().Execute(OnGameManagerInitialised, null, null);
		}

		/// <summary>
		/// This function creates the list of tasks that bootstrap the game.
		/// It can be overridden to provide game specific initialisation tasks before the first state transition.
		/// The first state transition is always the loading screen, so should not be included here.
		/// </summary>
		/// <returns>A TaskChain containing all requried initialisation in the correct order.</returns>
		protected virtual TaskChain GetBootstrapTasks()
		{
			TaskChain chain = new TaskChain();

			// The loading controller must have it's init called first as it's needed for the first state change
			chain.Add(loadingController.GetInitialisationTasks());
			// Component init order follows dictionary enumeration, which is not guaranteed, so one
			// component's tasks must not rely on another having finished.
			foreach (AbstractGameComponent component in gameComponents.Values)
				chain.Add(component.GetInitialisationTasks());

			return chain;
		}

		protected virtual void OnGameManagerInitialised()
		{
			// Losing focus triggers Save, which skips the user save until a User has been set.
			AddApplicationFocusListener(this, FocusListener);

			// Send the first game started messages to the servers
			GoogleAnalytics.StartSession();

			// The starting state is either the one defined by the user (and needs getting) or it's the first one discovered through reflection
			// (so needs the type caching)
			if (nextStateType == null)
			{
				var gameStateType = typeof(AbstractGameState);
				// Only concrete AbstractGameState subclasses in the assembly that declares
				// AbstractGameState are found, so states in other assemblies are never candidates.
				List<Type> gameStateTypes =
					Assembly.GetAssembly(gameStateType).GetTypes().Where(t => t.IsSubclassOf(gameStateType) && !t.IsAbstract).ToList();
				List<string> gameStateStrings = gameStateTypes.Select(t => t.Name).ToList();
				// A null or empty StartingGameState picks index 0, which depends on GetTypes order. A
				// name that matches nothing gives -1 and no state is queued.
				int indexOfStartingState = !string.IsNullOrEmpty(StartingGameState) ? gameStateStrings.IndexOf(StartingGameState) : 0;

				if (indexOfStartingState != -1)
				{
					Type startingGameStateType = gameStateTypes[indexOfStartingState];
					MethodInfo genericSetNextStateMethod = GetType().GetMethod("SetNextState").MakeGenericMethod(startingGameStateType);
					// Two null arguments stand in for SetNextState's data and additionalTask
					// parameters, which reflection does not default.
					genericSetNextStateMethod.Invoke(this, new object[2]);
				}
			}

			IsInitialised = true;
		}

		public void SetCurrentUser(User.User user)
		{
			User = user;
			// Throws if user is null, so there is no way to clear the current user here.
			UserList.LastActiveUserID = user.ID;

			if (UserSelected != null)
				UserSelected(User);
		}

		protected virtual void Update()
		{
			// Scaling by playbackSpeed slows or speeds every game system together. At 0.5 and 60
			// fps, dt is about 0.0083.
			float dt = Time.deltaTime * playbackSpeed;

			DebugManager.Get().Update(dt);

			if (IsInitialised)
			{
				// Update services first, in case game state needs any info fetched 
				foreach (AbstractGameComponent component in gameComponents.Values)
					component.GameUpdate(dt);
			}

			WebConnectivityUtility.Instance.Update(dt);
			UpdateFPS();

			// Listener removals are deferred to here so a callback may unregister itself while
			// OnApplicationPause or OnApplicationFocus is still enumerating.
			PurgeApplicationListeners();
		}

		protected virtual void FixedUpdate()
		{
			float dt = Time.fixedDeltaTime * playbackSpeed;

			if (IsInitialised)
			{
				foreach (AbstractGameComponent component in gameComponents.Values)
				{
					// Every component is offered the same input before the game state, and
					// InputManager.Clear at the end empties it for the next step.
					component.ProcessInput(InputManager.InputState);
					component.GameFixedUpdate(dt);
				}

				// Don't update game state if it's loading
				if (!isLoading)
				{
					if (CurrentGameState != null)
					{
						CurrentGameState.ProcessInput(InputManager.InputState);
						CurrentGameState.GameUpdate(dt);
					}

					// The switch runs only while not loading, so a SetNextState call during a
					// transition waits until the current one finishes.
					if (Application.isPlaying && nextStateType != null)
						SwitchStates(nextStateType);
				}

				// After all processing is done, we can clear down the input systems state in time for the next frame
				InputManager.Clear();
			}

			// If we're waiting for a loading screen to appear, then update it to make sure it fades etc
			if (loadingController.IsActive)
				loadingController.GameUpdate(dt);

			// Unlike the state updates, this event and the timers still tick during loading and
			// before initialisation.
			if (GameUpdate != null)
				GameUpdate(dt);

			TimerManager.Update(dt);
		}

		protected virtual void LateUpdate()
		{
			float dt = Time.deltaTime * playbackSpeed;

			if (IsInitialised)
			{
				foreach (AbstractGameComponent component in gameComponents.Values)
				{
					component.GameLateUpdate(dt);
				}

				// Don't care about late update if game state is loading
				if (!isLoading)
				{
					if (CurrentGameState != null)
					{
						CurrentGameState.GameLateUpdate(dt);
						CurrentGameState.DebugDraw();
					}
				}

				debugNotifications.Update(dt);
			}

			// If we're waiting for a loading screen to appear, then update it to make sure it fades etc
			if (loadingController.IsActive)
				loadingController.GameLateUpdate(dt);

			if (GameLateUpdate != null)
				GameLateUpdate(dt);
		}

		void UpdateFPS()
		{
		}

		// Public function to control game state changes. This will take effect on the next frame
		// If an optional user-defined loading task is given, then the loading/fading is forced
		public void SetNextState<T>(object data=null, ITask additionalTask=null)
		 where T : AbstractGameState
		{
			// A later call before the switch overwrites the earlier request completely, including
			// its data and extra task.
			additionalStateChangeTasks = additionalTask;
			// Always true, so every state change goes through the loading screen fade.
			displayLoadScreen = true;
			nextStateType = typeof(T);
			nextStateChangeData = data;
		}

		// Start the process of changing states. This is kicked off by a non-game-state controller
		void SwitchStates(Type gameStateType)
		{
			// Set first so FixedUpdate does not call SwitchStates again while the loading screen
			// is fading in.
			isLoading = true;

			// If a loading screen is used we need to handle the loading process
			if (displayLoadScreen)
			{
				// Activate the loading controller
				if (loadingController.IsActive == false)
				{
					// ChangeGameState is delayed until the loading screen is fully shown, so the
					// old state is torn down behind it.
					loadingController.Activate(ChangeGameState);
				}
				else
				{
					ChangeGameState();
				}
			}
			else
			{
				ChangeGameState();
			}
		}

		private void ChangeGameState()
		{
			// Take the queued request so a SetNextState call made during this transition stays
			// queued.
			Type stateType = nextStateType;
			object stateChangeData = nextStateChangeData;
			ITask stateChangeTasks = additionalStateChangeTasks;
			nextStateType = null;
			// Cleared so the extra task from this change is never replayed on the next one.
			additionalStateChangeTasks = null;

			// First tear down the old state?
			if (CurrentGameState != null)
			{
				CurrentGameState.Deactivate();
				CurrentGameState.Destroy();
				CurrentGameState = null;
			}

			// CurrentGameState is already null here, so listeners always receive null.
			OnGameStateEnded(CurrentGameState);

			AbstractController newGamestate = AbstractController.CreateController(stateType, this, null);

			TaskChain complexTransitionTaskChain = new TaskChain();

			// Unloading runs first, once the old state is gone, so its assets can be freed before
			// the new state loads.
			complexTransitionTaskChain.Add(new UnloadUnusedAssetsTask());
			complexTransitionTaskChain.Add(newGamestate.GetInitialisationTasks(stateChangeData));
			// Deferred so activation tasks are built only after the initialisation tasks have run.
			complexTransitionTaskChain.AddTaskDelegate(() => newGamestate.GetActivationTasks(stateChangeData));
			// The new state becomes current only after activation, so it receives no updates while
			// it is still loading.
			complexTransitionTaskChain.AddFunctionCallTask(() => { CurrentGameState = (AbstractGameState) newGamestate; });
			if (stateChangeTasks != null) complexTransitionTaskChain.Add(stateChangeTasks);

			complexTransitionTaskChain.Execute(() =>
			                                   {
			                                   	HandleNewStateActivationComplete();
			                                   });
		}

		protected virtual void OnGameStateEnded(AbstractGameState state)
		{
			if (GameStateEnded != null)
				GameStateEnded(state);
		}

		private void HandleNewStateActivationComplete()
		{
			// Startup the new state
			if (displayLoadScreen)
			{
				// Read from the new state, so each state sets how long the screen lingers and how
				// fast it fades.
				float loadingScreenDelay = CurrentGameState.LoadingScreenDelay;
				float fadeTime = CurrentGameState.LoadingScreenFadeTime;

				// Keep the loading screen in front of the new state while it fades out
				loadingController.ForceToTop();
				// Force the loading screen to fade out
				loadingController.FadeOut(loadingScreenDelay, fadeTime, CurrentGameState.OnLoadingScreenFadeStarted,
				                          () =>																			
				                          {
				                          	loadingController.Deactivate();
				                          	CurrentGameState.OnLoadingScreenFadeComplete();
				                          	if(LoadingScreenFadeComplete!=null)
				                          		LoadingScreenFadeComplete();
				                          });
				// Finish loading loop
				isLoading = false;
			}
			else
			{
				// Reset state
				isLoading = false;
			}
		}

		#region Application Pause

		public void AddApplicationPauseListener(object owner, Action<bool> callback)
		{
			// A second add for the same owner is ignored, and the first callback is kept.
			if (!applicationPauseListeners.ContainsKey(owner))
				applicationPauseListeners.Add(owner, callback);
		}

		public void RemoveApplicationPauseListener(object owner)
		{
			// A removal and a new add for the same owner within one frame lose the new add when
			// the purge runs.
			applicationPauseListenersToRemove.Add(owner);
		}

		public void AddApplicationFocusListener(object owner, Action<bool> callback)
		{
			if (!applicationFocusListeners.ContainsKey(owner))
				applicationFocusListeners.Add(owner, callback);
		}
		public void RemoveApplicationFocusListener(object owner)
		{
			applicationFocusListenersToRemove.Add(owner);
		}

		private void PurgeApplicationListeners()
		{
			foreach (var owner in applicationFocusListenersToRemove)
			{
				applicationFocusListeners.Remove(owner);
			}
			applicationFocusListenersToRemove.Clear();
			
			foreach (var owner in applicationPauseListenersToRemove)
			{
				applicationPauseListeners.Remove(owner);
			}
			applicationPauseListenersToRemove.Clear();
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			// Call all pause listeners
			foreach(var owner in applicationPauseListeners.Keys)
			{
				Action<bool> callback;
				applicationPauseListeners.TryGetValue(owner, out callback);

				if(callback!=null)
					callback(pauseStatus);
			}
		}
		
		private void OnApplicationFocus(bool focusStatus)
		{
			// Call all focus listeners
			foreach(var owner in applicationFocusListeners.Keys)
			{
				Action<bool> callback;
				applicationFocusListeners.TryGetValue(owner, out callback);
				
				if(callback!=null)
					callback(focusStatus);
			}
		}
		#endregion

		#region Coroutines
		public void TriggerCoroutine(Func<IEnumerator> coroutine, Action onComplete = null)
		{
			StartCoroutine(RunCoroutine(coroutine, onComplete));
		}

		private IEnumerator RunCoroutine(Func<IEnumerator> coroutine, Action onComplete)
		{
			// onComplete runs only after the wrapped coroutine finishes, and never if the
			// coroutine is stopped first.
			yield return StartCoroutine(coroutine());

			if (onComplete != null)
				onComplete();
		}
		#endregion

		private void FocusListener(bool focused)
		{
			if (focused == false)
			{
				Save();
			}
		}
		public virtual void Save()
		{
			UserList.Save();
			// Skipped if no user has been selected yet.
			if (User != null)
				User.Save();
		}

		/// <summary>
		/// Creates the application settings object used to persist generic application data.
		/// This method is virtual so that it can be extended to store game-related settings.
		/// </summary>
		/// <returns></returns>
		protected virtual AppSettings CreateAppSettings()
		{
			return new AppSettings();
		}

		protected virtual void ParseGameConfig()
		{
		}
	}
}
