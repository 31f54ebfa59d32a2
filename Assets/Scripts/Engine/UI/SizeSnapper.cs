using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Scripts.Engine.UI
{
    /// <summary>
    /// Snaps a RectTransform's sizeDelta every frame, in edit mode too, to the largest whole
    /// multiple of a step size not above a fraction of the parent's width and height. Start caches
    /// both transforms and rejects a zero sizeDelta with an exception.
    /// </summary>
    [ExecuteInEditMode]
    internal class SizeSnapper : MonoBehaviour
    {
        private RectTransform rectTransform;
        private RectTransform parentRectTransform;

        [SerializeField]
        private float widthMultiple = 100;

        [SerializeField]
        private float heightMultiple = 100;

        [SerializeField]
        private float widthFraction = 50;

        [SerializeField]
        private float heightFraction = 50;

        public void Start()
        {
            rectTransform = (RectTransform) transform;
            parentRectTransform = (RectTransform)transform.parent;

            if (rectTransform.sizeDelta==Vector2.zero)
            {
                throw new Exception("objects with size snapper must not use custom anchors");
            }
        }

        // Update is called once per frame
        public void Update()
        {
            var parentWidth = parentRectTransform.rect.width;
            var parentHeight = parentRectTransform.rect.height;

            // The fractions multiply the parent size directly, so 0.5 means half the parent.
            var idealWidth = widthFraction*parentWidth;
            var idealHeight = heightFraction*parentHeight;

            // The int cast truncates; e.g. a 450-wide parent at 0.5 gives 225 / 100 = 2, so the
            // width snaps to 200, and a size below one multiple snaps to 0.
            var nWidthMultiples = (int)(idealWidth/widthMultiple);
            var nHeightMultiples = (int)(idealHeight/heightMultiple);

            var snappedWidth = nWidthMultiples*widthMultiple;
            var snappedHeight = nHeightMultiples*heightMultiple;


            rectTransform.sizeDelta = new Vector2(snappedWidth, snappedHeight);
        }
    }
}
