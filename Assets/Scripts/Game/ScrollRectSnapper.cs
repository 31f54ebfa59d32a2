/*
 * Snaps a ScrollRect to evenly spaced pages after a drag. SetupSnapPoints turns the page count
 * into normalized positions from 0 to 1. OnDrag cancels any running snap and measures swipe speed,
 * and OnDragEnd picks the nearest page, moves one extra page on a quick horizontal swipe, and
 * starts a lerp. Update eases the scroll position toward the target each frame and raises
 * OnPageChangeComplete on arrival. The Set/Next/Previous methods start the same horizontal lerp
 * directly. CurrentPage is shared by both axes, so when both snap, the vertical result wins.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class ScrollRectSnapper : MonoBehaviour
    {
		public int CurrentPage { get; private set; }
        /// <summary>
        /// Multiplied by the ScrollRect's elasticity and the frame time to give the lerp fraction
        /// per frame; with elasticity 0.1 and 0.016 s frames, 10 × 0.1 × 0.016 ≈ 0.016, so each
        /// frame covers about 1.6% of the remaining distance.
        /// </summary>
        public float elasticityModifier = 10f;

        [Tooltip("How many screens or pages are there within the content (steps)")]
        public int screens = 1;
        public bool snapHorizontally = true;
        public bool snapVertically = true;

        public event Action OnPageChangeComplete;
        public event Action OnPageChangeStarted;

        /// <summary>
        /// A lerp ends once a single frame moves the position by less than this many normalized
        /// units.
        /// </summary>
        private const float LERP_ARRIVAL_THRESHOLD = 0.0001f;
        /// <summary>
        /// Swipe speed, in screen sizes per second, above which OnDragEnd moves one extra page.
        /// </summary>
        private const float FRACTIONAL_QUICK_SWIPE_THRESHOLD = 0.15f;

        [SerializeField]
        private float[] snapPoints;

        private float stepSize;
        private ScrollRect scrollRect;

        private bool isLerpingHorizontally;
        private float horizontalTargetValue;

        private bool isLerpingVertically;
        private float verticalTargetValue;

        private Vector2 fractionalVelocity;
        private Vector3 previousSwipePosition;

        private bool contentStartCached;
        private Vector2 contentStart;

        #region Unity Methods

        // Use this for initialization
        private void Start()
        {
            snapPoints = new float[] {0.5f};
            CurrentPage = 0;
            scrollRect = gameObject.GetComponent<ScrollRect>();

            // With inertia off, released content stops in place and only the snap lerp in Update
            // moves it.
            scrollRect.inertia = false;

            SetupSnapPoints();
        }

        public void SetupSnapPoints()
        {
            // Spreads the points evenly over 0..1: screens = 5 gives stepSize 0.25 and points 0,
            // 0.25, 0.5, 0.75, 1. With one page or fewer, a single point at 0 remains.
            if (screens > 1)
            {
                snapPoints = new float[screens];
                stepSize = 1f/(screens - 1f);
                for (var i = 0; i < screens; i++)
                {
                    snapPoints[i] = i*stepSize;
                }
            }
            else
            {
                snapPoints = new float[1];
            }
        }

        // Update is called once per frame
        private void Update()
        {
            if (isLerpingHorizontally)
            {
                float originalValue = scrollRect.horizontalNormalizedPosition;
                float newValue = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, horizontalTargetValue,
                                            elasticityModifier*scrollRect.elasticity*Time.deltaTime);

                // Once a frame's step falls under the threshold, the value jumps to the exact
                // target, the lerp stops and completion is raised; if both axes are lerping, the
                // event fires once for each axis.
                if (Math.Abs(newValue - originalValue) < LERP_ARRIVAL_THRESHOLD)
                {
                    newValue = horizontalTargetValue;
                    isLerpingHorizontally = false;

                    if (OnPageChangeComplete != null)
                    {
                        OnPageChangeComplete();
                    }
                }

                scrollRect.horizontalNormalizedPosition = newValue;
            }

            if (isLerpingVertically)
            {
                float newValue = Mathf.Lerp(scrollRect.verticalNormalizedPosition, verticalTargetValue,
                                            elasticityModifier*scrollRect.elasticity*Time.deltaTime);
                float originalValue = scrollRect.verticalNormalizedPosition;

                if (Math.Abs(newValue - originalValue) < LERP_ARRIVAL_THRESHOLD)
                {
                    newValue = verticalTargetValue;
                    isLerpingVertically = false;

                    if (OnPageChangeComplete != null)
                    {
                        OnPageChangeComplete();
                    }
                }

                scrollRect.verticalNormalizedPosition = newValue;
            }
        }

        #endregion

        #region Page Navigation

        public void SetHorizontalPage(int page)
        {
            // Clamping keeps the index inside snapPoints, so out-of-range requests stop at the
            // first or last page; Next and Previous clamp the same way.
            page = Mathf.Clamp(page, 0, snapPoints.Length - 1);
            CurrentPage = page;
            horizontalTargetValue = snapPoints[page];
            isLerpingHorizontally = true;
        }

        public void NextHorizontalPage()
        {
            int page = CurrentPage + 1;
            page = Mathf.Clamp(page, 0, snapPoints.Length - 1);
            CurrentPage = page;
            horizontalTargetValue = snapPoints[page];
            isLerpingHorizontally = true;
        }

        public void PreviousHorizontalPage()
        {
            int page = CurrentPage - 1;
            page = Mathf.Clamp(page, 0, snapPoints.Length - 1);
            CurrentPage = page;
            horizontalTargetValue = snapPoints[page];
            isLerpingHorizontally = true;
        }

        #endregion

        #region EventTrigger Methods

        public void OnDragEnd()
        {
            int oldPage = CurrentPage;

            if (scrollRect.horizontal && snapHorizontally)
            {
                CurrentPage = FindNearest(scrollRect.horizontalNormalizedPosition, snapPoints);
                horizontalTargetValue = snapPoints[CurrentPage];
                isLerpingHorizontally = true;
            }

            if (scrollRect.vertical && snapVertically)
            {
                CurrentPage = FindNearest(scrollRect.verticalNormalizedPosition, snapPoints);
                verticalTargetValue = snapPoints[CurrentPage];
                isLerpingVertically = true;
            }

            // The quick swipe is applied after the nearest page is chosen. With points 0, 0.5, 1,
            // a release at 0.4 gives page 1, and fractionalVelocity.x = 0.2 (rightward) then moves
            // it back to page 0.
            if (fractionalVelocity.x > FRACTIONAL_QUICK_SWIPE_THRESHOLD)
            {
                PreviousHorizontalPage();
            }
            else if (fractionalVelocity.x < -FRACTIONAL_QUICK_SWIPE_THRESHOLD)
            {
                NextHorizontalPage();
            }

            // Raised only when the page differs from the one held at the start of this call, not
            // merely because a lerp started.
            if (OnPageChangeStarted != null && oldPage != CurrentPage)
            {
                OnPageChangeStarted();
            }
        }

        public void OnDrag()
        {
            // Stops any snap in progress so Update does not pull against the drag.
            isLerpingHorizontally = false;
            isLerpingVertically = false;


            // Pixel change since the previous OnDrag divided by frame time gives pixels per
            // second; 40 px in 0.02 s on a 1000 px wide screen gives x = 2.0.
            Vector3 swipeDelta = ((Input.mousePosition - previousSwipePosition)*(1/Time.deltaTime));
            fractionalVelocity.x = (swipeDelta.x/Screen.width);
            fractionalVelocity.y = (swipeDelta.y/Screen.height);

            previousSwipePosition = Input.mousePosition;
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Returns the index of the value closest to f. The strict comparison sends ties to the
        /// lower index, so 0.25 between 0 and 0.5 returns 0; an empty array returns 0.
        /// </summary>
        private int FindNearest(float f, float[] array)
        {
            float distance = Mathf.Infinity;
            int output = 0;

            for (var index = 0; index < array.Length; index++)
            {
                if (Mathf.Abs(array[index] - f) < distance)
                {
                    distance = Mathf.Abs(array[index] - f);
                    output = index;
                }
            }

            return output;
        }

        #endregion
    }
}
