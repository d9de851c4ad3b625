using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace AlreTor.BLL.CurrentPlatform.Text
{
    /// <summary>
    /// Span that draws its text in the given typeface and colour; used with SpannableTextBuilder.
    /// </summary>
    public class CustomTypefaceSpan : MetricAffectingSpan
    {
        public string Family { get; }
        private readonly Typeface typeface;
        private readonly Color color;

        public CustomTypefaceSpan(string family, Typeface typeface, Color color)
        {
            Family = family;
            this.typeface = typeface;
            this.color = color;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            Apply(ds);
        }

        public override void UpdateMeasureState(TextPaint paint)
        {
            Apply(paint);
        }

        private void Apply(Paint paint)
        {
            paint.SetTypeface(typeface);
            paint.Color = color;
        }
    }
}
