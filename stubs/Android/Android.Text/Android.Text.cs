// Stands in for the Android API (Android.Text, .Method, .Style, .Format): text and spans are kept, nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Android.Graphics;
using Java.Lang;

namespace Android.Text
{
    public interface ISpanned : ICharSequence
    {
    }

    public interface ISpannable : ISpanned
    {
    }

    public interface IEditable : ISpannable
    {
    }

    [Flags]
    public enum SpanTypes
    {
        InclusiveExclusive = 17,
    }

    [Flags]
    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        TextVariationPassword = 0x80,
        TextFlagNoSuggestions = 0x80000,
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        readonly string text;
        internal readonly List<(Java.Lang.Object Span, int Start, int End, SpanTypes Flags)> Spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableStringBuilder(string text) { this.text = text ?? ""; }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            if (start < 0 || end > text.Length || start > end)
                throw new ArgumentOutOfRangeException(nameof(start), "setSpan (" + start + " ... " + end + ") ends beyond length " + text.Length);
            Spans.Add((what, start, end, flags));
        }

        public override string ToString() => text;
        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Html : Java.Lang.Object
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        // Keeps the text: white space collapses, <br> breaks a line, a paragraph ends with a blank line.
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var s = Regex.Replace(source ?? "", @"\s+", " ");
            s = Regex.Replace(s, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"</(p|div|h[1-6])\s*>", "\n\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"<[^>]*>", "");
            s = Regex.Replace(s, @" *\n *", "\n");
            return new SpannableStringBuilder(WebUtility.HtmlDecode(s));
        }
    }

    public interface IInputFilter
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        readonly int max;

        public InputFilterLengthFilter(int max) { this.max = max; }

        // As Android's LengthFilter: null keeps the input, otherwise what of it still fits.
        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            int keep = max - (dest.ToString().Length - (dend - dstart));
            if (keep <= 0)
                return new Java.Lang.String("");
            if (keep >= end - start)
                return null;
            return new Java.Lang.String(source.ToString().Substring(start, keep));
        }
    }

    public abstract class Layout : Java.Lang.Object
    {
        public sealed class Alignment : Java.Lang.Object
        {
            readonly string name;
            Alignment(string name) { this.name = name; }
            public static Alignment AlignCenter { get; } = new Alignment("ALIGN_CENTER");
            public override string ToString() => name;
        }
    }

    public class TextPaint : Paint
    {
        public float Density = 1;
    }

    public class TextUtils : Java.Lang.Object
    {
        public static string Substring(string source, int start, int end) => source.Substring(start, end - start);

        public sealed class TruncateAt : Java.Lang.Object
        {
            readonly string name;
            TruncateAt(string name) { this.name = name; }
            public static TruncateAt End { get; } = new TruncateAt("END");
            public override string ToString() => name;
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public virtual void UpdateDrawState(TextPaint tp) { }
    }

    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public virtual void UpdateMeasureState(TextPaint textPaint) { }
    }

    public class AbsoluteSizeSpan : MetricAffectingSpan
    {
        internal readonly int Size;
        internal readonly bool Dip;
        public AbsoluteSizeSpan(int size, bool dip) { Size = size; Dip = dip; }
    }

    public interface IAlignmentSpan
    {
    }

    public class AlignmentSpanStandard : Java.Lang.Object, IAlignmentSpan
    {
        internal readonly Layout.Alignment Alignment;
        public AlignmentSpanStandard(Layout.Alignment align) { Alignment = align; }
    }

    public interface ILineHeightSpan
    {
        void ChooseHeight(ICharSequence text, int start, int end, int spanstartv, int v, Paint.FontMetricsInt fm);
    }

    public interface ILineHeightSpanWithDensity : ILineHeightSpan
    {
        void ChooseHeight(ICharSequence text, int start, int end, int spanstartv, int v, Paint.FontMetricsInt fm, TextPaint paint);
    }

    public class StyleSpan : MetricAffectingSpan
    {
        internal readonly TypefaceStyle Style;
        public StyleSpan(TypefaceStyle style) { Style = style; }
    }

    public class UnderlineSpan : CharacterStyle
    {
    }
}

namespace Android.Text.Format
{
    // Only named by a `using`; a namespace needs a type to be seen from another assembly.
    internal static class UsingOnly
    {
    }
}
