/*
 * Ties a tile to an interactable object. When the bubble button is pressed, the player interacts
 * with the object and the button is removed.
 */
using Assets.Scripts.Game.States.PlayModule.InteractiveObject;
using Assets.Scripts.Game.States.PlayModule.System;
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Tilemap.SpecialAction
{
    public class InteractableObjectsTSA : TileSpecialAction
    {
        public InteractableObject interactableObject;

        protected override void Start()
        {
            base.Start();
            TSAType = SpecialActions.InteractableObject;

            // No bubble is created when the object's objective is already complete.
            if (interactableObject != null && !PlayModuleAccessor.Get.TestActionComplete(interactableObject.objective))
            {
                CreateContextSensitiveButton(interactableObject.transform, "LadderBubble");
            }
        }

        protected override void PerformAction(Transform parent)
        {
            if (Player==null || Tilemap == null)
            {
                return;
            }

            Player.Interact(interactableObject);


            Destroy(Button.gameObject);
            // Clearing Button stops the base Update from toggling the destroyed button.
            Button = null;
        }
    }
}
