/*
 * Android text-styling helpers. FontInfo carries size, color, bold and shadow settings.
 * LineHeightSpan forces each line it covers to a fixed height given in density-independent units.
 * SpannableTextBuilder concatenates text pieces while remembering which spans cover which piece,
 * then produces a SpannableStringBuilder with all of them applied. The three types do not depend
 * on each other.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Graphics;
using SyteRo;
using TalreLio;

namespace AlreTor.BLL.CurrentPlatform.Text
{
    public class FontInfo
    {
        public int Size { get; set; }

        public Color Color { get; set; }

        public bool Bold { get; set; }

        public bool Shadow { get; set; }

        /// <summary>
        /// Defaults are size 13 and black. Bold and Shadow stay false here and in every constructor
        /// that does not take them.
        /// </summary>
        public FontInfo()
        {
            Size = 13;
            Color = Color.Black;
        }

        public FontInfo(int size)
        {
            Size = size;
            Color = Color.Black;
            Bold = false;
        }

        public FontInfo(int size, Color color)
        {
            Size = size;
            Color = color;
            Bold = false;
        }

        public FontInfo(int size, Color color, bool bold)
        {
            Size = size;
            Color = color;
            Bold = bold;
        }

        public FontInfo(int size, Color color, bool bold, bool shadow)
        {
            Size = size;
            Color = color;
            Bold = bold;
            Shadow = shadow;
        }
    }

    /// <summary>
    /// Changes the height of a line in the TextView.
    /// </summary>
    public class LineHeightSpan : Java.Lang.Object, Android.Text.Style.ILineHeightSpanWithDensity
    {
        /// <summary>
        /// Target line height before density scaling: 20 becomes 40 pixels at density 2.
        /// </summary>
        private int height;

        /// <summary>
        /// Computed lazily on first use and then cached for this instance; zero means not yet
        /// computed.
        /// </summary>
        private float proportion; // the ratio between maximal ascent and the height of capital letter

        public LineHeightSpan(int height)
        {
            this.height = height;
        }

        /// <summary>
        /// Android calls this for each line the span covers and reads back the changed metrics, so
        /// every adjustment is made in place on fm.
        /// </summary>
        public void ChooseHeight(Java.Lang.ICharSequence text, int start, int end, int spanstartv, int v, Android.Graphics.Paint.FontMetricsInt fm, Android.Text.TextPaint paint)
        {
            int h = height;
            int top = fm.Top;
            int bottom = fm.Bottom;
            if (paint != null)
            {
                h = (int)(h * paint.Density);
            }

            // If the font's whole extent is shorter than the target, the extra space goes above:
            // with Top -30, Bottom 8 and h 50, Top becomes -42.
            if (bottom - top < h)
            {
                fm.Top = bottom - h;
                fm.Ascent = fm.Ascent - h;
                return;
            }

            if (proportion == 0)
            {
                Paint p = new Paint();
                p.TextSize = 100;
                Rect bounds = new Rect();
                p.GetTextBounds("ABCDEFG", 0, 7, bounds);
                // Both values are negative above the baseline, so the ratio is positive. It is
                // measured once with a 100-pixel paint so that rounding has little effect.
                proportion = bounds.Top / p.Ascent();
            }

            // Pixels above the baseline that capital letters need at this font's top, rounded up.
            int need = (int)Math.Ceiling(-fm.Top * proportion);

            // There are three cases. If the capitals still fit, the descent is kept and the line
            // stretches upward. Otherwise the baseline goes just below the capitals and the rest
            // goes below it. If even the capitals do not fit, the line is clipped to h above the
            // baseline. Example: h 30, Top -30, Bottom and Descent 8, proportion 0.7 gives need
            // 21; 30 - 8 = 22 ≥ 21, so Top and Ascent both become -22.
            if (h - fm.Descent >= need)
            {
                fm.Top = fm.Bottom - h;
                fm.Ascent = fm.Descent - h;
            }
            else if (h >= need)
            {
                fm.Top = fm.Ascent = -need;
                fm.Bottom = fm.Descent = fm.Top + h;
            }
            else
            {
                fm.Top = fm.Ascent = -h;
                fm.Bottom = fm.Descent = 0;
            }
        }

        /// <summary>
        /// Without a paint there is no density, so the height is used as raw pixels.
        /// </summary>
        public void ChooseHeight(Java.Lang.ICharSequence text, int start, int end, int spanstartv, int v, Android.Graphics.Paint.FontMetricsInt fm)
        {
            ChooseHeight(text, start, end, spanstartv, v, fm, null);
        }
    }

    public class SpannableTextBuilder
    {
        private List<SpanSection> spanSections;

        private StringBuilder stringBuilder;

        public SpannableTextBuilder()
        {
            stringBuilder = new StringBuilder();
            spanSections = new List<SpanSection>();
        }

        /// <summary>
        /// Spans are tied to the start index taken before the text is appended. Text given without
        /// spans is added unstyled and records no section.
        /// </summary>
        public SpannableTextBuilder Append(string text, params Java.Lang.Object[] spans)
        {
            if (spans != null && spans.Length > 0)
            {
                spanSections.Add(new SpanSection(text, stringBuilder.Length, spans));
            }
            stringBuilder.Append(text);

            return this;
        }

        /// <summary>
        /// Each call makes a new SpannableStringBuilder from the text collected so far and applies
        /// every recorded section. The builder can therefore keep being appended to and built
        /// again.
        /// </summary>
        public Android.Text.SpannableStringBuilder Build()
        {
            var ssb = new Android.Text.SpannableStringBuilder(stringBuilder.ToString());
            spanSections.ForEachIfNotNull(x => x.Apply(ssb));
            return ssb;
        }

        private class SpanSection
        {
            private readonly string text;
            private readonly int startIndex;
            private readonly Java.Lang.Object[] spans;

            public SpanSection(string text, int startIndex, params Java.Lang.Object[] spans)
            {
                this.spans = spans;
                this.text = text;
                this.startIndex = startIndex;
            }

            public void Apply(Android.Text.SpannableStringBuilder spanStringBuilder)
            {
                if (spanStringBuilder == null)
                {
                    return;
                }

                foreach (var span in spans)
                {
                    // InclusiveExclusive means text inserted at the range's start takes the span,
                    // while text inserted at its end does not. For "abc" appended at index 5, the
                    // span covers 5 to 8.
                    spanStringBuilder.SetSpan(span, startIndex, startIndex + text.Length, Android.Text.SpanTypes.InclusiveExclusive);
                }
            }
        }
    }
}
