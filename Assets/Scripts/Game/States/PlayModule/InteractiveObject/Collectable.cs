/*
 * Links a pickup to a scroll slot. Start hides the object if its index was already collected, and
 * the Pickup's event records the index as collected when the item is picked up.
 */
using UnityEngine;
using Assets.Scripts.Game.States.PlayModule.Character.Player;
using Assets.Scripts.Game.States.PlayModule.UI;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    [RequireComponent(typeof(Pickup))]
    public class Collectable : MonoBehaviour
    {
        [SerializeField]
        int collectableIndex = -1;

        void Start()
        {
            if(PlayModuleAccessor.Get.TestScrollCollected(collectableIndex))
            {
                this.gameObject.SetActive(false);
            }

            // The subscription is made even when the object was deactivated just above.
            this.GetComponent<Pickup>().OnPickUpEvent += this.Collect;
        }

        public void Collect()
        {
            PlayModuleAccessor.Get.CollectScroll(this.collectableIndex);
        }
    }

}
