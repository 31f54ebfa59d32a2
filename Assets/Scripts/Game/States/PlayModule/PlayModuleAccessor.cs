/*
 * Gives play-module scene code one lazily created access point to the current playthrough, audio,
 * analytics and the hosting state's callbacks. The hosting state fills it once per activation with
 * SetupAccessor. Scene code then calls LoadScene, MissionOver, SaveProgress and the scroll and
 * objective helpers, which forward to those callbacks or to the playthrough state. Quitting,
 * mission over and scene changes each run BeforeUnloadSceneEvent first. Without a playthrough
 * state the progress helpers do nothing or report false, and the analytics helpers do nothing
 * without an analytics object.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Audio;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.UI.Controller;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule
{
	public class PlayModuleAccesorArgs
	{
		public MixpanelAnalytics MixPanelAnalytics { get; set; }

		public AudioManager AudioManager { get; set; }

		public BPMPlaythroughState PlaythroughState { get; set; }

		public Action< string, bool, Action > LoadSceneEvent { get; set; }

		public Action< BPMPlaythroughState > SaveProgressEvent { get; set; }

		public Func< GameObject > CreatePlayerAvatar { get; set; }

		public Action OnComplete { get; set; }
	}

	public class PlayModuleAccessor
	{
		private static PlayModuleAccessor instance;
		
		private Action onLoadingScreenFadeStarted;
		private Action onLoadingScreenFadeComplete;
		
		private Action MissionOverEvent;
		private Action< string, bool, Action > LoadSceneEvent;
		private Action< BPMPlaythroughState > SaveProgressEvent;
		private Func< GameObject > CreatePlayerAvatarFunc;

		#region Properties
		
		public MixpanelAnalytics MixPanelAnalytics { get; private set; }

		public AudioManager AudioManager { get; private set; }
		public BPMPlaythroughState PlaythroughState { get; private set; }
		/// <summary>
		/// True whenever a playthrough state has been supplied.
		/// </summary>
		public bool HasValtevo { get { return this.PlaythroughState != null; } }
		public Action BeforeUnloadSceneEvent { get; set; }

		public string LevelName { get; private set; }
		
		public bool Paused { get; set; }

		public static PlayModuleAccessor Get
		{
			get
			{
				// Created on first access and then kept; later SetupAccessor calls overwrite its
				// fields instead of creating a new accessor.
				instance = instance ?? new PlayModuleAccessor();
				return instance;
			}
		}

		#endregion
		
		private PlayModuleAccessor()
		{
			this.LevelName = string.Empty;
		}

		public void SetupAccessor( PlayModuleAccesorArgs args )
		{
			this.AudioManager = args.AudioManager;
			this.PlaythroughState = args.PlaythroughState;
			this.MissionOverEvent = args.OnComplete;
			this.LoadSceneEvent = args.LoadSceneEvent;
			this.SaveProgressEvent = args.SaveProgressEvent;
			this.CreatePlayerAvatarFunc = args.CreatePlayerAvatar;
			this.MixPanelAnalytics = args.MixPanelAnalytics;
			// args.PlaythroughState must be non-null, because its definition's scene name seeds
			// LevelName.
			this.LevelName = this.PlaythroughState.Definition.SceneName;
		}

		public void OnQuit()
		{
			if ( this.BeforeUnloadSceneEvent != null )
			{
				this.BeforeUnloadSceneEvent();
			}
		}

		public void MissionOver()
		{
			if ( this.BeforeUnloadSceneEvent != null )
			{
				this.BeforeUnloadSceneEvent();
			}

			if ( this.MissionOverEvent != null )
			{
				this.MissionOverEvent();
				// UI input is switched off only when a completion callback actually ran.
				BPMManager.Instance.UserInput.UIInput.SetUIActive(false);
			}
		}

		public void LoadScene( string sceneName )
		{
			// Set before the unload callback runs, so its listeners already see the destination
			// name.
			this.LevelName = sceneName;

			if ( this.BeforeUnloadSceneEvent != null )
			{
				this.BeforeUnloadSceneEvent();
			}
			
			if (this.LoadSceneEvent != null)
			{
				// The previous scene name is kept for the area-complete event. Progress is saved
				// after the new name is stored, so the saved state points at the destination.
				string lastLevelSceneName = this.PlaythroughState.LevelSceneName;
				this.PlaythroughState.LevelSceneName = sceneName;
                if( this.MixPanelAnalytics != null )
                {
                    this.MixPanelAnalytics.SendEvent("Bpm area complete", new KeyValuePair<string, object>[] {
                        Pairing.Of( "Bpm id", this.PlaythroughState.Definition.ID ),
                        Pairing.Of( "Area name", lastLevelSceneName ),
                        Pairing.Of( "Time taken", this.MixPanelAnalytics.GetElapsedTime( "Bpm area start" ) ) } );
                }
				this.SaveProgress();
				this.LoadSceneEvent( sceneName, true, null );
			}
			else
			{
				// Without a host loader the scene loads directly and no progress is saved.
				Application.LoadLevel( sceneName );
			}
		}

		public void SaveProgress()
		{
			if ( this.PlaythroughState != null && this.SaveProgressEvent != null )
			{
				this.SaveProgressEvent( this.PlaythroughState );
			}
		}

		public GameObject CreatePlayerAvatar()
		{
			return this.CreatePlayerAvatarFunc != null ? 
			this.CreatePlayerAvatarFunc() :
				UnityEngine.Object.Instantiate( Resources.Load("Characters/Avatars/" + ( UnityEngine.Random.Range(0, 2) > 0 ? "Female_Avatar" : "Male_Avatar" ) + "/Prefab") ) as GameObject;
		}

		public bool TestScrollCollected( int scrollIndex )
		{
			if ( this.PlaythroughState == null ) { return false; }
			return this.PlaythroughState.Scrolls[scrollIndex];
		}

		public void CollectScroll( int scrollIndex )
		{
			if ( this.PlaythroughState == null ) return;
			this.PlaythroughState.Scrolls[scrollIndex] = true;
		}
		
		public bool TestActionComplete( string actionName )
		{
			if ( this.PlaythroughState == null ) { return false; }
			return this.PlaythroughState.Objectives[actionName];
		}
		
		public void ActionCompleted( string actionName )
		{
			if ( this.PlaythroughState == null ) return;
			this.PlaythroughState.Objectives[actionName] = true;
		}

		public void RegisterLoadingScreenFadeCallbacks(Action onFadeStarted, Action onFadeEnded)
		{
			// Only one pair is held; registering again replaces the earlier callbacks.
			this.onLoadingScreenFadeStarted = onFadeStarted;
			this.onLoadingScreenFadeComplete = onFadeEnded;
		}

		public void NotifyLoadingScreenFadeStarted()
		{
			if (this.onLoadingScreenFadeStarted != null)
			{
				this.onLoadingScreenFadeStarted();
			}
		}

		public void NotifyLoadingScreenFadeComplete()
		{
			if (this.onLoadingScreenFadeComplete != null)
			{
				this.onLoadingScreenFadeComplete();
			}
		}

        public void SendMixPanelEvent(string eventName, params KeyValuePair<string, object>[] properties)
        {
            if( this.MixPanelAnalytics != null )
            {
                this.MixPanelAnalytics.SendEvent( eventName, properties );
            }
        }
        public void BeginMixPanelTimer(string id)
        {
            if( this.MixPanelAnalytics != null )
            {
                this.MixPanelAnalytics.BeginTimer( id );
            }
        }

        public double GetElapsedTime(string id)
        {
            if( this.MixPanelAnalytics != null )
            {
                return this.MixPanelAnalytics.GetElapsedTime( id );
            }
            
            // Reports 0 when no analytics object is set.
            return 0;
        }
    }
}
