/*
 * Holds a transform at a fixed offset from a parent transform's world position, clamped on each
 * enabled axis to a rectangle built from min and max bounds. Constrain runs once in the
 * constructor and again on every GameLateUpdate call. Each axis is computed from the parent's
 * position and the target offset alone, so the owner's own position on that axis has no effect.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.UI
{
    public class ConstrainedUIElement
    {
        private readonly Rect constraintArea;
        private readonly bool constrainInX;
        private readonly bool constrainInY;

        private readonly Transform parent;

        public ConstrainedUIElement(
            Transform owner,
            Transform parent,
            Vector2 targetPosition,
            float minX, float minY, float maxX, float maxY,
            bool constrainInX = true, bool constrainInY = true)
        {
            TargetPosition = new Vector2(targetPosition.x, targetPosition.y);
            // The bounds become a Rect whose x and y are the minimums and whose size is the
            // distance to the maximums.
            constraintArea = new Rect(minX, minY, maxX - minX, maxY - minY);
            this.constrainInX = constrainInX;
            this.constrainInY = constrainInY;
            Owner = owner;
            this.parent = parent;

            Constrain();
        }

        public Vector2 TargetPosition { get; private set; }
        public Transform Owner { get; private set; }

        public void GameLateUpdate(float dT)
        {
            Constrain();
        }

        private void Constrain()
        {
            if (constrainInX)
            {
                // Owner.position passes through Vector2 and back, so each constrained axis also
                // sets the owner's z to 0.
                Owner.position = ConstrainX(Owner.position);
            }
            if (constrainInY)
            {
                Owner.position = ConstrainY(Owner.position);
            }
        }

        private Vector2 ConstrainX(Vector2 currentPosition)
        {
            // The owner's current x is overwritten; e.g. parent x 5, target x 2 and area 0..4 give
            // 7 clamped to 4.
            currentPosition.x = Mathf.Clamp(parent.position.x + TargetPosition.x, constraintArea.x,
                constraintArea.x + constraintArea.width);
            return currentPosition;
        }

        private Vector2 ConstrainY(Vector2 currentPosition)
        {
            // Same as ConstrainX on y, clamped between the area's bottom and its bottom plus its
            // height.
            currentPosition.y = Mathf.Clamp(parent.position.y + TargetPosition.y, constraintArea.y,
                constraintArea.y + constraintArea.height);
            return currentPosition;
        }
    }
}
