/*
 * Slides two letterbox bars, an upper and a lower, in and out of view for cutscenes. Start records
 * each bar's placed position, computes an offset position one bar-height away, and builds matching
 * move-in and move-out sequences between the two. It then parks both bars at the offset position.
 * Activate and Deactivate only start a sequence, and FixedUpdate advances both sequences every
 * physics step.
 */
using UnityEngine;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;

namespace Assets.Scripts.Game.UI.Controller
{
    public class CutsceneCanvasController : MonoBehaviour
    {
        public RectTransform upperBorder;
        public RectTransform lowerBorder;

        ParallelAnimationSequence moveInAnimSequence;
        ParallelAnimationSequence moveOutAnimSequence;


        // Use this for initialization
        void Start()
        {
            // Sorting order is set on the Canvas attached to this same object, and lower orders
            // draw beneath higher ones.
            transform.GetComponent<Canvas>().sortingOrder = -11;

            moveInAnimSequence = new ParallelAnimationSequence(true);
            moveOutAnimSequence = new ParallelAnimationSequence(true);

            // The upper bar's height is used as the offset for both bars. For example, an 80-tall
            // upper bar at y 500 is offset to y 580, and a lower bar at y -500 is offset to y
            // -580.
            var height = upperBorder.rect.height;
            var toPosition = new Vector2(upperBorder.localPosition.x, upperBorder.localPosition.y + height);
            Vector2 fromPosition = upperBorder.localPosition;
            // Move-in is given the offset position and then the placed one; move-out gets the same
            // pair reversed.
            moveInAnimSequence.Move(upperBorder, 1, toPosition, fromPosition, Ease.Linear);
            moveOutAnimSequence.Move(upperBorder, 1, fromPosition, toPosition, Ease.Linear);
            // The bar is parked only after both sequences have captured the original position.
            upperBorder.localPosition = toPosition;

            toPosition = new Vector2(lowerBorder.localPosition.x, lowerBorder.localPosition.y - height);
            fromPosition = lowerBorder.localPosition;

            moveInAnimSequence.Move(lowerBorder, 1, toPosition, fromPosition, Ease.Linear);
            moveOutAnimSequence.Move(lowerBorder, 1, fromPosition, toPosition, Ease.Linear);
            lowerBorder.localPosition = toPosition;
        }

        void FixedUpdate()
        {
            moveInAnimSequence.GameUpdate(Time.fixedDeltaTime);
            moveOutAnimSequence.GameUpdate(Time.fixedDeltaTime);
        }

        public void Activate()
        {
            moveInAnimSequence.Play(null);
        }
    

        public void Deactivate()
        {
            moveOutAnimSequence.Play(null);         
        }

    }
}
