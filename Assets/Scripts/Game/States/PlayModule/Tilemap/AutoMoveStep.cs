/*
 * One planned move: the waypoint to reach, plus the speed, action and interruptibility copied from
 * its path animation. Flicking reads and writes the goal waypoint's IsNextTarget, so the flag
 * lives on the waypoint, not the step.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap
{
    public class AutoMoveStep
    {
        public WayPoint Goal;
        public PlayerController.PlayerSpeed Speed;
        public PlayerController.PlayerActions Action;
        public bool IsInterruptable;

        public bool Flicking
        {
            get { return Goal.IsNextTarget; }
            set
            {
                Goal.IsNextTarget = value;
            }
        }

        public AutoMoveStep(WayPoint goal, PlayerController.PlayerSpeed speed, PlayerController.PlayerActions action, bool isInterruptable)
        {
            Goal = goal;
            Speed = speed;
            Action = action;
            IsInterruptable = isInterruptable;
        }
    }
}
