// Stands in for the Android API (Android.Widget text, buttons and images).
using System;
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View, INotifyPropertyChanged
    {
        string text = "";
        Java.Lang.ICharSequence textFormatted = new Java.Lang.String("");
        internal Color? TextColor, HintTextColor, HighlightColor;
        internal Typeface Typeface;
        internal TypefaceStyle TypefaceStyle;
        internal int Lines = -1, MaxLines = -1, MinLines = -1, MinHeight;
        internal bool SingleLine;
        internal IInputFilter[] Filters;
        PropertyChangedEventHandler propertyChanged;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context) { }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add => propertyChanged += value; remove => propertyChanged -= value; }
        internal void RaisePropertyChanged(string name) => propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public string Text
        {
            get => text;
            set => SetText(value == null ? null : new Java.Lang.String(value), BufferType.Normal);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => textFormatted;
            set => SetText(value, BufferType.Normal);
        }

        public void SetText(Java.Lang.ICharSequence value, BufferType type)
        {
            var s = value?.ToString() ?? "";
            textFormatted = value ?? new Java.Lang.String("");
            if (s == text) return;
            text = s;
            RaisePropertyChanged(nameof(Text));
        }

        public string Hint { get; set; }
        public virtual TextUtils.TruncateAt Ellipsize { get; set; }
        public virtual GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public virtual ImeAction ImeOptions { get; set; }
        public virtual InputTypes InputType { get; set; }
        public virtual IMovementMethod MovementMethod { get; set; }
        public virtual PaintFlags PaintFlags { get; set; }
        public virtual float TextSize { get; set; } = 42f;

        public virtual void SetFilters(IInputFilter[] filters) => Filters = filters;
        public virtual void SetHighlightColor(Color color) => HighlightColor = color;
        public virtual void SetHintTextColor(Color color) => HintTextColor = color;
        public virtual void SetTextColor(Color color) => TextColor = color;
        public virtual void SetLines(int lines) => Lines = lines;
        public virtual void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public virtual void SetMinLines(int minLines) => MinLines = minLines;
        public virtual void SetMinHeight(int minHeight) => MinHeight = minHeight;
        public virtual void SetShadowLayer(float radius, float dx, float dy, Color color) { }
        public virtual void SetSingleLine(bool singleLine) => SingleLine = singleLine;
        public void SetSingleLine() => SetSingleLine(true);
        public virtual void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public virtual void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; TypefaceStyle = style; }

        public sealed class BufferType : Java.Lang.Object
        {
            BufferType() { }
            internal static BufferType Normal { get; } = new BufferType();
            public static BufferType Spannable { get; } = new BufferType();
        }
    }

    public class EditText : TextView
    {
        // The theme gives an edit text its background (the underline).
        public EditText(Context context) : base(context) { FocusableInTouchMode = true; Background = Android.App.Device.NewDrawable(0); }
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Clickable = true; }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context) { }

        public virtual ColorStateList ButtonTintList { get; set; }
        internal int ButtonDrawable;
        public virtual void SetButtonDrawable(int resid) => ButtonDrawable = resid;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
                RaisePropertyChanged(nameof(Checked));
                if (value && this is RadioButton r && ParentGroup is RadioGroup g) g.OnChildChecked(r);
            }
        }

        internal virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs() { }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        internal override void Toggle() { if (!Checked) Checked = true; }
    }

    public class ImageView : View
    {
        internal Bitmap Bitmap;
        internal Drawable Drawable;
        internal int ImageResource;
        internal Color? ColorFilter;
        internal ScaleType Scale;
        internal bool AdjustViewBounds;

        public ImageView(Context context) : base(context) { }

        public void ClearColorFilter() => ColorFilter = null;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
        public virtual void SetAdjustViewBounds(bool adjustViewBounds) => AdjustViewBounds = adjustViewBounds;
        public virtual void SetImageBitmap(Bitmap bm) { Bitmap = bm; Drawable = null; ImageResource = 0; }
        public virtual void SetImageDrawable(Drawable drawable) { Drawable = drawable; Bitmap = null; ImageResource = 0; }
        public virtual void SetImageResource(int resId) { ImageResource = resId; Bitmap = null; Drawable = Android.App.Device.NewDrawable(resId); }
        public virtual void SetScaleType(ScaleType scaleType) => Scale = scaleType;

        public sealed class ScaleType : Java.Lang.Object
        {
            readonly string name;
            ScaleType(string name) { this.name = name; }
            public override string ToString() => name;
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitEnd { get; } = new ScaleType("FIT_END");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
        }
    }
}
