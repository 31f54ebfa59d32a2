/*
 * Shows an animated arrow pointing at a UI component. The args give the target through a
 * ComponentGrabber, a distance as a fraction of screen height, and an angle. Initialisation loads
 * and instantiates the arrow canvas. Activation waits for layout, then turns and places the arrow
 * and loops it moving away from the target and back.
 */
using Assets.Scripts.Engine.Assets;
using Assets.Scripts.Engine.Game;
using Assets.Scripts.Engine.Task;
using Assets.Scripts.Engine.Tween;
using Assets.Scripts.Engine.Tween.Easings;
using Assets.Scripts.Engine.Utils.Extensions;
using Assets.Scripts.Game.Tutorial.Helpers;
using Assets.Scripts.Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Tutorial.Controllers
{
    internal class PointyArrowArgs
    {
        public PointyArrowArgs(ComponentGrabber componentGrabber, float fractionalDistanceFromComponent, float angle = 0)
        {
            ComponentGrabber = componentGrabber;
            FractionalDistanceFromComponent = fractionalDistanceFromComponent;
            Angle = angle;
        }

        public ComponentGrabber ComponentGrabber { get; set; }
        public float Angle { get; set; }
        /// <summary>
        /// Fraction of Screen.height between the target and the arrow's nearest point; for example
        /// 0.1 on a 1080-pixel-high screen gives 108 pixels.
        /// </summary>
        public float FractionalDistanceFromComponent { get; set; }
    }

    internal class PointyArrowCanvasController
        : AbstractCanvasController
    {
        private PointyArrowArgs args;
        private TweenedAnimation animation;
        private float MOVE_DURATION = 1;
        /// <summary>
        /// Length of each move as a fraction of Screen.height: 0.2 on a 1080-pixel screen is 216
        /// pixels.
        /// </summary>
        private float FRACTIONAL_MOVE_DISTANCE = 0.2f;

        public PointyArrowCanvasController(GameManager gameManager, AbstractController parent)
            : base(gameManager, parent, true)
        {
        }

        public override TaskChain GetInitialisationTasks(object initData = null)
        {
            args = (PointyArrowArgs) initData;

            TaskChain tasks = base.GetInitialisationTasks(initData);

            tasks.Add(CreateLoadAssetsTask(UICanvasNames.PointyArrowCanvas), true);
            tasks.AddFunctionCallTask(SetupUI);

            return tasks;
        }

        private void SetupUI()
        {
            InstantiateRootElement(UICanvasNames.PointyArrowCanvas);
        }

        public override TaskChain GetActivationTasks(object activationData = null)
        {
            TaskChain tasks = base.GetActivationTasks(activationData);

            // wait a couple of frames for the arrow graphics to be laid out by the layout engine
            tasks.Add(new WaitTillEndOfFrameTask(), true);
            tasks.Add(new WaitTillEndOfFrameTask(), true);

            tasks.AddFunctionCallTask(StartAnimation);

            return tasks;
        }

        private void StartAnimation()
        {
            RectTransform arrowRect = RootTransform.GetComponentNamed<Image>("Arrow").rectTransform;
            RectTransform componentRectTransform = args.ComponentGrabber.GetComponentRectTransform();

            float distance = args.FractionalDistanceFromComponent*Screen.height;
            float moveDistance = FRACTIONAL_MOVE_DISTANCE*Screen.height;

            // Turns the up vector by Angle about the z axis: 0 puts the arrow above the target, 90
            // to its left and -90 to its right.
            Vector3 direction = Quaternion.AngleAxis(args.Angle, Vector3.forward)*Vector3.up;
            // Built from the target's localPosition, which is relative to the target's own parent.
            Vector3 startPoint = componentRectTransform.localPosition + (direction*distance);
            Vector3 endPoint = startPoint + (direction*moveDistance);

            // The arrow graphic is turned by the same angle as its offset direction.
            arrowRect.Rotate(0, 0, args.Angle);

            // One outward and one return move, each lasting MOVE_DURATION, repeated by Loop.
            animation = CreateAnimationSequence(true)
                .Move(arrowRect, MOVE_DURATION, startPoint, endPoint, Ease.SineInOut)
                .Move(arrowRect, MOVE_DURATION, endPoint, startPoint, Ease.SineInOut);
            animation.Loop();
        }
    }
}
