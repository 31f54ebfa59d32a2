namespace Assets.Scripts.Engine.Utils
{
    /// <summary>
    /// Easing chosen by enum values, for components set up in the inspector.
    /// </summary>
    public static class Easing
    {
        /// <summary>
        /// Step jumps from 0 to 1 at the end; the power types are Quadratic (2) to Quintic (5).
        /// </summary>
        public static float Ease(float t, EaseDirection direction, EasingType type)
        {
            switch (type)
            {
                case EasingType.Step:
                    return t < 1f ? 0f : 1f;
                case EasingType.Linear:
                    return t;
                case EasingType.Sine:
                    switch (direction)
                    {
                        case EaseDirection.In:
                            return Tween.Easings.Ease.SineIn(t);
                        case EaseDirection.Out:
                            return Tween.Easings.Ease.SineOut(t);
                        default:
                            return Tween.Easings.Ease.SineInOut(t);
                    }
                default:
                    float power = 2 + (type - EasingType.Quadratic);
                    switch (direction)
                    {
                        case EaseDirection.In:
                            return Tween.Easings.Ease.GetPowerIn(power)(t);
                        case EaseDirection.Out:
                            return Tween.Easings.Ease.GetPowerOut(power)(t);
                        default:
                            return Tween.Easings.Ease.GetPowerInOut(power)(t);
                    }
            }
        }
    }
}
