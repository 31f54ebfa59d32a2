/*
 * Tweens an object's local Euler rotation between two angle vectors, animating only the axes whose
 * start and end values differ and leaving every other axis at whatever the transform holds on each
 * tick. Update is handed a progress value and rebuilds the rotation from the current angles with
 * the animated axes replaced by interpolated ones.
 */
using System;
using Assets.Scripts.Engine.Utils;
using UnityEngine;

namespace Assets.Scripts.Engine.Tween
{
    public class RotateAnimation : EasedAnimation
    {
        private readonly Vector3 from;
        private readonly Vector3 to;
        private readonly bool rotateX;
        private readonly bool rotateY;
        private readonly bool rotateZ;

        public RotateAnimation(GameObject targetObject, float duration, Vector3 from, Vector3 to,
            Func<float, float> easingFunction) : base(targetObject, duration, easingFunction)
        {
            this.from = from;
            this.to = to;
            // An axis is animated only when its endpoints differ; e.g. from (0,0,0) to (0,90,0)
            // sets only rotateY, so X and Z keep the transform's live values every tick.
            rotateX = Math.Abs(from.x - to.x) > 0;
            rotateY = Math.Abs(from.y - to.y) > 0;
            rotateZ = Math.Abs(from.z - to.z) > 0;
        }

        protected override void Update(float progress)
        {
            // Reading the current angles first lets unanimated axes be written back unchanged.
            var currentEulerAngles = TargetRectTransform.localRotation.eulerAngles;

            currentEulerAngles.x = rotateX ? Interpolate(from.x, to.x, progress) : currentEulerAngles.x;
            currentEulerAngles.y = rotateY ? Interpolate(from.y, to.y, progress) : currentEulerAngles.y;
            currentEulerAngles.z = rotateZ ? Interpolate(from.z, to.z, progress) : currentEulerAngles.z;
            TargetRectTransform.localRotation = Quaternion.Euler(currentEulerAngles);
        }
    }
}
