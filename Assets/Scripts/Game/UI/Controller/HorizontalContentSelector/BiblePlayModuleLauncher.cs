/*
 * Drives the launcher canvas for one Bible play module. Initialisation loads and instantiates the
 * canvas, loads every module thumbnail, then wires the back and close buttons once. Each
 * activation receives a BPMDefinition, loads its objective thumbnail and fills the canvas from the
 * definition and the profile's saved progress. Play hands the module ID to the game manager with
 * the next state.
 */
using System.Linq;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Game.States.PlayModule;
using Assets.Scripts.Game.UI.Controller.Elements;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Assets.Scripts.Game.UI.Controller.HorizontalContentSelector
{
	public class BiblePlayModuleLauncher : AbstractCanvasController
	{
		private BpmSelectorCanvasElements elements;
		private readonly CubeProfile profile;
		private readonly NotificationData notificationData;

		public BiblePlayModuleLauncher( GameManager gameManager, AbstractController parent ) : base( gameManager, parent )
		{
			// Thumbnails for all modules in this list are preloaded at initialisation, since any
			// of them can be passed in at activation.
			BiblePlayModules = gameManager.GameDefinitions.BPMs.Values.ToList();
			BiblePlayModuleData = gameManager.Profile.BPMData;
			notificationData = gameManager.Profile.NotificationData;
		}

		private List<BPMDefinition> BiblePlayModules { get; set; }
		private BPMData BiblePlayModuleData { get; set; }

		public override TaskChain GetInitialisationTasks( object initData = null )
		{
			TaskChain initialisation = base.GetInitialisationTasks( initData );

			initialisation.Add( CreateLoadAssetsTask( UICanvasNames.BiblePlayModuleLauncher ), true );
			initialisation.Add( GetInstantiateCanvasTask( UICanvasNames.BiblePlayModuleLauncher, false ), true );
			BiblePlayModules.ForEach( bpm => initialisation.Add( CreateLoadAssetsTask( bpm.Thumbnail ), true ) );
			initialisation.AddFunctionCallTask( SetupUI );

			return initialisation;
		}

		public override TaskChain GetActivationTasks( object activationData = null )
		{
			TaskChain activation = base.GetActivationTasks( activationData );

			// activationData must be a BPMDefinition; any other type makes the cast throw, and
			// null fails on the next line.
			BPMDefinition bpmDefinition = (BPMDefinition) activationData;
			activation.Add( CreateLoadAssetsTask( bpmDefinition.ObjectiveThumbnail ), true );
			activation.AddFunctionCallTask( () => ActivateUI( bpmDefinition ), true );

			return activation;
		}

		private void SetupUI()
		{
			elements = RootTransform.GetComponent<BpmSelectorCanvasElements>();
			elements.BackButton.onClick.AddListener( Deactivate );
			// Close is passed up to the parent as a "Close" event rather than handled here.
			elements.CloseButton.onClick.AddListener( delegate { BubbleEventUp( "Close", null ); } );
		}

		private void ActivateUI( BPMDefinition definition )
		{
			string bpmID = definition.ID;
			elements.TitleText.text = definition.Name.Value;
			Sprite thumbnail = GetLoadedObject( definition.Thumbnail ) as Sprite;

			elements.Thumbnail.sprite = thumbnail;

			BPMState bpmState = BiblePlayModuleData.Get( bpmID );

			// The mission counts as complete once it has been finished at least once, e.g.
			// CompletedCount 2 gives true.
			bool completed = bpmState.CompletedCount > 0;
			elements.SetMissionComplete( completed );

			int scrollsCount = bpmState.ScrollsCount;
			int totalScrolls = definition.NumScrolls;
			elements.SetScrollsCollected( scrollsCount, totalScrolls );

			int objectivesCount = bpmState.ObjectivesCount;
			int totalObjectives = definition.Objectives.Count;
			elements.SetStoryObjectivesCollected( objectivesCount, totalObjectives );

			elements.ObjectiveThumbnail.sprite = GetLoadedObject( definition.ObjectiveThumbnail ) as Sprite;

			// Old listeners are cleared first because the same button is reused on every
			// activation; otherwise one click would start every module shown before.
			elements.PlayButton.onClick.RemoveAllListeners();
			elements.PlayButton.onClick.AddListener( delegate { HandlePlayButtonClicked( definition.ID ); } );
			// A module is marked new while the notification data still holds an entry for its ID.
			bool isNew = notificationData.Get( definition.ID ) != null;
			elements.SetBackgroundMaterial( isNew );
		}

		private void HandlePlayButtonClicked( string id )
		{
			GameManager.SetNextState<PlayModuleState>( new PlayModuleStateArgs( id ), null );
		}
	}
}
