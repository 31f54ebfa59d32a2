/*
 * Wires the debug menu once, when Unity calls Start: each control is found by child name under
 * this object's transform and given click handlers for camera culling masks, quality level, two
 * post-processing effects on the main camera, player cheats, level skipping, mission completion,
 * cutscene skipping and closing the menu. Most handlers reach game systems through the BPMManager
 * singleton. Handlers passed as method groups are bound to the objects that exist at Start, while
 * lambdas look up their targets on each click.
 */
using System.Linq;
using Assets.Scripts.Engine.Events;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using CinemaDirector;
using UnityEngine.Serialization;
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.States.PlayModule.System
{
	/// <summary>
	/// Wires the debug menu buttons by child name; a button whose child is missing is left unwired.
	/// </summary>
	public class BPMDebugMenu: MonoBehaviour
	{
		private float debugTimer;
		
		private void Start()
		{
			// FindChild gives null for a missing child, so the later GetComponent call needs every
			// named child to exist; the null check only covers a child with no Button.
			Button cullingMaskDefButton = transform.FindChild("CullingMaskDefault").GetComponent<Button>();
			if ( cullingMaskDefButton != null )
			{
				// The method group binds to the CameraManager instance current at Start, so a
				// camera manager created later is not the one these buttons act on.
				cullingMaskDefButton.onClick.AddListener(BPMManager.Instance.CameraManager.ResetCullingMask);
			}
			
			Button cullingMaskRoamButton = transform.FindChild("CullingMaskRoaming").GetComponent<Button>();
			if ( cullingMaskRoamButton != null )
			{
				cullingMaskRoamButton.onClick.AddListener(BPMManager.Instance.CameraManager.RoamingCullingMasks);
			}

			Button graphicQualityDecreaseButton = transform.FindChild("GraphicQualityDecrease").GetComponent<Button>();
			if ( graphicQualityDecreaseButton != null )
			{
				// Each click moves Unity's global quality level by one step, which affects every
				// camera, not just this level's.
				graphicQualityDecreaseButton.onClick.AddListener( QualitySettings.DecreaseLevel );
			}
			
			Button graphicQualityIncreaseButton = transform.FindChild("GraphicQualityIncrease").GetComponent<Button>();
			if ( graphicQualityIncreaseButton != null )
			{
				graphicQualityIncreaseButton.onClick.AddListener( QualitySettings.IncreaseLevel );
			}
			
			Button postProcessingDoFButton = transform.FindChild("PostProcessingDoF").GetComponent<Button>();
			// Unity's bool conversion of the component is false for a missing or destroyed Button,
			// matching the null checks used for the other buttons.
			if( postProcessingDoFButton )
			{
				postProcessingDoFButton.onClick.AddListener( () =>
                                                            {
                                                                // The effect is looked up on each click, so a main
                                                                // camera swapped after Start is still found; a
                                                                // camera without this component makes the click do
                                                                // nothing.
                                                                DepthOfFieldScatter depthOfField = BPMManager.Instance.CameraManager.MainCamera.GetComponent<DepthOfFieldScatter>();
                                                                if ( depthOfField != null )
                                                                {
                                                                    // Each click flips the current state, so two clicks
                                                                    // put the effect back as it was.
                                                                    depthOfField.enabled = !depthOfField.enabled;
                                                                }                                                                
                                                            });
			}
						
			Button postProcessingBloomButton = transform.FindChild("PostProcessingBloom").GetComponent<Button>();
			if( postProcessingBloomButton )
			{
				postProcessingBloomButton.onClick.AddListener( () =>
				                                             {
					// The same per-click lookup and toggle as the depth-of-field button, applied
					// to the bloom effect.
					FastBloom fastBloom = BPMManager.Instance.CameraManager.MainCamera.GetComponent<FastBloom>();
					if ( fastBloom != null )
					{
						fastBloom.enabled = !fastBloom.enabled;
					}                                                                
                                                             });
			}

			Button cheatRespawnButton = transform.FindChild("CheatRespawn").GetComponent<Button>();
			if ( cheatRespawnButton != null )
			{
				// The player is read once here, so these buttons act on the player that existed
				// when the menu started.
				cheatRespawnButton.onClick.AddListener(BPMManager.Instance.Player.Respawn);
			}
			
			Button cheatSuicideButton = transform.FindChild("CheatSuicide").GetComponent<Button>();
			if ( cheatSuicideButton != null )
			{
				// Bound to the same player instance as the respawn button, so pressing suicide
				// then respawn acts on one object.
				cheatSuicideButton.onClick.AddListener(BPMManager.Instance.Player.Dead);
			}
			
			Button cheatNextButton = transform.FindChild("CheatNext").GetComponent<Button>();
			if ( cheatNextButton != null )
			{
				cheatNextButton.onClick.AddListener( () =>
                                                   {
					                                   // Skips ahead by asking the first end-of-game area
					                                   // found to load the next level; nothing happens in a
					                                   // level without one.
					                                   var gameArea = FindObjectOfType<EndGameArea>();
					                                   if (gameArea != null)
					                                   {
						                                   gameArea.GoNextLevel();
					                                   }
				                                   });
			}
			
			Button cheatFinishButton = transform.FindChild("CheatFinish").GetComponent<Button>();
			if ( cheatFinishButton != null )
			{
				// Runs the full completion path, including the unload callback and analytics.
				cheatFinishButton.onClick.AddListener( PlayModuleAccessor.Get.MissionOver );
			}
			
			Button cheatSkipCutsceneButton = transform.FindChild("CheatSkipCutscene").GetComponent<Button>();
			if ( cheatSkipCutsceneButton != null )
			{
				cheatSkipCutsceneButton.onClick.AddListener
				( 
					() =>
					{
						// The search runs at click time, so cutscenes created after Start are
						// included, but Unity returns only active objects, so inactive cutscenes
						// are not skipped.
						CutsceneInputController[] cutscenes = FindObjectsOfType<CutsceneInputController>();
						// Only cutscenes marked skippable are skipped.
						cutscenes.Where( c => c.Skippable ).ForEach( c => c.SkipCutscene() );
					}
				);
			}
			
			Button closeMenuButton = transform.FindChild("CloseMenu").GetComponent<Button>();
			if ( closeMenuButton != null )
			{
				closeMenuButton.onClick.AddListener( () =>
                                                   {
					                                   // Only the menu object is deactivated; the listeners
					                                   // stay attached, so reactivating it gives working
					                                   // buttons without Start running again.
					                                   gameObject.SetActive( false );
				                                   });
			}
		}

		public void ManualUpdate()
		{

		}
	}
}
