using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;

using SyteRo.CustomUIControl;

using TextType = Android.Widget.TextView.BufferType;

namespace SyteRo.CustomUIControl
{
    /// <summary>
    /// Handler for ellipsis changes; the flag is true when the label's text was shortened to fit.
    /// </summary>
    public delegate void EllipsizeEvent(bool ellipsized);

    /// <summary>
    /// TextView that ends a text cut off by its line limit with an ellipsis; inflated from layouts.
    /// </summary>
    public class EllipsizingTextView : TextView
    {
        public EllipsizingTextView(Context context) : base(context)
        {
            Ellipsize = TextUtils.TruncateAt.End;
        }

        public EllipsizingTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Ellipsize = TextUtils.TruncateAt.End;
        }
    }
}
