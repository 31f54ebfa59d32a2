/*
 * Sets the padding and spacing of a horizontal or vertical layout group as fractions of a size
 * chosen by scaleConstraint. Start caches the layout group and starts a coroutine that waits until
 * this object's rect has a positive width. It then computes every value once and writes them to
 * the group, so later size changes are not followed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(HorizontalOrVerticalLayoutGroup))]
    public class FractionalLayoutGroupPadder : MonoBehaviour
    {
        [SerializeField]
        private ScaleConstraint scaleConstraint;

        [SerializeField]
        private float paddingLeftFraction;

        [SerializeField]
        private float paddingRightFraction;

        [SerializeField]
        private float paddingTopFraction;

        [SerializeField]
        private float paddingBottomFraction;

        [SerializeField]
        private float spacingFraction;


        private HorizontalOrVerticalLayoutGroup layoutGroup;

        private void Start()
        {
            layoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup>();
            StartCoroutine(PadElement());
        }

        private IEnumerator PadElement()
        {
            var rectTransform = (RectTransform) transform;

            // we are skipping one to let it become active and its size update.
            var rect = rectTransform.rect;
            // Waits one end of frame at a time for as long as the width stays at or below zero,
            // which can be indefinitely.
            while (rect.width <= 0)
            {
                yield return new WaitForEndOfFrame();
                rect = rectTransform.rect;
            }
            // Parent-based constraints here measure this object's own rect, not its parent's;
            // screen-based ones use the screen size.
            var relativeRect = scaleConstraint.GetRelativeRect(rect);

            // The int cast truncates; e.g. a 300x200 rect with ShortestParentEdge and 0.1 gives
            // 20, and 0.105 gives 21.
            layoutGroup.padding.top =
                (int) scaleConstraint.GetScaleFactor(relativeRect, paddingTopFraction);
            layoutGroup.padding.bottom =
                (int) scaleConstraint.GetScaleFactor(relativeRect, paddingBottomFraction);
            layoutGroup.padding.left =
                (int) scaleConstraint.GetScaleFactor(relativeRect, paddingLeftFraction);
            layoutGroup.padding.right =
                (int) scaleConstraint.GetScaleFactor(relativeRect, paddingRightFraction);

            // Spacing is also truncated to a whole number before it is stored.
            layoutGroup.spacing = (int) scaleConstraint.GetScaleFactor(relativeRect, spacingFraction);
        }
    }
}
