// Stands in for the Android API (Android.Views.Animations): animations keep their values.
using Android.Animation;

namespace Android.Views.Animations
{
    public interface IInterpolator : ITimeInterpolator
    {
    }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public enum Dimension
    {
        Absolute = 0,
    }

    public abstract class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
    }

    public class AlphaAnimation : Animation
    {
        internal readonly float FromAlpha;
        internal readonly float ToAlpha;

        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            FromAlpha = fromAlpha;
            ToAlpha = toAlpha;
        }
    }

    public class TranslateAnimation : Animation
    {
        internal readonly float FromX, ToX, FromY, ToY;

        public TranslateAnimation(Dimension fromXType, float fromXValue, Dimension toXType, float toXValue, Dimension fromYType, float fromYValue, Dimension toYType, float toYValue)
        {
            FromX = fromXValue;
            ToX = toXValue;
            FromY = fromYValue;
            ToY = toYValue;
        }
    }
}
