/*
 * Base component for a painted line piece that keeps its current and previous positions and a
 * scale. Subclasses supply the colouring and respond through OnPositionChanged after every
 * position update.
 */
using UnityEngine;


namespace Assets.Scripts.Game.UI.Controller.HUB.CreationTools.Elements {
    internal abstract class AbstractPaintLine : MonoBehaviour {
        public Vector3 CentralPosition { get { return this.currentPosition; } }

        protected Vector3 previousPosition;
        protected Vector3 currentPosition;

        protected float scale;

        public virtual void SetScale(float newScale)
        {
            this.scale = newScale;
        }

        public void SetCurrentPosition(Vector3 newPosition)
        {
            // The old current position becomes the previous one before the new value is stored.
            this.previousPosition = this.currentPosition;
            this.currentPosition = newPosition;
            OnPositionChanged();
        }

        /// <summary>
        /// Sets both positions to one point, so no previous segment remains.
        /// </summary>
        public void SetPreviousAndCurrentPosition(Vector3 newPosition)
        {
            this.previousPosition = newPosition;
            this.currentPosition = newPosition;
            OnPositionChanged();
        }

        public abstract void SetColor(Color colour);

        protected abstract void OnPositionChanged();
    }
}
