/*
 * Base for components that size layout from one reference length. The serialized ScaleConstraint
 * picks that length: a screen edge, a parent RectTransform edge, or the shorter edge of either.
 */
using Assets.Scripts.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
	public abstract class AbstractDimensionSetter : MonoBehaviour
	{
        [SerializeField]
        private ScaleConstraint scaleConstraint;

	    protected AbstractDimensionSetter()
	    {
			
	    }

        public float GetConstrainedLength()
        {
            // Stays 0 for any ScaleConstraint value not handled below.
            float constraint = 0;
            switch (scaleConstraint)
            {
                case ScaleConstraint.ScreenHeight:
                    constraint = Screen.height;
                    break;

                case ScaleConstraint.ScreenWidth:
                    constraint = Screen.width;
                    break;

                case ScaleConstraint.ShortestScreenEdge:
                    // On a 1920×1080 screen this gives 1080.
                    constraint = Mathf.Min(Screen.width, Screen.height);
                    break;

                case ScaleConstraint.ParentHeight:
                    // Mathf.Min with a single argument returns it, so this is the parent's height;
                    // the parent must carry a RectTransform.
                    constraint = Mathf.Min(transform.parent.GetComponent<RectTransform>().rect.height);
                    break;

                case ScaleConstraint.ParentWidth:
                    constraint = Mathf.Min(transform.parent.GetComponent<RectTransform>().rect.width);
                    break;

                case ScaleConstraint.ShortestParentEdge:
                    var parentRect = transform.parent.GetComponent<RectTransform>().rect;
                    constraint = Mathf.Min(parentRect.width, parentRect.height);
                    break;

            }

            return constraint;
        }
	}

}
