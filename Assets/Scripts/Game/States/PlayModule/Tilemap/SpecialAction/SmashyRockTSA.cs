/*
 * Runs a hold-to-operate winch that acts on a smashy rock. Input is read in Update rather than
 * through the button callback: pressing the mouse on the bubble starts operating the winch, and
 * releasing stops it. When a key is assigned, the winch stays hidden and the bubble shows the hint
 * sprite until the key is picked up. Before that, a press only queues the CantMove action.
 */
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction
{
    public class SmashyRockTSA : TileSpecialAction
    {
        public SmashyRock TargetSmashyRock;
        public SmashyRockWinch Winch;
        public SmashyRockKey Key;
        public Sprite HintSprite;

        /// <summary>
        /// Holds a layer mask of bits, as returned by LayerMask.GetMask, not a layer index.
        /// </summary>
        private int defaultRaycastLayer; 

        protected override void Start()
        {
            base.Start();
            TSAType = SpecialActions.SmashyRock;

            if (TargetSmashyRock != null && Winch != null)
            {
                CreateContextSensitiveButton(Winch.transform, "SmashyRockBubble");
                TargetSmashyRock.SmashyRockWinch = Winch;
            }

            defaultRaycastLayer = LayerMask.GetMask("RaycastUI");
        }

        protected override void CreateContextSensitiveButton(Transform parent, string bubbleName)
        {
            base.CreateContextSensitiveButton(parent, bubbleName);

            if (Key != null)
            {
                Button.IconSprite = HintSprite;
                Winch.MeshRenderer.enabled = false;
                // Restores the normal icon once the key is picked up.
                Key.OnPickUpEvent += delegate { Button.IconSprite = IconSprite; };
            }
        }

        protected override void Update()
        {
            // Returning before base.Update keeps the finished button hidden, since base.Update
            // would show it again whenever the player stands on this grid.
            if (TargetSmashyRock.IsFinished)
            {
                Button.gameObject.SetActive(false);
                return;
            }

            base.Update();


            // base.Update activates the button only while the player is on this action's grid, so
            // clicks are handled only there.
            if (Button == null || !Button.isActiveAndEnabled)
            {
                return;
            }

            if (Key != null)
            {
                // The mesh-enabled check makes the reveal, particles and fade run once, on the
                // first frame after pickup.
                if (Key.HasPickedUp && !Winch.MeshRenderer.enabled)
                {
                    Winch.MeshRenderer.enabled = true;
                    Winch.ParticleSystem.Play();

                    if (Key.PickupIcon != null)
                    {
                        Key.PickupIcon.FadeOut();
                    }
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // Only colliders on the RaycastUI layer within 50 units count as hits.
                if (!Physics.Raycast(ray, out hit, 50f, defaultRaycastLayer))
                {
                    return;
                }

                // The hit collider sits on a child of the button object, so its parent is compared
                // with the button.
                if (Button.gameObject != hit.collider.gameObject.transform.parent.gameObject)
                {
                    return;
                }

                if (Key != null && !Key.HasPickedUp)
                {
                    Player.QueueNewAction(PlayerController.PlayerActions.CantMove);
                    return;
                }

                Player.OperateWinch(TargetSmashyRock);
                Button.UserHoldingIcon();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Releasing stops the winch only when a press could have started it, that is, with
                // no key or after pickup.
                if (Key == null || Key.HasPickedUp)
                {
                    Player.StopOperatingWinch();
                    Button.UserReleasingIcon();
                }
            }
        }
    }
}
