/*
 * Chooses and runs automatic movement plans for the player. RebuildPlans asks PathFinding for
 * candidate plans from the player's current grid and keeps the first plan of each kind. That gives
 * one unflipped and one flipped plan from the three priority lists, and one of each from the
 * steady list. ChangePlan makes one plan current and hands out its steps one at a time as
 * CurrentStep. The bottom sensor advances to the next step when the player lands on the step's
 * goal, whose target flag stays raised while the step is pending.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.States.PlayModule.UI;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class AutoMovePlanner
    {
        public enum AutoMoves { PerformAction, AutoLeft, AutoRight, AutoJump, LandingRoll }

        private const float RAYCAST_DISTANCE = 50f;
        private const string CONTEXT_BUBBLE_LAYER_NAME = "RaycastUI";

        /// <summary>
        /// Position of the tile under the last Air waypoint touched; it starts at the player's
        /// position at construction.
        /// </summary>
        public Vector3 LastLandingTilePosition { get; private set; }
        public AutoMoveStep CurrentStep { get; private set; }
        private readonly PlayerController player;
        private readonly Tilemap tilemap;
        private readonly Camera mainCamera;

        private AutoMovePlan currentPlan;
        private AutoMovePlan leftSidePlan;
        private AutoMovePlan rightSidePlan;
        private AutoMovePlan steadyLeftPlan;
        private AutoMovePlan steadyRightPlan;

        private readonly int defaultRaycastLayer;

        public AutoMovePlanner(PlayerController player)
        {
            this.player = player;
            tilemap = BPMManager.Instance.Tilemap;
            mainCamera = BPMManager.Instance.CameraManager.MainCamera.camera;
            // Steps advance only through this sensor event, so a step completes when the player
            // touches its goal waypoint.
            player.BottomSensor.OnTriggerEnterEvent += HandleBottomSensorEnter;
            LastLandingTilePosition = player.transform.position;
            defaultRaycastLayer = LayerMask.GetMask(CONTEXT_BUBBLE_LAYER_NAME);
        }

        private void HandleBottomSensorEnter(Collider collider)
        {
            var enter = collider.transform.parent.gameObject.GetComponent<WayPoint>();
            if (enter == null)
            {
                return;
            }
            if (enter.WayPointType == WayPoint.WayPointTypes.Air)
            {
                LastLandingTilePosition = enter.ParentTile.transform.position;
            }
            // Reaching the current goal clears its target flag and pops the next step, skipping
            // any goal already touched; once the plan runs out, CurrentStep becomes null.
            if (CurrentStep != null && enter == CurrentStep.Goal)
            {
                CurrentStep.Flicking = false;
                CurrentStep = GetNextValidStep();
            }
        }

        public void RebuildPlans()
        {
            // Lists are concatenated in priority order, so a plan from AutoMovePriorityList beats
            // High, which beats Low, and index 0 of the result is kept. The last argument asks for
            // mirrored plans, which become the right-side and steady-right candidates.
            var leftSidePlans = PathFinding.GetMovePlans(PathFinding.AutoMoveListData.AutoMovePriorityList, tilemap.CurrentMap, player.CurrentGrid, false);
            leftSidePlans.AddRange(PathFinding.GetMovePlans(PathFinding.AutoMoveListData.HighPriorityList, tilemap.CurrentMap, player.CurrentGrid, false));
            leftSidePlans.AddRange(PathFinding.GetMovePlans(PathFinding.AutoMoveListData.LowPriorityList, tilemap.CurrentMap, player.CurrentGrid, false));
            var rightSidePlans = PathFinding.GetMovePlans(PathFinding.AutoMoveListData.AutoMovePriorityList, tilemap.CurrentMap, player.CurrentGrid, true);
            rightSidePlans.AddRange(PathFinding.GetMovePlans(PathFinding.AutoMoveListData.HighPriorityList, tilemap.CurrentMap, player.CurrentGrid, true));
            rightSidePlans.AddRange(PathFinding.GetMovePlans(PathFinding.AutoMoveListData.LowPriorityList, tilemap.CurrentMap, player.CurrentGrid, true));
            var steadies = PathFinding.GetMovePlans(PathFinding.AutoMoveListData.SteadyList, tilemap.CurrentMap, player.CurrentGrid, false);
            var flippedSteadies = PathFinding.GetMovePlans(PathFinding.AutoMoveListData.SteadyList, tilemap.CurrentMap, player.CurrentGrid, true);
            leftSidePlan = leftSidePlans.Count > 0 ? leftSidePlans[0] : null;
            rightSidePlan = rightSidePlans.Count > 0 ? rightSidePlans[0] : null;
            steadyLeftPlan = steadies.Count > 0 ? steadies[0] : null;
            steadyRightPlan = flippedSteadies.Count > 0 ? flippedSteadies[0] : null;
        }

        public bool DoLeftSidePlan()
        {
            return ChangePlan(leftSidePlan);
        }

        public bool DoRightSidePlan()
        {
            return ChangePlan(rightSidePlan);
        }

        public bool DoSteadyPlan(bool facingRight)
        {
            return ChangePlan(facingRight ? steadyRightPlan : steadyLeftPlan);
        }

        /// <summary>
        /// Returns whether the plan is current after the call. Null fails, and the current plan
        /// succeeds without change. A step that is not interruptable blocks the switch. Otherwise
        /// the old plan is disposed (steps cleared, button destroyed) and the new plan's first
        /// not-yet-reached step becomes current.
        /// </summary>
        public bool ChangePlan(AutoMovePlan plan)
        {
            if (plan == null)
            {
                return false;
            }
            if (currentPlan == plan)
            {
                return true;
            }
            if (CurrentStep != null && !CurrentStep.IsInterruptable)
            {
                return false;
            }
            if (currentPlan != null)
            {
                currentPlan.Dispose();
            }
            currentPlan = plan;
            if (CurrentStep != null)
            {
                CurrentStep.Flicking = false;
            }
            CurrentStep = GetNextValidStep();
            return true;
        }

        /// <summary>
        /// Pops steps until one whose goal the player is not already touching. Example: with steps
        /// A, B, C and the player standing on A, it pops A, finds A among the contacts and
        /// recurses, returning B. The remaining contacts are then compared against B, because the
        /// lambda rewrites the captured step.
        /// </summary>
        private AutoMoveStep GetNextValidStep()
        {
            if (currentPlan == null)
            {
                return null;
            }
            var step = currentPlan.PopStep();
            if (step == null)
            {
                return null;
            }
            player.BottomSensor.ContactList.ForEach(collider =>
            {
                if (collider == null)
                {
                    return;
                }
                var reached = collider.transform.parent.gameObject.GetComponent<WayPoint>();
                if (reached != null && reached == step.Goal)
                {
                    step = GetNextValidStep();
                }
            });
            if (step != null)
            {
                step.Flicking = true;
            }
            return step;
        }

        /// <summary>
        /// Casts from a screen point up to 50 units against the RaycastUI layer only, then triggers
        /// the ContextSensitiveButton on the hit collider's parent, if there is one.
        /// </summary>
        public void PerformAction(Vector3 position)
        {
            var ray = mainCamera.ScreenPointToRay(position);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit, RAYCAST_DISTANCE, defaultRaycastLayer))
            {
                return;
            }
            var button = hit.collider.gameObject.transform.parent.gameObject.GetComponent<ContextSensitiveButton>();
            if (button != null)
            {
                button.PerformAction();
            }
        }

        public void ClearCurrentStep()
        {
            if (CurrentStep == null)
            {
                return;
            }
            CurrentStep.Flicking = false;
            CurrentStep = null;
        }

        /// <summary>
        /// Drops the current plan without Dispose, then builds fresh candidates for the player's
        /// current grid.
        /// </summary>
        public void Clear()
        {
            ClearCurrentStep();
            currentPlan = null;
            RebuildPlans();
        }
    }
}
