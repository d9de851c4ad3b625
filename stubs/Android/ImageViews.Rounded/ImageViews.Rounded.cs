// Stands in for the RoundedImageView binding: the rounding values are kept, nothing is drawn.
using Android.Content;
using Android.Widget;
using Square.Picasso;

namespace ImageViews.Rounded
{
    public class RoundedImageView : ImageView
    {
        public RoundedImageView(Context context) : base(context) { }

        public int BorderColor { get; set; }
        public float BorderWidth { get; set; }
        public float CornerRadius { get; set; }
    }

    public sealed class RoundedTransformationBuilder : Java.Lang.Object
    {
        int borderColor;
        float borderWidthDp, cornerRadiusDp;
        bool oval;

        public RoundedTransformationBuilder BorderColor(int color) { borderColor = color; return this; }
        public RoundedTransformationBuilder BorderWidthDp(float width) { borderWidthDp = width; return this; }
        public RoundedTransformationBuilder CornerRadiusDp(float radius) { cornerRadiusDp = radius; return this; }
        public RoundedTransformationBuilder Oval(bool oval) { this.oval = oval; return this; }

        public ITransformation Build() => new RoundedTransformation(borderColor, borderWidthDp, cornerRadiusDp, oval);

        sealed class RoundedTransformation : Java.Lang.Object, ITransformation
        {
            internal readonly int BorderColor;
            internal readonly float BorderWidthDp, CornerRadiusDp;
            internal readonly bool Oval;

            internal RoundedTransformation(int borderColor, float borderWidthDp, float cornerRadiusDp, bool oval)
            {
                BorderColor = borderColor;
                BorderWidthDp = borderWidthDp;
                CornerRadiusDp = cornerRadiusDp;
                Oval = oval;
            }
        }
    }
}
