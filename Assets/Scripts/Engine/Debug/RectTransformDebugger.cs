/*
 * On Start, casts this object's transform to RectTransform. The cast yields null for a plain
 * Transform.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Debug
{
    public class RectTransformDebugger : MonoBehaviour
    {
        void Start()
        {
            RectTransform rectTransform = transform as RectTransform;

            if (rectTransform != null)
            {
            }
        }
    }
}
