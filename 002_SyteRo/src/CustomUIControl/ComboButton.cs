/*
 * Builds a dropdown-style button. The control holds a wrapper with a stretched background image, a
 * left-aligned title and a weighted row that pushes a semi-transparent triangle to the right edge.
 * On top of the wrapper sits an ExtendedSpinner in dialog mode, exposed as InnerSpinner. Every
 * constructor stores its values and then calls Render, which creates all child views once. Touches
 * on the wrapper swap the background between its normal and selected drawables, and a finger lift
 * becomes PerformClick on the ComboButton itself, so click listeners on the control fire on
 * release.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.Util;
using Android.Text.Style;
using Android.Text;
using Android.Content.Res;
using Android.Graphics;
using SyteRo.Helper;

namespace SyteRo.CustomUIControl
{
public class ComboButton : RelativeLayout
{

    // General Values
    
    Context context;
    /// <summary>
    /// Initial label text, placed in textView by Render.
    /// </summary>
    String title;

    
    
    
    // Font styles
    
    float fontSize;
    
    
    // Views
    
    ImageView backgroundImage;
    TextView textView;

    
    // Exposed views

    public ExtendedSpinner InnerSpinner { get; private set; }

    // State
    public int triangleWidth;
    /// <summary>
    /// Pixel size of the triangle image. Render replaces a height below 1 with a default and always
    /// resets the width to 0.
    /// </summary>
    public int triangleHeight;
    
    // -------------------------------
    // Constructors
    // -------------------------------
    
    public ComboButton (Context context, String title)
        : base (context)
    {
        
        this.context = context;
        this.title = title;

        // Text size in sp; the two constructors without a fontSize argument use 14.
        fontSize = 14;

        Render();
        
    }

    /// <summary>
    /// A triangleHeight of 0 or less falls back to the default in Render, and Render overwrites
    /// triangleWidth before it is used.
    /// </summary>
    public ComboButton (Context context, String title, int triangleWidth, int triangleHeight)
        : base (context)
    {
        
        this.context = context;
        this.title = title;

        fontSize = 14;
        
        this.triangleWidth = triangleWidth;
        this.triangleHeight = triangleHeight;

        Render();
        
    }
    
    public ComboButton (Context context, String title, float fontSize)
        : base (context)
    {
        
        this.context = context;
        this.title = title;
        this.fontSize = fontSize;
        
        Render ();
    }


    // -------------------------------
    // Methods
    // -------------------------------

    public void SetText(string text)
    {
        // Changes only the visible label; the stored title field keeps its constructor value.
        textView.Text = text;
    }
    
    
    // -------------------------------
    // Render 
    // -------------------------------
    
    void Render()
    {
        
        // Wrapper
        
        RelativeLayout wrapper = new RelativeLayout (context);
        wrapper.LayoutParameters = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
        
        
        // Add backgound image 
        
        backgroundImage = new ImageView (context);
        backgroundImage.LayoutParameters = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
        backgroundImage.SetScaleType (ImageView.ScaleType.CenterInside);
        // Normal-state drawable. ComboButton_Touch swaps in the _select variant while the button
        // is pressed and restores this one on Cancel or Up.
        backgroundImage.SetBackgroundResource (Resource.Drawable.button_orange_wide_downarrow);
        
        (backgroundImage.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterInParent);
        
        wrapper.AddView (backgroundImage);
        
        
        // Text Title Text

        textView = new TextView(context);
        textView.Text = title;
        textView.Gravity = GravityFlags.Left | GravityFlags.CenterVertical;
        
        textView.SetTextColor(new Android.Graphics.Color(255, 147, 30));
        textView.SetTextSize (ComplexUnitType.Sp, fontSize);
        
        textView.SetTypeface (null, TypefaceStyle.Normal);
        
        RelativeLayout.LayoutParams textLayout = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
        // Insets the title from the wrapper's left edge by DisplayHelper.GetPixelsFromDips(10).
        textLayout.LeftMargin = DisplayHelper.GetPixelsFromDips(10);
        
        textView.LayoutParameters = textLayout;
        
        wrapper.AddView (textView);

        // Triangle

        LinearLayout layout = new LinearLayout(context);
        layout.Orientation = Orientation.Horizontal;
        layout.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        // With WeightSum 100, the spacer's weight of 80 and the triangle's weight of 20 split the
        // row 80/20, so the triangle occupies the rightmost fifth of the width.
        layout.WeightSum = 100;

        wrapper.AddView(layout);

        RelativeLayout emptySpace = new RelativeLayout(context);
        emptySpace.LayoutParameters = new LinearLayout.LayoutParams(0, LayoutParams.MatchParent, 80);

        layout.AddView(emptySpace);

        // A width of 0 together with the weight lets the LinearLayout size the triangle purely
        // from its share of 20. On a 300 px row it gets 60 px, and CenterInside scales the image
        // within that.
        triangleWidth = 0;

        if (triangleHeight < 1)
        {
            // The default applies when no height was passed, leaving the field at 0, or when a
            // non-positive height was passed.
            triangleHeight = DisplayHelper.GetPixelsFromDips(18);
        }

        var triangle = new Android.Widget.ImageView(context);
        // Draws the triangle at 75% opacity over the background.
        triangle.SetAlpha(0.75f);
        triangle.SetImageResource (Resource.Drawable.triangle_dark);
        triangle.SetAdjustViewBounds(true);
        triangle.SetScaleType(ImageView.ScaleType.CenterInside);
        triangle.LayoutParameters = new LinearLayout.LayoutParams(triangleWidth, triangleHeight, 20);
        (triangle.LayoutParameters as LinearLayout.LayoutParams).Gravity = GravityFlags.CenterVertical;

        layout.AddView(triangle);


        // Add view
        
        this.AddView (wrapper);
        
        
        // Add Touch event handler
        
        wrapper.Touch += ComboButton_Touch;


        // Added after the wrapper, so it sits above it in drawing order. It spans the full width
        // with wrap-content height and a transparent background.
        var spinner = new ExtendedSpinner(context, SpinnerMode.Dialog);
        spinner.Id = 50010;
        spinner.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
        spinner.SetBackgroundColor(Color.Transparent);

        spinner.Hide();
        spinner.HideDelayedOnSelect = true;
        spinner.IgnoreItemSelectCount = true;

        // default first adapter
        spinner.Adapter = Helper.UIHelper.ComboButtonFactory.CreateAdapter(context, new string[] { "" });

        this.AddView(spinner);

        // Exposed so callers can replace the single-entry placeholder adapter or otherwise work
        // with the dialog spinner.
        InnerSpinner = spinner;
    }

    /// <summary>
    /// Xamarin's TouchEventArgs.Handled defaults to true, so the wrapper consumes Down and keeps
    /// receiving the rest of the gesture. Down shows the selected drawable, Cancel restores the
    /// normal one, and Up restores it and raises the click. Any other action, such as Move, changes
    /// nothing.
    /// </summary>
    void ComboButton_Touch (object sender, TouchEventArgs e)
    {
        switch (e.Event.Action)
        {
        case MotionEventActions.Cancel:
            
            backgroundImage.SetBackgroundResource (Resource.Drawable.button_orange_wide_downarrow);
            
            break;
            
        case MotionEventActions.Down:
            
            backgroundImage.SetBackgroundResource (Resource.Drawable.button_orange_wide_downarrow_select);
            
            break;
            
        case MotionEventActions.Up:
            
            backgroundImage.SetBackgroundResource (Resource.Drawable.button_orange_wide_downarrow );
            this.PerformClick();
            break;
        }
    }    
}
}
