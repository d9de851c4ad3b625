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
        return userScrollingEnabled && base.OnTouchEvent (e);
    }
    
    public override bool OnInterceptTouchEvent (Android.Views.MotionEvent ev)
    {
        // When enabled, the base class decides interception, so child views inside still receive
        // taps; when disabled, nothing is intercepted.
        return userScrollingEnabled && base.OnInterceptTouchEvent (ev);
    }
}
}
