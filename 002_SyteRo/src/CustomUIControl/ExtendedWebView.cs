using System;
using Android.Content;
using Android.Webkit;

namespace SyteRo.CustomUIControl
{
    /// <summary>
    /// WebView that reports whether it has been scrolled to the end of its content, so a reader
    /// can be required to read a text to the end.
    /// </summary>
    public class ExtendedWebView : WebView
    {
        public bool ScrolledToEnd { get; private set; }

        public ExtendedWebView(Context context) : base(context)
        {
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            // The bottom of the view has reached the bottom of the scaled content.
            ScrolledToEnd = t + Height >= (int)Math.Floor(ContentHeight * Scale);
        }
    }
}
