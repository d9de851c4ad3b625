/*
 * Draws a fixed-size rounded button with a top-to-bottom gradient, carrying either a single-line
 * bold title or a centred icon, depending on the constructor used. Both constructors store their
 * arguments and call Initialize, which picks the stroke width from ButtonType and the colours from
 * ColorProfile and adds the padded innerContent layout. They then call RenderTitleButton or
 * RenderIconButton, which rely on those values. Each render method builds a normal and a pressed
 * LayerDrawable for innerContent and registers GradientButton_Touch. That handler swaps between
 * the two drawables and turns a finger lift into PerformClick. SetEnabled dims the whole button to
 * half opacity when it is disabled.
 */
using Android.Widget;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Util;
using Android.Text.Style;
using Android.Text;
using Android.Content.Res;
using Android.Views;
using System;
using SyteRo;

namespace SyteRo.CustomUIControl
{
public class GradientButton : RelativeLayout
{
    
    // General Values
    
    Context context;
    /// <summary>
    /// Requested size in pixels. It becomes the button's own LayoutParams and, for title buttons,
    /// the title field's size as well.
    /// </summary>
    int width;
    int height;
    
    
    
    // Button Style / Type
    
    public enum ButtonType
    {
        Standard = 0,
        BarButton = 1,
    };

    /// <summary>
    /// Sets the stroke width in Initialize: 2 for Standard and 1 for BarButton, each passed through
    /// the Pixels extension.
    /// </summary>
    ButtonType buttonType;

    public enum ColorProfile
    {
        DarkGray = 0,
        BarGreen = 1,
        BarDarkGrayOrangeBorder = 2,
        Red = 3,
        White = 4
    };

    /// <summary>
    /// Selects the normal gradient, pressed gradient, text and stroke colours in Initialize.
    /// </summary>
    ColorProfile colorProfile;
    
    
    // Text Title Values
      
    int fontSize;
    /// <summary>
    /// Set only by the title constructor; it stays null for icon buttons.
    /// </summary>
    String title;
    /// <summary>
    /// Set per colour profile and used only by the title field.
    /// </summary>
    Android.Graphics.Color textColor;
    
    
    // Corner radius
    
    int cornerRadius;
    
    
    
    // Border / Stroke
    
    Android.Graphics.Color strokeColor;


    
    // Main / Pressed Colors
    
    Android.Graphics.Color mainColor1;
    /// <summary>
    /// mainColor1 and mainColor2 are the top and bottom of the normal gradient; pressedColor1 and
    /// pressedColor2 do the same for the pressed state.
    /// </summary>
    Android.Graphics.Color mainColor2;
    Android.Graphics.Color pressedColor1;
    Android.Graphics.Color pressedColor2;
    
    
    // Layer drawable (for icon)
    
    LayerDrawable layerDrawable;
    /// <summary>
    /// Normal and pressed backgrounds for innerContent. The render methods build them once, and
    /// GradientButton_Touch swaps between them.
    /// </summary>
    LayerDrawable pressedLayerDrawable;
    
    
    // Border / Stroke width
    
    int strokeWidth;
    
    
    // Title Field
    
    TextView titleField;
    
    
    // Icon
    
    ImageView iconView;
    /// <summary>
    /// Chooses which drawable RenderIconButton loads. icon and iconMargin are set only by the icon
    /// constructor.
    /// </summary>
    Icon icon;
    /// <summary>
    /// Margin in pixels on all four sides of the icon; a value of 0 or less leaves the default
    /// margins.
    /// </summary>
    int iconMargin;
    
    
    // Icons
    public enum Icon
    {
        BackArrow = 0, // Back arrow to the left
        Home = 1,
        Cog = 2,
        Plus = 3,
        ContactPersonAdd = 4
    };

    /// <summary>
    /// The setter writes through to titleField only when the text differs. Only the title
    /// constructor creates titleField, so the setter needs a button built that way.
    /// </summary>
    public string Title
    {
        get => title;
        set
        {
            title = value;
            if (titleField.Text != title)
                titleField.Text = title;
        }
    }

    // Border
    bool border;
    
    // Padding
    
    int[] padding;
    
