/*
 * Builds Android EditText fields, and one field wrapped in a RelativeLayout, for layouts that
 * place views by x and y coordinates. Each builder creates a fresh field and applies text, an
 * optional hint, gravity, color, a size in scaled pixels, an input type, bold style and a drawable
 * background, then returns it. The overloads differ in fixed or chosen alignment, explicit or
 * wrapped height, cursor source, text or number input, and left padding. Placement goes through
 * GetLayoutParams from the UIFactory base, so the generic parameter decides which layout-parameter
 * type the caller's parent receives.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using SyteRo.Classes;
using SyteRo.Classes.Helper;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using Java.Lang;

namespace SyteRo.Factories
{
    /// <summary>
    /// Factory whose positioning is typed by TLayoutParams and which keeps no per-call state of its
    /// own here, so one instance can serve any number of fields.
    /// </summary>
    public class EditTextFactory<TLayoutParams> : UIFactory<TLayoutParams>
    {
        /// <summary>
        /// 创建具有指定参数的EditText
        /// </summary>
        public EditText Create(Context context, string text, string hint, int x, int y, int width,
            Color color, int fontSize, bool bold)
        {
            EditText et = new EditText(context)
            {
                Text = text
            };
            // The hint is assigned only when this check passes; otherwise the field keeps its
            // default empty hint.
            if (hint.HasVisibleCharacters())
            {
                et.Hint = hint;
            }
            // This overload alone fixes the alignment, centering text vertically against the left
            // edge, where the other overloads take it as a parameter.
            et.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;

            // Only this overload forces a single line; the others can wrap when the text does not
            // fit.
            et.SetSingleLine();
            et.SetTextColor(color);
            // Sp units scale with the user's font-size setting, so fontSize 16 renders larger when
            // the system font is enlarged.
            et.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);
            // Passing -2, the Android WrapContent value, as height lets the field grow to fit its
            // text and padding.
            et.LayoutParameters = GetLayoutParams(x, y, width, -2);
            // The text class with the no-suggestions flag asks the keyboard to show no suggestion
            // strip.
            et.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
            // Replaces the platform's default EditText underline with the BottomSeparator
            // drawable.
            et.Background = context.Resources.GetDrawable(Resource.Drawable.BottomSeparator);
            if (bold)
            {
                // A null family with Bold keeps the default typeface and only switches its style.
                et.SetTypeface(null, TypefaceStyle.Bold);
            }
            return et;
        }

        /// <summary>
        /// Returns a bare field with only the SimpleTextBoxBackground drawable set; size, position
        /// and text are left for the caller.
        /// </summary>
        public EditText SimpleEditTextBox(Context context)
        {
            var edit = new EditText(context);
            edit.Background = ContextCompat.GetDrawable(context, Resource.Drawable.SimpleTextBoxBackground);
            return edit;
        }
        /// <summary>
        /// 创建具有指定参数和指定对齐方式的EditText
        /// </summary>
        public EditText Create(Context context, string text, string hint, int x, int y, int width,
            Color color, int fontSize, bool bold, GravityFlags textAlignment)
        {
            EditText et = new EditText(context)
            {
                Text = text
            };
            if (hint.HasVisibleCharacters())
            {
                et.Hint = hint;
            }
            et.Gravity = textAlignment;
            et.SetTextColor(color);
            et.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);
            et.LayoutParameters = GetLayoutParams(x, y, width, -2);
            et.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
            // Only the left padding changes, so text starts inset from the edge while the top,
            // right and bottom keep the values the background gave.
            et.SetPadding(AndroidViewExtensions.Pixels(10), et.PaddingTop, et.PaddingRight, et.PaddingBottom);
            et.Background = context.Resources.GetDrawable(Resource.Drawable.BottomSeparator);
            if (bold)
            {
                et.SetTypeface(null, TypefaceStyle.Bold);
            }
            return et;
        }
        /// <summary>
        /// 创建具有指定参数和指定对齐方式的EditText, 可以指定是否为黑色光标
        /// </summary>
        public EditText Create(Context context, string text, string hint, int x, int y, int width,
            Color color, bool blackCursor, int fontSize, bool bold, GravityFlags textAlignment)
        {
            // When blackCursor is true the field comes from LayoutHelper.Inflater instead of the
            // constructor; every setting below is applied either way.
            var target = blackCursor ? LayoutHelper.Inflater.GetTextInput(context) :  new EditText(context) ;
            target.Text = text;
            if (hint.HasVisibleCharacters())
            {
                target.Hint = hint;
            }
            target.Gravity = textAlignment;
            target.SetTextColor(color);
            target.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);
            target.LayoutParameters = GetLayoutParams(x, y, width, -2);
            target.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
            target.SetPadding(AndroidViewExtensions.Pixels(10), target.PaddingTop, target.PaddingRight, target.PaddingBottom);
            target.Background = context.Resources.GetDrawable(Resource.Drawable.BottomSeparator);
            if (bold)
            {
                target.SetTypeface(null, TypefaceStyle.Bold);
            }
            return target;
        }

        public RelativeLayout CreateContained(Context context, string text, string hint, int x, int y, int width,
            Color color, int fontSize, bool bold, GravityFlags textAlignment, out EditText et, out ExtendedSpinner spinner)
        {
            et = new EditText(context)
            {
                Text = text
            };
            if (hint.HasVisibleCharacters())
            {
                et.Hint = hint;
            }
            et.Gravity = textAlignment;
            et.SetTextColor(color);
            et.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);
            // The field gets RelativeLayout parameters because its parent is the RelativeLayout
            // container, not the factory's TLayoutParams type. The field sits at the container's
            // edge, since the container itself is placed at x and y.
            et.LayoutParameters = new RelativeLayout.LayoutParams(width, -2);
            (et.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 0, 0, 0);
            et.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
            // The field and container get fixed ids, and each call reuses the same values.
            et.Id = 201;
            et.SetPadding(AndroidViewExtensions.Pixels(10), et.PaddingTop, et.PaddingRight, et.PaddingBottom);
            et.Background = context.Resources.GetDrawable(Resource.Drawable.BottomSeparator);
            if (bold)
            {
                et.SetTypeface(null, TypefaceStyle.Bold);
            }

            // The container wraps its content in both directions and receives the caller's x and
            // y, so moving it moves the field.
            var container = new RelativeLayout(context)
            {
                Id = 200,
                LayoutParameters = GetLayoutParams(x, y, -2, -2)
            };
            container.AddView(et);
            // The spinner out value stays null unless the version check below passes, so callers
            // must test it before use.
            spinner = null;
            if (Global.Instance.OSVersion.Major >= 67)
            {
                spinner = new ExtendedSpinner(context);
                spinner.Id = 50010;
                // Added after the field with no positioning rules and full width, the spinner lies
                // over the field, since later RelativeLayout children draw on top.
                spinner.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
                // A transparent background keeps the field visible beneath the overlaid spinner.
                spinner.Background = (context as Android.App.Activity).Resources.GetDrawable(Resource.Drawable.Transparent);
                spinner.HideDelayedOnSelect = true;
                spinner.IgnoreItemSelectCount = true;
                // The adapter starts with a single empty-string item.
                spinner.Adapter = UIHelper.ComboButtonFactory.CreateAdapter(context, new string[] { "" });
                container.AddView(spinner);
            }
            return container;
        }
        /// <summary>
        /// 创建具有指定参数和指定对齐方式的EditText
        /// </summary>
        public EditText Create(Context context, string text, string hint, int x, int y, int width, int height,
            Color color, int fontSize, bool bold, GravityFlags textAlignment)
        {
            EditText et = new EditText(context)
            {
                Text = text
            };
            if (hint.HasVisibleCharacters())
            {
                et.Hint = hint;
            }
            et.Gravity = textAlignment;
            et.SetTextColor(color);
            et.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);
            // Unlike the other overloads, the height here is the caller's value instead of
            // WrapContent, so a fixed height can clip large text.
            et.LayoutParameters = GetLayoutParams(x, y, width, height);
            et.InputType = InputTypes.ClassText | InputTypes.TextFlagNoSuggestions;
            et.SetPadding(AndroidViewExtensions.Pixels(10), et.PaddingTop, et.PaddingRight, et.PaddingBottom);
            et.Background = context.Resources.GetDrawable(Resource.Drawable.BottomSeparator);
            if (bold)
            {
                et.SetTypeface(null, TypefaceStyle.Bold);
            }
            return et;
        }

        /// <summary>
        /// 创建具有指定参数和指定对齐方式的数字EditText
        /// </summary>
        public EditText CreateNumeric(Context context, string text, string hint, int x, int y, int width, int height,
            Color color, int fontSize, bool bold, GravityFlags textAlignment)
        {
            EditText et = new EditText(context)
            {
                Text = text
            };
            if (hint.HasVisibleCharacters())
            {
                et.Hint = hint;
            }
            // Sets the number class in place of the text class, so the keyboard opens in numeric
            // mode; the rest of the setup matches the explicit-height Create overload.
            et.InputType = Android.Text.InputTypes.ClassNumber | InputTypes.TextFlagNoSuggestions;
            et.Gravity = textAlignment;
            et.SetTextColor(color);
            et.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);
            et.LayoutParameters = GetLayoutParams(x, y, width, height);
            et.SetPadding(AndroidViewExtensions.Pixels(10), et.PaddingTop, et.PaddingRight, et.PaddingBottom);
            et.Background = context.Resources.GetDrawable(Resource.Drawable.BottomSeparator);
            if (bold)
            {
                et.SetTypeface(null, TypefaceStyle.Bold);
            }
            return et;
        }
    }
}
