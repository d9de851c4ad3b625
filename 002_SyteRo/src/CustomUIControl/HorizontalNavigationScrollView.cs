using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Graphics;

namespace SyteRo.CustomUIControl
{
/// <summary>
/// Horizontal scroller that can block user touch scrolling while still allowing scrolling from
/// code.
/// </summary>
public class HorizontalNavigationScrollView : HorizontalScrollView
{
    // Scroll enabled
    
    bool userScrollingEnabled;
    
    
    public HorizontalNavigationScrollView (Context context)
        : base (context)
    {
        userScrollingEnabled = true;
    }
    
    public HorizontalNavigationScrollView (Context context, bool userScrollingEnabled)
        : base (context)
    {
        this.userScrollingEnabled = userScrollingEnabled;
    }
    
    
    public override bool OnTouchEvent (Android.Views.MotionEvent e)
    {
        // Returning false when disabled consumes nothing, so drags never scroll.
        return userScrollingEnabled;
    }
    
    public override bool OnInterceptTouchEvent (Android.Views.MotionEvent ev)
    {
        // When enabled, every touch is intercepted, so child views inside do not receive any touch
        // events.
        return userScrollingEnabled;
    }
}
}