    /// <summary>
    /// Receives the gradient background and the title or icon. Its margins come from padding, so
    /// the gradient is inset by those margins within the button's fixed size.
    /// </summary>
    RelativeLayout innerContent;
    

    
    // -------------------------------
    // Constructors
    // -------------------------------
    
    public GradientButton (Context context, 
                           int width, 
                           int height, 
                           string title,
                           ButtonType buttonType = ButtonType.Standard,
                           ColorProfile colorProfile = ColorProfile.DarkGray,
                           int fontSize = 12,
                           int cornerRadius = 7,
                           bool border = true,
                           int[] padding = null)
        : base (context)
    {
        
        // Store / Set values
        
        this.context = context;
        this.buttonType = buttonType;
        this.colorProfile = colorProfile;
        
        this.title = title;
        this.fontSize = fontSize;
        
        this.cornerRadius = cornerRadius;
        
        this.width = width;
        this.height = height;

        this.border = border;

        // A null padding becomes four zeros. A supplied array must hold at least four entries,
        // which Initialize reads as the left, top, right and bottom margins.
        if (padding == null)
        {
            this.padding = new int[]{0,0,0,0};
        }
        else
        {
            // The caller's array is kept by reference, but Initialize applies the margins only
            // once, so later changes to the array have no effect.
            this.padding = padding;
        }
        
        
        // Initialize / Build UI
        
        Initialize();

        // Must come after Initialize, which sets the colours, stroke width and innerContent that
        // rendering uses.
        RenderTitleButton();
        
    }
    
    public GradientButton (Context context, 
                           int width, 
                           int height, 
                           Icon icon,
                           ButtonType buttonType = ButtonType.Standard,
                           ColorProfile colorProfile = ColorProfile.DarkGray,
                           int iconMargin = 7,
                           int cornerRadius = 7,
                           bool border = true,
                           int[] padding = null)
        : base (context)
    {
        
        // Store / Set values
        
        this.context = context;
        this.buttonType = buttonType;
        this.colorProfile = colorProfile;
        
        this.icon = icon;
        this.iconMargin = iconMargin;
        
        this.cornerRadius = cornerRadius;
        
        this.width = width;
        this.height = height;

        this.border = border;

        if (padding == null)
        {
            this.padding = new int[]{0,0,0,0};
        }
        else
        {
            this.padding = padding;
        }
        
        
        // Initialize / Build UI
        
        Initialize();

        RenderIconButton();
        
    }
    
    /// <summary>
    /// Setting Enabled to false also stops Android from calling the Touch handler, because touch
    /// listeners run only on enabled views. The alpha comes from a zero-length AlphaAnimation whose
    /// FillAfter keeps the final value. For example, disabling gives a from/to of 0.5, and the
    /// button stays at half opacity until the next call.
    /// </summary>
    public void SetEnabled(bool value)
    {
        this.Enabled = value;
        
        float alpha = this.Enabled ?  1.0f : 0.5f;
        
        Android.Views.Animations.AlphaAnimation alphaUp = 
            new Android.Views.Animations.AlphaAnimation (alpha, alpha)
            { Duration = 0, FillAfter = true };
        
        this.StartAnimation (alphaUp);
    }

    

    
    // -------------------------------
    // Initialize
    // -------------------------------
    
