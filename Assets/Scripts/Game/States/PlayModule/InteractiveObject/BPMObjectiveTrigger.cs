/*
 * Reports its objective once, the first time any collider enters its trigger. Later entries are
 * ignored, and an empty objective still uses up that single entry.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.InteractiveObject
{
    public class BPMObjectiveTrigger : MonoBehaviour
    {
        [SerializeField]
        private string objective;

        private bool triggered=false;
    

        void OnTriggerEnter(Collider other)
        {
            if (!triggered)
            {
                triggered=true;
                if (!string.IsNullOrEmpty(this.objective))
                {
                    PlayModuleAccessor.Get.ActionCompleted(objective);
                }            
            }
        }
    }
}
