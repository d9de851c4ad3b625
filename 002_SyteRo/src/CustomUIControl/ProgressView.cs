/*
 * Shows a frame-animated progress wheel. Start adds a new 25-dip-square ImageView, sets its
 * background to an animation resource and starts it. Stop halts the animation kept from the most
 * recent Start.
 */
using Android.Widget;
using Android.Content;
using Android.Text.Format;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content.Res;
using SyteRo.Helper;

namespace SyteRo.CustomUIControl
{
public class ProgressView : RelativeLayout
{
    AnimationDrawable animation;
    
    public enum WheelColor
    {
        Black = 0,
        White = 1,
        Blue = 2,
        Orange = 3
    }
    
    WheelColor color;


    public bool IsInRelativeParent { get; set; }

    public ProgressView(Context context) : base(context)
    {
        color = WheelColor.Black;
    }

    public ProgressView(Context context, WheelColor color) : base(context)
    {
        this.color = color;
    }
        
    public void Start()
    {
        ImageView image = new ImageView(this.Context);
        image.SetAlpha(0.75f);
        image.SetScaleType(ImageView.ScaleType.CenterInside);

        // Only Black picks progress_drawable; White, Blue and Orange all use
        // progress_drawable_light.
        image.SetBackgroundResource((color == WheelColor.Black) ? Resource.Animation.progress_drawable : Resource.Animation.progress_drawable_light);

        animation = (AnimationDrawable)image.Background;
        animation.Start();

        this.AddView(image, new RelativeLayout.LayoutParams(DisplayHelper.GetPixelsFromDips(25), DisplayHelper.GetPixelsFromDips(25)));
    }
    

    public void Stop()
    {
        // Needs a prior Start, since animation is assigned only there; the image stays in the
        // layout after stopping.
        animation.Stop();
    }   
}
}