    void Initialize ()
    {
        // Set Button Type values
        
        switch (buttonType)
        {
        // A ButtonType outside these two cases leaves strokeWidth at 0.
        case ButtonType.Standard:
            strokeWidth = 2.Pixels();
            break;
            
        case ButtonType.BarButton:
            strokeWidth = 1.Pixels();
            break;
        }
        
        // Set Color Profile values
        
        switch (colorProfile)
        {
            
        // Each case fills all six colour fields; a ColorProfile value with no case would leave
        // them at their default value.
        case ColorProfile.DarkGray:
            mainColor1 = new Android.Graphics.Color (67, 67, 67);
            mainColor2 = new Android.Graphics.Color (33, 33, 33);
            
            // Both pressed ends are the same, so the pressed state is a flat fill rather than a
            // gradient.
            pressedColor1 = Android.Graphics.Color.Black;
            pressedColor2 = Android.Graphics.Color.Black;
            
            textColor = Android.Graphics.Color.White;
            
            strokeColor = Android.Graphics.Color.DarkGray;
            break;
            
        case ColorProfile.White:
            mainColor1 = new Android.Graphics.Color (255, 255, 255);
            mainColor2 = new Android.Graphics.Color (255, 255, 255);
            
            // The pressed colours equal the normal ones, so pressing a White button shows no
            // colour change.
            pressedColor1 = Android.Graphics.Color.White;
            pressedColor2 = Android.Graphics.Color.White;
            
            textColor = Android.Graphics.Color.Black;
            
            strokeColor = Android.Graphics.Color.Black;
            break;
            
            // Dark Grey Background, Grey Border, Orange Text
            
        case ColorProfile.BarDarkGrayOrangeBorder:
            mainColor1 = new Android.Graphics.Color (67, 67, 67);
            mainColor2 = new Android.Graphics.Color (33, 33, 33);
            
            pressedColor1 = Android.Graphics.Color.Black;
            pressedColor2 = Android.Graphics.Color.Black;
            
            textColor =  new Android.Graphics.Color (255, 147, 30);
            
            strokeColor = Android.Graphics.Color.Gray;
            break;


            // Green Background - Green Border

        case ColorProfile.BarGreen:
            mainColor1 = new Android.Graphics.Color(124,176,124);
            mainColor2 = new Android.Graphics.Color(31,121,31);
            
            pressedColor1 = new Android.Graphics.Color(97,153,97);
            pressedColor2 = new Android.Graphics.Color(20,94,20);

            textColor =  Android.Graphics.Color.White;
            strokeColor = new Android.Graphics.Color(50, 96, 50);
            break;

        case ColorProfile.Red:
            
            mainColor1 = new Android.Graphics.Color(223, 00, 00);
            mainColor2 = new Android.Graphics.Color(143, 00, 00);
            
            pressedColor1 = new Android.Graphics.Color(180, 00, 00);
            pressedColor2 = new Android.Graphics.Color(100, 00, 00);
            
            
            textColor = Android.Graphics.Color.White;
            strokeColor = new Android.Graphics.Color(235, 235, 235);
            
            break;
            
        }
        
        
        
        // Create inner content for main button content
        
        innerContent = new RelativeLayout (context);
        // Fills the button, and the margins below shrink it by padding[0] through padding[3] as
        // left, top, right and bottom. For padding {4,2,4,2} on a 100 by 40 button, the gradient
        // covers 92 by 36.
        innerContent.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        
        ((innerContent.LayoutParameters as RelativeLayout.LayoutParams)).SetMargins(
            padding[0],
            padding[1],
            padding[2],
            padding[3]);
        
        // The render methods add the title or icon to innerContent rather than to the button
        // itself.
        this.AddView(innerContent);
        
        
        
    }
    
    
    // -------------------------------
    // Render Title Button
    // -------------------------------
    
