/*
 * Base component whose empty virtual trigger handlers subclasses override. Unity calls them on
 * trigger enter and exit.
 */
using UnityEngine;

namespace Assets.Scripts.Game.States.PlayModule.Narrative
{
    public abstract class AbstractNarrative : MonoBehaviour
    {
        protected virtual void OnTriggerEnter(Collider other)
        {
            
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            
        }
    }
}
