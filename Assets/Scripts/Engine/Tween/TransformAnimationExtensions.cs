/*
 * Extension methods on Transform that build move, scale and rotate animations for the transform's
 * GameObject without playing them. Uniform and single-axis scale helpers derive full Vector3
 * endpoints, using the current scale for the untouched axes. Single-axis rotate helpers put zero
 * in the other axes of both endpoints, which RotateAnimation reads as not animated. Each optional
 * easing function is passed through unchanged to the animation constructor.
 */
using System;
using Assets.Scripts.Engine.Tween.Tasks;
using UnityEngine;

namespace Assets.Scripts.Engine.Tween
{
    public static class TransformAnimationExtensions
    {
        public static MoveAnimation Move(this Transform transform, float duration, Vector3 from, Vector3 to,
            Func<float, float> easingFunction = null)
        {
            return new MoveAnimation(transform.gameObject, duration, from, to, easingFunction);
        }

        public static ScaleAnimation Scale(this Transform transform, float duration, float from, float to,
            Func<float, float> easingFunction = null)
        {
            // A uniform scale: from 0.5 to 2 becomes (0.5,0.5,0.5) to (2,2,2).
            return new ScaleAnimation(transform.gameObject, duration, Vector3.one * from, Vector3.one * to,
                easingFunction);
        }

        public static ScaleAnimation Scale(this Transform transform, float duration, Vector3 from, Vector3 to,
            Func<float, float> easingFunction = null)
        {
            return new ScaleAnimation(transform.gameObject, duration, from, to, easingFunction);
        }

        public static ScaleAnimation ScaleX(this Transform transform, float duration, float from, float to,
            Func<float, float> easingFunction = null)
        {
            // The start vector copies the transform's current scale so the other axes stay as they
            // are; e.g. current (2,3,1) with ScaleX(d, 0, 1) tweens (0,3,1) to (1,3,1).
            var from_scale = transform.localScale;
            from_scale.x = from;

            // Vector3 is a struct, so this is a copy; setting x below leaves from_scale unchanged.
            var to_scale = from_scale;
            to_scale.x = to;
            return new ScaleAnimation(transform.gameObject, duration, from_scale, to_scale, easingFunction);
        }

        public static ScaleAnimation ScaleY(this Transform transform, float duration, float from, float to,
            Func<float, float> easingFunction = null)
        {
            // Same as ScaleX but on y: current (2,3,1) with ScaleY(d, 0, 1) tweens (2,0,1) to
            // (2,1,1).
            var from_scale = transform.localScale;
            from_scale.y = from;

            var to_scale = from_scale;
            to_scale.y = to;
            return new ScaleAnimation(transform.gameObject, duration, from_scale, to_scale, easingFunction);
        }

        public static ScaleAnimation ScaleZ(this Transform transform, float duration, float from, float to,
            Func<float, float> easingFunction = null)
        {
            // Same as ScaleX but on z, keeping the current x and y scale.
            var from_scale = transform.localScale;
            from_scale.z = from;

            var to_scale = from_scale;
            to_scale.z = to;
            return new ScaleAnimation(transform.gameObject, duration, from_scale, to_scale, easingFunction);
        }

        public static RotateAnimation RotateX(this Transform transform, float duration, float fromX, float toX,
            Func<float, float> easingFunction = null)
        {
            // Y and Z are 0 in both vectors, so RotateAnimation marks them unanimated and leaves
            // those axes at their live values instead of forcing them to zero.
            Vector3 from_axis = new Vector3(fromX, 0, 0);
            Vector3 to_axis = new Vector3(toX, 0, 0);
            return new RotateAnimation(transform.gameObject, duration, from_axis, to_axis, easingFunction);
        }

        public static RotateAnimation RotateY(this Transform transform, float duration, float fromY, float toY,
            Func<float, float> easingFunction = null)
        {
            // X and Z match in both vectors, so only the Y angle is animated.
            Vector3 from_axis = new Vector3(0, fromY, 0);
            Vector3 to_axis = new Vector3(0, toY, 0);
            return new RotateAnimation(transform.gameObject, duration, from_axis, to_axis, easingFunction);
        }

        public static RotateAnimation RotateZ(this Transform transform, float duration, float fromZ, float toZ,
            Func<float, float> easingFunction = null)
        {
            // X and Y match in both vectors, so only the Z angle is animated.
            Vector3 from_axis = new Vector3(0, 0, fromZ);
            Vector3 to_axis = new Vector3(0, 0, toZ);
            return new RotateAnimation(transform.gameObject, duration, from_axis, to_axis, easingFunction);
        }

        public static RotateAnimation Rotate(this Transform transform, float duration, Vector3 from, Vector3 to,
            Func<float, float> easingFunction = null)
        {
            // Any axis whose from and to values are equal is left at its live value rather than
            // held at the given angle.
            return new RotateAnimation(transform.gameObject, duration, from, to, easingFunction);
        }
    }
}
