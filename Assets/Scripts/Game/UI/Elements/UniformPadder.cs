/*
 * Pushes this element outward past its parent by the same margin on every side, set through the
 * anchors of its RectTransform. A coroutine first waits until the parent has a positive width. It
 * then asks scaleConstraint for a margin size based on scaleFraction.
 */
using UnityEngine;
using System.Collections;

using Assets.Scripts.Engine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    /// <summary>
    /// Element which stretches itself by a constant local units using the
    /// anchors of its Rect Transform.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    class UniformPadder : MonoBehaviour
    {
        [SerializeField]
        float scaleFraction;

        [SerializeField]
        ScaleConstraint scaleConstraint;
		
		void Start()
		{
            StartCoroutine(PadElement());
        }

        IEnumerator PadElement()
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            Rect parentRect = transform.parent.GetComponent<RectTransform>().rect;

            while (parentRect.width <= 0) // if our parent UI Element isn't ready yet
            {
                yield return new WaitForEndOfFrame();
                parentRect = transform.parent.GetComponent<RectTransform>().rect;
            }

            Rect relativeRect = scaleConstraint.GetRelativeRect(parentRect);
            float scaleSize = scaleConstraint.GetScaleFactor(relativeRect, scaleFraction);

            // Dividing by each parent dimension turns one margin into anchor fractions. With a
            // margin of 20, a parent 400 wide gives 0.05 and a parent 200 tall gives 0.1. Either
            // way the edges extend 20 units on each side.
            float xScale = scaleSize / parentRect.width;
            float yScale = scaleSize / parentRect.height;

            rectTransform.anchorMin = new Vector2(-xScale, -yScale);
            rectTransform.anchorMax = new Vector2(1 + xScale, 1 + yScale);
		}
    }
}
