/*
 * Builds a button from an inner RelativeLayout holding a stretched background image and a
 * horizontal row with an optional icon followed by the title text. Every constructor stores its
 * values and calls Render once. Touches on the inner layout swap the background between its normal
 * and selected drawables and turn a finger lift into PerformClick on the ShinyButton itself.
 * IsEnabled dims and disables both the outer control and the inner layout.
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

namespace SyteRo.CustomUIControl
{
public class ShinyButton : RelativeLayout
{
    
    // General Values
    
    Context context;
    String title;
    
    
    // State
    
    bool enabled = true;
    /// <summary>
    /// Disabling sets the alpha to 0.5 and Enabled to false on both this view and btn. Disabling
    /// btn matters because Android does not call touch listeners on disabled views, so
    /// ShinyButton_Touch stops running. btn is null only before Render has run.
    /// </summary>
    public bool IsEnabled { get => enabled; 
        set
        {
            enabled = value;
            
            this.SetAlpha (enabled ? 1f : 0.5f);
            
            this.Enabled = value;
            
            if (btn != null)
                btn.Enabled = value;
        }
    }
    
    
    // Font styles
    
    float fontSize;
    
    
    // Image Style
    
    int iconResource;
    /// <summary>
    /// An iconResource of 0, the default in the two shorter constructors, means no icon.
    /// iconPadding is in pixels on all sides and is used only when above 0.
    /// </summary>
    int iconPadding;
    
    
    // Views
    
    ImageView backgroundImage;
    RelativeLayout btn;


    
    // -------------------------------
    // Constructors
    // -------------------------------
    
    public ShinyButton (Context context, String title)
        : base (context)
    {
        
        this.context = context;
        this.title = title;
        
        fontSize = 14;
        
        Render();
        
    }
    
    public ShinyButton (Context context, String title, float fontSize)
        : base (context)
    {
        
        this.context = context;
        this.title = title;
        this.fontSize = fontSize;
        
        Render ();
    }
    
    public ShinyButton (Context context, String title, float fontSize, int iconResource, int iconPadding)
        : base (context)
    {
        
        this.context = context;
        this.title = title;
        this.fontSize = fontSize;        
        this.iconResource = iconResource;
        this.iconPadding = iconPadding;
        
        Render ();
    }
    
    
    
    // -------------------------------
    // Render 
    // -------------------------------
    
    void Render()
    {
        
        // Btn

        btn = new RelativeLayout (context);
        btn.LayoutParameters = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
        
        
            // Add backgound image 
        
        backgroundImage = new ImageView (context);
        backgroundImage.LayoutParameters = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
        backgroundImage.SetScaleType (ImageView.ScaleType.CenterInside);
        // Normal-state drawable; ShinyButton_Touch switches to the _select variant while the
        // button is pressed.
        backgroundImage.SetBackgroundResource (Resource.Drawable.button_orange_wide);
        
        (backgroundImage.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterInParent);
        
        btn.AddView (backgroundImage);
        
        
        
        // Content Holder
        
        LinearLayout contentHolder = new LinearLayout (context);
        contentHolder.LayoutParameters = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
        // Lays out the icon, if any, and then the text from left to right.
        contentHolder.Orientation = Orientation.Horizontal;
        
        btn.AddView (contentHolder);
        
        
        
        // Render Icon and Text Holders
        
        if (iconResource > 0)
        {
            // Only a positive resource id adds an icon.
            ImageView iconView = new ImageView (context);
            iconView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            iconView.SetScaleType (ImageView.ScaleType.CenterInside);
            iconView.SetAdjustViewBounds(true);
            (iconView.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterInParent);
            
            if (iconPadding > 0)
            {
                iconView.SetPadding(iconPadding, iconPadding, iconPadding, iconPadding);
            }
            
            // Loads the stored resource id through the LoadImageResource extension.
            iconView.LoadImageResource(context, iconResource);

            contentHolder.AddView(iconView);    
        } 

        
        // Render Text

        TextView textView = new TextView(context);
        textView.Text = title;
        // Without an icon the text is centred in the whole row; with one it starts right after the
        // icon and is centred vertically.
        textView.Gravity = iconResource == 0 ? GravityFlags.Center : GravityFlags.Left | GravityFlags.CenterVertical;
        
        textView.SetTextColor(new Android.Graphics.Color(255, 147, 30));
        textView.SetTextSize (ComplexUnitType.Sp, fontSize);
        
        textView.SetTypeface (null, TypefaceStyle.Normal);
        
        RelativeLayout.LayoutParams textLayout = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
        // A MatchParent width in the horizontal row lets the text take the space left after the
        // icon.
        textView.LayoutParameters = textLayout;
        
        contentHolder.AddView (textView);
        
                
        // Add view
        
        this.AddView (btn);
        
        
        // Add Touch event handler
        
        btn.Touch += ShinyButton_Touch;
        
    }
    
    /// <summary>
    /// Down shows the selected background, Cancel restores the normal one, and Up restores it and
    /// raises the click, so Click listeners on the ShinyButton fire on release. Other actions, such
    /// as Move, are only logged.
    /// </summary>
    void ShinyButton_Touch (object sender, TouchEventArgs e)
    {
        var action = e.Event.Action;
        
        // Writes each touch action's name to the console.
        Console.WriteLine (action.ToString());
        
        switch (e.Event.Action)
        {
        case MotionEventActions.Cancel:
            
            backgroundImage.SetBackgroundResource (Resource.Drawable.button_orange_wide);
            
            break;
            
        case MotionEventActions.Down:
            
            backgroundImage.SetBackgroundResource (Resource.Drawable.button_orange_wide_select);
            
            break;
            
        case MotionEventActions.Up:
            
            backgroundImage.SetBackgroundResource (Resource.Drawable.button_orange_wide );
            this.PerformClick();
            break;
        }
    }    
}
}
