// Stands in for the Android API (Android.Animation): an animator sets its first value on Start and its last
// after its duration on the main looper's clock, then ends (or repeats) unless cancelled; no frames in between.
using System;
using Android.OS;

namespace Android.Animation
{
    public interface ITimeInterpolator
    {
    }

    public enum ValueAnimatorRepeatMode
    {
        Restart = 1,
    }

    public abstract class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener
        {
            void OnAnimationEnd(Animator animation);
        }

        internal ITimeInterpolator Interpolator;

        public event EventHandler AnimationEnd;

        public virtual void SetInterpolator(ITimeInterpolator value) { Interpolator = value; }
        public virtual void Start() { }
        public virtual void Cancel() { }

        internal void RaiseAnimationEnd() => AnimationEnd?.Invoke(this, EventArgs.Empty);
    }

    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationEnd(Animator animation) { }
    }

    public class ValueAnimator : Animator
    {
        internal object[] Values;
        long duration = 300;
        int pass, run;
        bool running;

        public class AnimatorUpdateEventArgs : EventArgs
        {
        }

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public Java.Lang.Object AnimatedValue { get; private set; }
        public int RepeatCount { get; set; }
        public ValueAnimatorRepeatMode RepeatMode { get; set; } = ValueAnimatorRepeatMode.Restart;

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { Values = Array.ConvertAll(values, v => (object)v) };

        public virtual Animator SetDuration(long duration)
        {
            if (duration < 0)
                throw new ArgumentException("Animators cannot have negative duration: " + duration);
            this.duration = duration;
            return this;
        }

        public override void Start()
        {
            pass = 0;
            running = true;
            SetValue(Values[0]);
            int current = ++run;
            new Handler(Looper.MainLooper).PostDelayed(() => Finish(current), duration);
        }

        // Stops where it is; a pending pass is dropped and the end is raised once.
        public override void Cancel()
        {
            if (!running) return;
            run++;
            running = false;
            RaiseAnimationEnd();
        }

        void Finish(int current)
        {
            if (current != run) return;
            SetValue(Values[Values.Length - 1]);
            if (RepeatCount < 0 || pass++ < RepeatCount)
            {
                SetValue(Values[0]);
                new Handler(Looper.MainLooper).PostDelayed(() => Finish(current), duration);
                return;
            }
            running = false;
            RaiseAnimationEnd();
        }

        internal virtual void SetValue(object value)
        {
            AnimatedValue = value is int i ? (Java.Lang.Object)i : (Java.Lang.Object)(float)value;
            Update?.Invoke(this, new AnimatorUpdateEventArgs());
        }
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        Java.Lang.Object target;
        string propertyName;

        // Sets the named property (e.g. "x" sets X) on the target with each value, if it has one.
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) =>
            new ObjectAnimator { target = target, propertyName = propertyName, Values = Array.ConvertAll(values, v => (object)v) };

        public override Animator SetDuration(long duration)
        {
            base.SetDuration(duration);
            return this;
        }

        internal override void SetValue(object value)
        {
            var property = target?.GetType().GetProperty(char.ToUpperInvariant(propertyName[0]) + propertyName.Substring(1));
            if (property != null && property.CanWrite && property.PropertyType == typeof(float))
                property.SetValue(target, value);
            base.SetValue(value);
        }
    }
}
