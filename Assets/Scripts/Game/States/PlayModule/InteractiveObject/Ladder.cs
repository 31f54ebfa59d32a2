/*
 * Describes a ladder by its two disembark points and the player direction at each one. Positions
 * and facing are read live from the transforms, and FromPosition and ToPosition hold whatever
 * endpoints another caller sets.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.Tilemap;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class Ladder : MonoBehaviour
    {
        [SerializeField] private Transform DisembarkA;
        [SerializeField] private PlayerController.Directions DirectionA;
        [SerializeField] private Transform DisembarkB;
        [SerializeField] private PlayerController.Directions DirectionB;
        public float AnimationDistanceMultiplier = 1f;

        public Vector3 FromPosition { get; set; }

        public Vector3 ToPosition { get; set; }

        public Vector3 LadderFacingDirection
        {
            get
            {
                // Facing is taken from A's forward axis alone, so the orientation of B has no
                // effect on it.
                return this.DisembarkA.forward;
            }
        }

        public Vector3 LadderPositionA
        {
            get
            {
                return this.DisembarkA.position;
            }
        }

        public PlayerController.Directions TileADirection
        {
            get
            {
                return this.DirectionA;
            }
        }

        public Vector3 LadderPositionB
        {
            get
            {
                return this.DisembarkB.position;
            }
        }

        public PlayerController.Directions TileBDirection
        {
            get
            {
                return this.DirectionB;
            }
        }
    }
}
