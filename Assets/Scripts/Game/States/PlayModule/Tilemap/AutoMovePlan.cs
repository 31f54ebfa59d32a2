/*
 * Holds an ordered queue of movement steps toward waypoints, consumed from the front by PopStep.
 * It can also place a context-sensitive button at the waypoint that matches the plan's target
 * type. Tapping that button asks the player's planner to switch to this plan. Dispose empties the
 * queue and destroys the button.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.States.PlayModule.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class AutoMovePlan
    {
        public readonly List<AutoMoveStep> steps;
        public ContextSensitiveButton Button { get; private set; }
        public string ContextBubbleIcon { get; set; }

        public bool IsEmpty
        {
            get { return steps.Count <= 0; }
        }
        private readonly WayPoint.WayPointTypes targetWaypointType;

        public AutoMovePlan(WayPoint.WayPointTypes wayPointType = WayPoint.WayPointTypes.Air , bool isFlipped = false)
        {
            steps = new List<AutoMoveStep>();
            // A flipped plan mirrors the target's side, so EdgeLeft and EdgeRight swap, as do
            // GrabLeft and GrabRight; other types are kept.
            if (isFlipped)
            {
                switch (wayPointType)
                {
                    case WayPoint.WayPointTypes.EdgeLeft:
                        wayPointType = WayPoint.WayPointTypes.EdgeRight;
                        break;
                    case WayPoint.WayPointTypes.EdgeRight:
                        wayPointType = WayPoint.WayPointTypes.EdgeLeft;
                        break;
                    case WayPoint.WayPointTypes.GrabLeft:
                        wayPointType = WayPoint.WayPointTypes.GrabRight;
                        break;
                    case WayPoint.WayPointTypes.GrabRight:
                        wayPointType = WayPoint.WayPointTypes.GrabLeft;
                        break;
                }
            }
            targetWaypointType = wayPointType;
        }

        public void CreateContextSensitiveButton()
        {
            if (steps.Count <= 0)
            {
                return;
            }

            // Any earlier button is destroyed before searching, so a plan keeps at most one live
            // button.
            if (Button != null)
            {
                Object.Destroy(Button.gameObject);
            }
            foreach (var step in steps)
            {
                // The button goes on the first step whose goal has the target type; later matches
                // are ignored.
                if (step.Goal.WayPointType == targetWaypointType)
                {
                    Button = ContextSensitiveButton.Instantiate(step.Goal.transform, targetWaypointType.ToString());
                    Button.transform.position = step.Goal.transform.position;
                    // The callback passes this plan itself, so if it is already current,
                    // ChangePlan returns true without restarting it.
                    Button.Callback = parent =>
                    {
                        var player = BPMManager.Instance.Player;
                        player.AutoMovePlanner.ChangePlan(this);
                    };
                    break;
                }
            }
        }

        public void AddStep(WayPoint goal, PathAnimation animation)
        {
            steps.Add(new AutoMoveStep(goal, animation.Speed, animation.Action, animation.IsInterruptable));
        }

        /// <summary>
        /// Removes each step as it returns it, so a plan's steps can only be walked once; an empty
        /// plan gives null.
        /// </summary>
        public AutoMoveStep PopStep()
        {
            if (IsEmpty)
            {
                return null;
            }
            var step = steps[0];
            steps.RemoveAt(0);
            return step;
        }

        public void Dispose()
        {
            steps.Clear();
            if (Button != null)
            {
                Object.Destroy(Button.gameObject);
            }
            Button = null;
        }
    }
}
