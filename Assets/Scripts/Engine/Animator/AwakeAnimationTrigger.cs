/*
 * On Awake, sets the serialized trigger on the Animator, which RequireComponent guarantees exists
 * on the same game object.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Animator
{
    [RequireComponent(typeof(UnityEngine.Animator))]
    public class AwakeAnimationTrigger : MonoBehaviour
    {
        [SerializeField]
        string trigger;

        public void Awake()
        {
            UnityEngine.Animator ani = GetComponent<UnityEngine.Animator>();
            ani.SetTrigger(trigger);
        }
    }
}
