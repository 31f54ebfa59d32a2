/*
 * Carries the Zipline that a player action receives in its start arguments; only the constructor
 * sets it.
 */
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Character.Player.PlayerActions
{
    public class PlayerActionZiplineArgs : PlayerActionArgs
    {
        public Zipline Zipline { get; private set; }


        public PlayerActionZiplineArgs(Zipline zipline)
        {
            Zipline = zipline;
        }
    }
}