    void RenderTitleButton()
    {
        
        // Define inner content drawables
        
        int radius = cornerRadius;
        
        
        // Eight values, one x and one y radius per corner, all equal to cornerRadius in pixels.
        float[] outerRadi = new float[] { radius, radius,   // Top left radius in px
            radius, radius,   // Top right radius in px
            radius, radius,   // Bottom right radius in px
            radius, radius    // Bottom left radius in px
        };
        
        // Insets of 0.01 px on each side make the shape's inner rectangle almost as large as the
        // outer one. The shape layer therefore paints only a band 0.01 px wide along the rounded
        // edge.
        float value = .01f;
        
        // Important if using outerRadi....
        
        RectF inset = new RectF(value, value, value, value);
        
        float[] innerRadi = new float[] { radius, radius,   // Top left radius in px
            radius, radius,   // Top right radius in px
            radius, radius,   // Bottom right radius in px
            radius, radius    // Bottom left radius in px
        };
        
        Android.Graphics.Drawables.Shapes.RoundRectShape rectShape = new Android.Graphics.Drawables.Shapes.RoundRectShape (outerRadi, inset, innerRadi);
        
        // A new ShapeDrawable has empty bounds, so the SetBounds calls below copy an empty
        // rectangle. The LayerDrawable later sets every layer's bounds to its own when its bounds
        // change.
        ShapeDrawable shapeDrawable = new ShapeDrawable (rectShape);
        
        // Inner Gradient
        
        GradientDrawable gradient = new GradientDrawable (GradientDrawable.Orientation.TopBottom,
                                                          new int[]{                                                                  mainColor1,
                                                                                                                                          mainColor2});        
        
        // Rounds the gradient to the same pixel radius as the shape layer.
        gradient.SetCornerRadius(cornerRadius);
        
        // Without a border the gradient has no stroke at all, whatever strokeWidth the ButtonType
        // chose.
        if (border)
            gradient.SetStroke (strokeWidth, strokeColor);
        
        gradient.SetBounds(
            shapeDrawable.Bounds.Left,
            shapeDrawable.Bounds.Top,
            shapeDrawable.Bounds.Right,
            shapeDrawable.Bounds.Bottom);        
        
        
        
        // Set drawables
        
        layerDrawable = new LayerDrawable (new Android.Graphics.Drawables.Drawable[] { gradient, shapeDrawable });
        // The gradient is the bottom layer and the shape draws over it. This normal background
        // shows until the first Down.
        innerContent.Background = layerDrawable;
        
        
        
        // Inner Pressed Gradient
        
        gradient = new GradientDrawable (GradientDrawable.Orientation.TopBottom,
                                         new int[]{                                                                  pressedColor1,
                                                                                                                         pressedColor2});        
        
        // The pressed background is built the same way with the pressed colours, and the same
        // shapeDrawable instance sits in both layer drawables.
        gradient.SetCornerRadius(cornerRadius);
        
        if (border)
            gradient.SetStroke (strokeWidth, strokeColor);
        
        gradient.SetBounds(
            shapeDrawable.Bounds.Left,
            shapeDrawable.Bounds.Top,
            shapeDrawable.Bounds.Right,
            shapeDrawable.Bounds.Bottom);        
        
        
        
        // Set drawables
        
        pressedLayerDrawable = new LayerDrawable (new Android.Graphics.Drawables.Drawable[] { gradient, shapeDrawable });
        
        
        // Initial button layout
        
        RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(width, height);
        // Fixes the button's own size at width by height pixels.
        this.LayoutParameters = layoutParams;

        
        // Title Field
        
        titleField = new TextView (context);
        titleField.Text = title;
        titleField.Gravity = GravityFlags.Center;
        
        titleField.SetTextColor(textColor);
        titleField.SetTextSize (ComplexUnitType.Sp, fontSize);
        
        titleField.SetTypeface (null, TypefaceStyle.Bold);
        
        // Restricts the field to one line of height, so longer titles do not make it taller.
        titleField.SetLines (1);
        
        // Uses the same pixel size as the button, then centres the field in innerContent.
        layoutParams = new RelativeLayout.LayoutParams(width, height);
        
        titleField.LayoutParameters = layoutParams;
        (titleField.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterInParent);
        
        innerContent.AddView (titleField);
        
        
        
        // Add Touch event handler
        
        base.Touch += GradientButton_Touch;
        
    }
    
    
    
    // -------------------------------
    // Render Icon Button
    // -------------------------------
    
