/*
 * Lists each BPM definition in a horizontal content selector and launches the chosen one. The
 * constructor builds the selector's args from the definitions. Initialisation creates the
 * launcher, loads the thumbnails, creates the selector and runs SetupUI. Each item gets stars from
 * the player's saved progress and a click handler that hides the selector and activates the
 * launcher with that definition. When the launcher deactivates, the selector is activated again
 * with the same args, returning the player to the list.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Profile;
using Assets.Scripts.Game.UI.Controller.HorizontalContentSelector;
using Assets.Scripts.Game.WorldDefinition;
using UnityEngine;
using UnityEngine.UI;

using BiblePlayModuleLauncher = Assets.Scripts.Game.UI.Controller.HorizontalContentSelector.BiblePlayModuleLauncher;

namespace Assets.Scripts.Game.UI.Controller {
	internal class BpmSelectorCanvasController : AbstractController {
		private const string CONTENT_TYPE_VIEW_NAME = "Quest";

		private readonly GameDefinitions gameDefinitions;

		public const string CLOSE_BUBBLE_EVENT = "Close";

		private List<BPMDefinition> Bpms { get; set; }
		private BPMData BpmData { get; set; }
		private Dictionary<string, AssetID> ThumbnailSprites { get; set; }
		private HorizontalContentSelectorController contentSelector;
		private BiblePlayModuleLauncher biblePlayModuleLauncher;
		private readonly HorizontalContentSelectorArgs horizontalContentSelectorArgs;

		public BpmSelectorCanvasController( GameManager gameManager, AbstractController parent ) : base( gameManager, parent ) {
			gameDefinitions = gameManager.GameDefinitions;

			// Item order follows the enumeration order of the definitions' Values collection.
			Bpms = gameDefinitions.BPMs.Values.ToList();
			BpmData = gameManager.Profile.BPMData;
			ThumbnailSprites = new Dictionary<string, AssetID>();

			// The same args instance is used both to initialise the selector and to reactivate it
			// in SetupUI, so the content and callbacks stay the same.
			horizontalContentSelectorArgs = new HorizontalContentSelectorArgs {
				Content = Bpms.Cast<AbstractContentItemDefinition>().ToArray(),
				OnContentItemCreated = OnContentItemCreated,
				OnCloseClicked = Deactivate
			};
		}

		public override TaskChain GetInitialisationTasks( object initData = null ) {
			var taskChain = base.GetInitialisationTasks( initData );

			taskChain.Add( CreateController<BiblePlayModuleLauncher>( out biblePlayModuleLauncher).GetInitialisationTasks() );
			
			// One load task per definition is queued ahead of the selector's creation in the
			// chain.
			Bpms.ForEach( bpm => taskChain.Add( CreateLoadAssetsTask( bpm.Thumbnail ) ) );
			taskChain.Add( CreateController<HorizontalContentSelectorController>( out contentSelector )
										.GetInitialisationTasks( horizontalContentSelectorArgs ) );
			
			taskChain.AddFunctionCallTask( SetupUI );

			return taskChain;
		}

		public override TaskChain GetActivationTasks( object activationData = null ) {
			var taskChain = base.GetActivationTasks( activationData );
			// A bubbled Close event deactivates this controller, the same as the selector's close
			// button.
			AddEventListener( CLOSE_BUBBLE_EVENT, Deactivate );
			
			taskChain.Add( contentSelector.GetActivationTasks() );
			return taskChain;
		}
		
		private void SetupUI() {
			contentSelector.SetTitle( "Bible Quests" );
			contentSelector.SetContentType( CONTENT_TYPE_VIEW_NAME );
			biblePlayModuleLauncher.Deactivated += ac => {
				contentSelector.Activate( null, horizontalContentSelectorArgs );
			};
		}
		
		/// <summary>
		/// Called by the selector for each item; the definition is cast to BPMDefinition, so the
		/// content must hold only those. Stars use &gt;=, so 5 collected of 4 scrolls still counts
		/// as all scrolls; a BPM counts as completed once CompletedCount is above zero.
		/// </summary>
		private void OnContentItemCreated( AbstractContentItemDefinition definition,
		                                          HorizontalContentPageItem contentItem ) {
			var bpmDefinition = (BPMDefinition)definition;
			var progressData = BpmData.Get( definition.ID );

			contentItem.name = definition.ID;

			var hasCompletedBpm = progressData.CompletedCount > 0;

			var numCollectedScrolls = progressData.ScrollsCount;
			var numScrolls = bpmDefinition.NumScrolls;
			var hasAllScrolls = numCollectedScrolls >= numScrolls;

			var numCompletedObjectives = progressData.ObjectivesCount;
			var numObjectives = bpmDefinition.Objectives.Count;
			var hasCompletedAllObjectives = numCompletedObjectives >= numObjectives;

			contentItem.SetStars( hasCompletedBpm, hasAllScrolls, hasCompletedAllObjectives );
			
			contentItem.Button.onClick.AddListener( () => {
				contentSelector.Deactivate();
				biblePlayModuleLauncher.Activate( null, definition );
			} );
			
			// A quest that needs a rank above the game's maximum is shown as coming soon; its
			// click listener is still added above.
			if(bpmDefinition.RequiredRank > gameDefinitions.MaximumRank) {
				contentItem.SetComingSoon("Locked Quest", definition.Name.Value);
			}
		}
	}
}
