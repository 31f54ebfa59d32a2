/*
 * A listener object that can be attached to a target so that it hears from the target's position.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Audio
{
    [RequireComponent(typeof (AudioListener))]
    public class AudioGroup : MonoBehaviour
    {
        private void OnDestroy()
        {
        }

        public void Reset()
        {
            transform.SetParent(null);
        }

        /// <summary>
        /// With worldPositionStays false, the zeroed local pose is kept, so the group sits exactly
        /// at the target's origin.
        /// </summary>
        public void Follow(Transform target)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.SetParent(target, false);
        }
    }
}