    void RenderIconButton()
    {
        
        // Define inner content drawables
        
        int radius = cornerRadius;
        
        
        // Same rounded shape and gradient construction as RenderTitleButton; only the child added
        // to innerContent differs.
        float[] outerRadi = new float[] { radius, radius,   // Top left radius in px
            radius, radius,   // Top right radius in px
            radius, radius,   // Bottom right radius in px
            radius, radius    // Bottom left radius in px
        };
        
        float value = .01f;
        
        // Important if using outerRadi....
        
        RectF inset = new RectF(value, value, value, value);
        
        float[] innerRadi = new float[] { radius, radius,   // Top left radius in px
            radius, radius,   // Top right radius in px
            radius, radius,   // Bottom right radius in px
            radius, radius    // Bottom left radius in px
        };
        
        Android.Graphics.Drawables.Shapes.RoundRectShape rectShape = new Android.Graphics.Drawables.Shapes.RoundRectShape (outerRadi, inset, innerRadi);
        
        ShapeDrawable shapeDrawable = new ShapeDrawable (rectShape);
        
        // Inner Gradient
        
        GradientDrawable gradient = new GradientDrawable (GradientDrawable.Orientation.TopBottom,
                                                          new int[]{                                                                   mainColor1,
                                                                                                                                           mainColor2});        
        
        gradient.SetCornerRadius(cornerRadius);
        
        if (border)
            gradient.SetStroke (strokeWidth, strokeColor);
        
        gradient.SetBounds(
            shapeDrawable.Bounds.Left,
            shapeDrawable.Bounds.Top,
            shapeDrawable.Bounds.Right,
            shapeDrawable.Bounds.Bottom);        
        
        
        
        // Set drawables
        
        layerDrawable = new LayerDrawable (new Android.Graphics.Drawables.Drawable[] { gradient, shapeDrawable });
        innerContent.Background = layerDrawable;
        
        
        
        // Inner Pressed Gradient
        
        gradient = new GradientDrawable (GradientDrawable.Orientation.TopBottom,
                                         new int[]{                                                                  pressedColor1,
                                                                                                                         pressedColor2});        
        
        gradient.SetCornerRadius(cornerRadius);
        
        if (border)
            gradient.SetStroke (strokeWidth, strokeColor);
        
        gradient.SetBounds(
            shapeDrawable.Bounds.Left,
            shapeDrawable.Bounds.Top,
            shapeDrawable.Bounds.Right,
            shapeDrawable.Bounds.Bottom);        
       
        
        // Set drawables
        
        pressedLayerDrawable = new LayerDrawable (new Android.Graphics.Drawables.Drawable[] { gradient, shapeDrawable });
        
        
        // Initial button layout
        
        RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(width, height);
        this.LayoutParameters = layoutParams;
        
        
        
        // Render Icon Image View
        
        // Icon View
        
        iconView = new ImageView (context);
        // Wraps the image's size and centres it. SetAdjustViewBounds keeps the image's aspect
        // ratio when the view is constrained.
        iconView.LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        iconView.SetScaleType (ImageView.ScaleType.CenterInside);
        iconView.SetAdjustViewBounds(true);
        (iconView.LayoutParameters as RelativeLayout.LayoutParams).AddRule (LayoutRules.CenterInParent);
        
        // Applies iconMargin in pixels on every side, so the default of 7 puts 7 px around the
        // icon.
        if (iconMargin > 0)
        {
            (iconView.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(
                iconMargin,
                iconMargin,
                iconMargin,
                iconMargin);
        }
        
        // Maps each Icon value to a drawable through the LoadImageResource extension. A value with
        // no case leaves the view without an image.
        switch (icon)
        {
            // Back arrow to the left
            
        case Icon.BackArrow:
            
            iconView.LoadImageResource(context, Resource.Drawable.back_arrow_white);
            
            break;
            
            //Home    
        case Icon.Home:
            
            iconView.LoadImageResource(context, Resource.Drawable.menu_menu);
            
            break;
            
        case Icon.Cog:
            
            iconView.LoadImageResource(context, Resource.Drawable.cog);
            
            break;
            
        case Icon.Plus:
            
            iconView.LoadImageResource(context, Resource.Drawable.add_sign);
            
            break;
            
        case Icon.ContactPersonAdd:
            
            iconView.LoadImageResource(context, Resource.Drawable.contact_person_add);
            
            break;
        }
        
        innerContent.AddView(iconView);    
        
        
        // Add Touch event handler
        
        base.Touch += GradientButton_Touch;

    }
    
    /// <summary>
    /// Runs only while the button is enabled, because Android skips touch listeners on disabled
    /// views. Down shows the pressed background, Cancel restores the normal one, and Up restores it
    /// and raises the click so Click listeners fire on release. Xamarin's Handled default of true
    /// keeps the later events of the gesture coming here.
    /// </summary>
    void GradientButton_Touch (object sender, TouchEventArgs e)
    {
        
        switch (e.Event.Action)
        {
        case MotionEventActions.Cancel:
            
            innerContent.Background = layerDrawable;
            
            break;
            
        case MotionEventActions.Down:
            
            innerContent.Background = pressedLayerDrawable;
            
            break;
            
        case MotionEventActions.Up:
            
            innerContent.Background = layerDrawable;
            this.PerformClick();
            break;
        }
    }    
    
}
}
