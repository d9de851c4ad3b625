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
}
