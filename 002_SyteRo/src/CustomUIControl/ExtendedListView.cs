/*
 * Lets a ListView remember and later return to its scroll position. SaveY records the first
 * visible row's adapter index and pixel offset, and RestoreY scrolls back to them.
 */
using Android.Widget;
using Android.Content;
using Android.Text.Format;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content.Res;


namespace SyteRo.CustomUIControl
{
public class ExtendedListView : ListView
{


    int firstVisibleItemIndex = 0;
    int firstVisibleItemOffsetY = 0;

    public ExtendedListView(Context context) : base(context)
    {
    }

    public void SaveY ()
    {
        this.firstVisibleItemIndex = this.FirstVisiblePosition;

        View firstVisibleItem = this.GetChildAt(0);
        // With no child rows the offset is 0.
        firstVisibleItemOffsetY = (firstVisibleItem == null) ? 0 : firstVisibleItem.Top;
    }

    public void RestoreY ()
    {
        this.SetSelectionFromTop(firstVisibleItemIndex, firstVisibleItemOffsetY);
    }
}
}
