/*
 * Sizes and places an Image as one border strip inside its parent RectTransform. Start and end
 * points are fractions of the parent rect, and the thickness is a fraction of a parent dimension
 * chosen by scaleConstraint. Outside play mode in the editor, Setup runs on Start and again on
 * every Update; in play mode it runs once after an end-of-frame wait with the image hidden. Setup
 * sorts the edge into one of four branches, sets offsets and localScale for that branch, then pins
 * both anchors to the parent's bottom-left corner.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Engine.UI
{
    using System.Collections;

    [ExecuteInEditMode]
    internal class BorderStrip : MonoBehaviour
    {
        /// <summary>
        /// Fractions of the parent rect's width and height; (0,0) is the parent's bottom-left and
        /// (1,1) its top-right.
        /// </summary>
        public Vector2 startFraction;
        public Vector2 endFraction;
        /// <summary>
        /// Thickness as a fraction of the parent dimension picked by scaleConstraint.
        /// </summary>
        public float borderFraction;


        public bool applyCornerOffset = true;

        public ScaleConstraint scaleConstraint = ScaleConstraint.ShortestParentEdge;

        private Image image;

        // Use this for initialization
        public void Start()
        {
            image = GetComponent<Image>();
            // In the editor outside play mode Setup runs at once; in play mode it is deferred to
            // CallSetup.
            if (Application.isEditor && !Application.isPlaying)
            {
                Setup();
            }
            else
            {
                StartCoroutine(CallSetup());
            }
        }

        private IEnumerator CallSetup()
        {
            // The image stays hidden until Setup has run after the frame ends, so it is not drawn
            // before it has been sized.
            image.enabled = false;
            yield return new WaitForEndOfFrame();
            Setup();
            image.enabled = true;
        }

        public void Setup()
        {
            var rectTransform = (RectTransform) transform;
            var parentRectTransform = (RectTransform) transform.parent;
            var parentRect = parentRectTransform.rect;

            var edgeVec = endFraction - startFraction;
            // axisAligned is true for any nonzero edge vector, so it only rules out start == end.
            // The first branch takes any nonzero edge with y <= 0 whatever its x, because it is
            // checked first; the second takes nonzero edges with y > 0 and x <= 0; diagonal needs
            // both components positive; a zero vector goes to the last branch.
            var axisAligned = edgeVec.sqrMagnitude > 0;
            var vertical = axisAligned && edgeVec.y <= 0;
            var horizontal = axisAligned && edgeVec.x <= 0;
            var diagonal = edgeVec.x > 0 && edgeVec.y > 0;
            var sprite = GetComponent<Image>().sprite;
            // The sprite's height is the major scale only in the first branch; every other branch
            // uses its width.
            var spriteMajorScale = vertical ? sprite.textureRect.height : sprite.textureRect.width;
            var spriteMinorScale = vertical ? sprite.textureRect.width : sprite.textureRect.height;

            var scaledStartVec = new Vector2(parentRect.width*startFraction.x, parentRect.height*startFraction.y);
            var scaledEndVec = new Vector2(parentRect.width*endFraction.x, parentRect.height*endFraction.y);
            float parentConstrained;
            // Only ParentWidth and ParentHeight are handled directly; every other value,
            // screen-based ones included, uses the shorter parent edge.
            switch (scaleConstraint)
            {
                case ScaleConstraint.ParentWidth:
                    parentConstrained = parentRect.width;
                    break;
                case ScaleConstraint.ParentHeight:
                    parentConstrained = parentRect.height;
                    break;
                case ScaleConstraint.ShortestParentEdge:
                default:
                    parentConstrained = Mathf.Min(parentRect.width, parentRect.height);
                    break;
            }

            // E.g. an 800x600 parent with ShortestParentEdge and borderFraction 0.05 gives 0.05 *
            // 600 = 30.
            var borderSize = borderFraction*parentConstrained;


            var halfBorder = borderSize*0.5f;
            // The sprite's major dimension is scaled to the border thickness: 30 / 60 = 0.5 for a
            // 60-pixel major side.
            var borderScaleFactor = borderSize/spriteMajorScale;
            var halfMinorScale = spriteMajorScale*0.5f;

            var centerPos = Vector3.Lerp(scaledStartVec, scaledEndVec, 0.5f);


            if (vertical)
            {
                var edgeLength = (borderSize);
                // The run along x, less one border thickness when applyCornerOffset is set; e.g.
                // fractions (0.1,0.9) to (0.9,0.9) on 800 wide give 640 - 30 = 610.
                var edgeRemainingLength = Mathf.Abs(scaledEndVec.x - scaledStartVec.x) -
                                          ((applyCornerOffset ? edgeLength : 0));
                // When the corner offset uses up the whole span, offsets and scale stay as they
                // were and only the anchors below are set.
                if (edgeRemainingLength > 0)
                {
                    var singleLength = spriteMinorScale*borderScaleFactor;
                    // How many whole tiles fit: a sprite 20 wide at factor 0.5 gives tiles 10
                    // long, and floor(610 / 10) = 61.
                    var edgeLineCount = Mathf.FloorToInt(edgeRemainingLength/singleLength);

                    // At least one tile, so a span shorter than one tile still gets a strip
                    // stretched over it.
                    edgeLineCount = edgeLineCount > 0 ? edgeLineCount : 1;
                    var totalLength = edgeLineCount*spriteMinorScale;
                    // Stretches the whole tiles to fill the span exactly: (610 / (61 * 10)) * 0.5
                    // = 0.5, and the rect of 61 * 20 = 1220 unscaled units times 0.5 spans 610.
                    var remainderLength = (edgeRemainingLength/(edgeLineCount*singleLength))*borderScaleFactor;


                    // Offsets are in unscaled sprite units, centered on the span's midpoint, and
                    // extend past the edge's y by halfMinorScale on each side.
                    rectTransform.offsetMin = new Vector2(centerPos.x - totalLength*0.5f,
                        Mathf.Min(scaledEndVec.y, scaledStartVec.y) - halfMinorScale);
                    rectTransform.offsetMax = new Vector2(centerPos.x + totalLength*0.5f,
                        Mathf.Max(scaledEndVec.y, scaledStartVec.y) + halfMinorScale);

                    // Mathf.Sign keeps any existing mirroring of the strip while the magnitudes
                    // are replaced.
                    rectTransform.localScale = new Vector3(remainderLength*Mathf.Sign(rectTransform.localScale.x),
                        borderScaleFactor*Mathf.Sign(rectTransform.localScale.y), 1);
                }
            }
            else if (horizontal)
            {
                var edgeLength = (borderSize);
                // The second branch mirrors the first with the axes swapped: the run is measured
                // along y, tiles are counted along y, and y carries the stretch factor.
                var edgeRemainingLength = Mathf.Abs(scaledEndVec.y - scaledStartVec.y) -
                                          ((applyCornerOffset ? edgeLength : 0));
                if (edgeRemainingLength > 0)
                {
                    var singleLength = spriteMinorScale*borderScaleFactor;
                    var edgeLineCount = Mathf.FloorToInt(edgeRemainingLength/singleLength);

                    edgeLineCount = edgeLineCount > 0 ? edgeLineCount : 1;
                    var totalLength = edgeLineCount*spriteMinorScale;
                    var remainderLength = (edgeRemainingLength/(edgeLineCount*singleLength))*borderScaleFactor;


                    rectTransform.offsetMin = new Vector2(Mathf.Min(scaledEndVec.x, scaledStartVec.x) - halfMinorScale,
                        centerPos.y - totalLength*0.5f);
                    rectTransform.offsetMax = new Vector2(Mathf.Max(scaledEndVec.x, scaledStartVec.x) + halfMinorScale,
                        centerPos.y + totalLength*0.5f);

                    rectTransform.localScale = new Vector3(borderScaleFactor*Mathf.Sign(rectTransform.localScale.x),
                        remainderLength*Mathf.Sign(rectTransform.localScale.y), 1);
                }
            }
            else if (diagonal)
            {
                // The diagonal case fills the box from start to end, inset by half the border on
                // every side, at unit scale.
                rectTransform.offsetMin = new Vector2(scaledStartVec.x + halfBorder, scaledStartVec.y + halfBorder);
                rectTransform.offsetMax = new Vector2(scaledEndVec.x - halfBorder, scaledEndVec.y - halfBorder);
                rectTransform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                // Start and end coincide here, so the strip becomes a borderSize square centered
                // on that point, keeping the sign of each scale axis.
                rectTransform.offsetMin = new Vector2(centerPos.x - halfBorder, centerPos.y - halfBorder);
                rectTransform.offsetMax = new Vector2(centerPos.x + halfBorder, centerPos.y + halfBorder);
                rectTransform.localScale = new Vector3(
                    Mathf.Sign(rectTransform.localScale.x)*1,
                    Mathf.Sign(rectTransform.localScale.y)*1,
                    Mathf.Sign(rectTransform.localScale.z)*1);
            }
            // With both anchors at the parent's bottom-left, the offsets share the origin that the
            // scaled start and end vectors are measured from.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.zero;
        }


        public void Update()
        {
            // Only outside play mode, so inspector edits are reapplied every frame while editing.
            if (Application.isEditor && !Application.isPlaying)
            {
                Setup();
            }
        }
    }
}
