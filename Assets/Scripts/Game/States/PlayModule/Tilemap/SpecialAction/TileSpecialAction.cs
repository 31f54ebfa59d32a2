/*
 * Base class for actions bound to a tile. Start caches the tilemap, the player and the tile's
 * grid, which subclasses use after calling base.Start. CreateContextSensitiveButton spawns a
 * hidden bubble whose callback is PerformAction. Update then shows the bubble only while the
 * player stands on this grid, and counts the cooldown down. TryRun runs the action subject to that
 * cooldown and clears the player's current auto-move step.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.System;
using Assets.Scripts.Game.States.PlayModule.UI;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction
{
    public abstract class TileSpecialAction : MonoBehaviour
    {
        public enum SpecialActions
        {
            InstantTeleport,
            TentJump,
            ZiplineSwing,
            LadderClimb,
            SmashyRock,
            InteractableObject,
        }

        public ContextSensitiveButton.PinDirections PinDirection;
        public bool IsIconFlip;
        public float Cooldown = 1f;
        public Sprite IconSprite;
        public Transform PinLocation;

        protected Tilemap Tilemap;
        protected PlayerController Player;
        protected Grid Grid;
        protected ContextSensitiveButton Button;
        private float cooldownTimer;
        protected SpecialActions TSAType;

        public bool ButtonEnabled
        {
            // Reads Button directly, so a button must have been created first.
            get { return Button.isActiveAndEnabled; }
        }

        protected virtual void PerformAction(Transform parent)
        {
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
            Tilemap = BPMManager.Instance.Tilemap;
            Player = BPMManager.Instance.Player;
            // Grid comes from rounding this object's position to the nearest cell.
            Grid = new Grid(transform.position);
        }

        protected virtual void CreateContextSensitiveButton(Transform parent,string bubbleName)
        {
            Button = ContextSensitiveButton.Instantiate(parent, bubbleName);

            //set value to the button
            Button.Callback = PerformAction;
            Button.PinDirection = PinDirection;
            Button.IsIconFlip = IsIconFlip;
            if (IconSprite != null)
            {
                Button.IconSprite = IconSprite;
            }
            
            // When PinLocation is set, it overrides the button's spawned position.
            if (PinLocation != null)
            {
                Button.transform.position = PinLocation.position;
            }

            // The button starts hidden; Update decides its visibility each frame.
            Button.gameObject.SetActive(false);
        }

        protected virtual void Update()
        {
            if (cooldownTimer > 0)
            {
                cooldownTimer -= Time.deltaTime;
            }

            if (Button != null)
            {
                // Grid equality compares row, column and layer, so standing on the same cell of
                // another layer hides the button.
                Button.gameObject.SetActive(Player.CurrentGrid == Grid);
            }
        }

        public void TryRun()
        {
            // With Cooldown 1, a second call within a second of the first is ignored.
            if (cooldownTimer > 0)
            {
                return;
            }

            cooldownTimer = Cooldown;

            PerformAction(transform);

            BPMManager.Instance.Player.AutoMovePlanner.ClearCurrentStep();
        }
    }
}
