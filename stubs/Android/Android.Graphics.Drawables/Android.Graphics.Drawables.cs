// Stands in for the Android API (Android.Graphics.Drawables, .Shapes): values are kept, nothing is drawn.
using System;
using System.IO;
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        internal Color? FilterColor;
        internal PorterDuff.Mode FilterMode;

        public Rect Bounds { get; set; } = new Rect();

        public void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds.Left = left;
            Bounds.Top = top;
            Bounds.Right = right;
            Bounds.Bottom = bottom;
        }

        public void SetColorFilter(Color color, PorterDuff.Mode mode)
        {
            FilterColor = color;
            FilterMode = mode;
        }

        public static Drawable CreateFromStream(Stream @is, string srcName)
        {
            var bitmap = BitmapFactory.DecodeStream(@is);
            return bitmap == null ? null : new BitmapDrawable(bitmap);
        }
    }

    // What a decoded image becomes, as on Android.
    internal sealed class BitmapDrawable : Drawable
    {
        internal BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        internal Bitmap Bitmap { get; }
    }

    public class DrawableContainer : Drawable
    {
    }

    public class AnimationDrawable : DrawableContainer
    {
        internal bool IsRunning;

        public void Start() { IsRunning = true; }
        public void Stop() { IsRunning = false; }
    }

    public enum ShapeType
    {
        Rectangle = 0,
    }

    public class GradientDrawable : Drawable
    {
        internal readonly int[] Colors;
        internal readonly Orientation GradientOrientation;
        internal float[] CornerRadii;
        internal float CornerRadius;
        internal ShapeType Shape;
        internal int StrokeWidth;
        internal Color StrokeColor;

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            GradientOrientation = orientation;
            Colors = colors;
        }

        public void SetCornerRadii(float[] radii) { CornerRadii = radii; }
        public void SetCornerRadius(float radius) { CornerRadius = radius; }
        public void SetShape(ShapeType shape) { Shape = shape; }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public sealed class Orientation : Java.Lang.Object
        {
            readonly string name;
            Orientation(string name) { this.name = name; }
            public static Orientation LeftRight { get; } = new Orientation("LEFT_RIGHT");
            public static Orientation TopBottom { get; } = new Orientation("TOP_BOTTOM");
            public override string ToString() => name;
        }
    }

    public class LayerDrawable : Drawable
    {
        internal readonly Drawable[] Layers;
        public LayerDrawable(Drawable[] layers) { Layers = layers; }
    }

    public class ShapeDrawable : Drawable
    {
        internal readonly Shape Shape;

        public ShapeDrawable() { }
        public ShapeDrawable(Shape s) { Shape = s; }

        public Paint Paint { get; } = new Paint();
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
    }

    public class RectShape : Shape
    {
    }

    public class RoundRectShape : RectShape
    {
        internal readonly float[] OuterRadii;
        internal readonly RectF Inset;
        internal readonly float[] InnerRadii;

        public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii)
        {
            if (outerRadii != null && outerRadii.Length < 8)
                throw new IndexOutOfRangeException("outer radii must have >= 8 values");
            OuterRadii = outerRadii;
            Inset = inset;
            InnerRadii = innerRadii;
        }
    }
}
