using Android.Widget;
using Android.Content;
using Android.Views;

namespace SyteRo.CustomUIControl
{
/// <summary>
/// Flat navigation-bar button: a fixed icon on a transparent background, without border or
/// gradient. It shows its pressed state by dimming while the finger is down.
/// </summary>
public class FlatButton : RelativeLayout
{
    // Icons
    public enum Icon
    {
        HomeSquares = 0,
        ContextMenu = 1,
        Close = 2,
        CheckMark = 3,
        Plus = 4,
        BackArrow = 5
    };

    Context context;
    Icon icon;
    int iconMargin;
    RelativeLayout innerContent;
    ImageView iconView;

    public FlatButton (Context context, int width, int height, Icon icon, int iconMargin = 0, int[] padding = null)
        : base (context)
    {
        this.context = context;
        this.icon = icon;
        this.iconMargin = iconMargin;

        // Padding is read as left, top, right, bottom margins of the inner content, as in GradientButton.
        if (padding == null)
            padding = new int[]{0,0,0,0};

        this.LayoutParameters = new RelativeLayout.LayoutParams(width, height);

        innerContent = new RelativeLayout (context);
        innerContent.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        (innerContent.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(padding[0], padding[1], padding[2], padding[3]);
        this.AddView(innerContent);

        RenderIcon();

        base.Touch += FlatButton_Touch;
    }

    void RenderIcon()
    {
        iconView = new ImageView (context);
        iconView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        iconView.SetScaleType (ImageView.ScaleType.CenterInside);
        iconView.SetAdjustViewBounds(true);
        (iconView.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterInParent);

        if (iconMargin > 0)
            (iconView.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(iconMargin, iconMargin, iconMargin, iconMargin);

        switch (icon)
        {
        case Icon.HomeSquares:
            iconView.LoadImageResource(context, Resource.Drawable.menu_menu);
            break;
        case Icon.ContextMenu:
            iconView.LoadImageResource(context, Resource.Drawable.Menu);
            break;
        case Icon.Close:
            iconView.LoadImageResource(context, Resource.Drawable.close);
            break;
        case Icon.CheckMark:
            iconView.LoadImageResource(context, Resource.Drawable.checkmark);
            break;
        case Icon.Plus:
            iconView.LoadImageResource(context, Resource.Drawable.add_sign);
            break;
        case Icon.BackArrow:
            iconView.LoadImageResource(context, Resource.Drawable.back_arrow_white);
            break;
        }

        innerContent.AddView(iconView);
    }

    /// <summary>
    /// Down dims the icon, Up restores it and fires a click, Cancel only restores it.
    /// </summary>
    void FlatButton_Touch (object sender, TouchEventArgs e)
    {
        switch (e.Event.Action)
        {
        case MotionEventActions.Cancel:
            innerContent.Alpha = 1f;
            break;
        case MotionEventActions.Down:
            innerContent.Alpha = 0.5f;
            break;
        case MotionEventActions.Up:
            innerContent.Alpha = 1f;
            this.PerformClick();
            break;
        }
    }
}
}
