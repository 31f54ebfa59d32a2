using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Elements
{
    // 
    // The sizing of the post on the vertical layout groups doesn't resize it fast enough.
    // Even when I did update the layout through code, it was a frame delayed.
    // 
    // Using this class, we resize the element to whatever the maximum preferred is
    // between the two vertical layout groups.
    // 
    // Hopefully this reduces any other UI resize errors.
    public class PostListFitter : MonoBehaviour
    {
        public LayoutElement LayoutElement;

        public VerticalLayoutGroup LeftPosts;
        public VerticalLayoutGroup RightPosts;

        private void Start()
        {
            UpdateHeight();
        }

        private void LateUpdate()
        {
            UpdateHeight();
        }

        private void UpdateHeight()
        {
            // Only the left column is checked for children; an empty left column sets the height
            // to zero whatever the right column holds.
            if (LeftPosts.transform.childCount == 0)
            {
                LayoutElement.preferredHeight = 0f;
            }
            else
            {
                // Takes the taller column so the container fits both. Running every LateUpdate
                // keeps it from lagging a frame behind layout changes.
                LayoutElement.preferredHeight = Mathf.Max(LeftPosts.preferredHeight, RightPosts.preferredHeight);
            }
        }
    }
}
