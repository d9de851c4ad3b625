/*
 * Builds Android views in code for the app's screens: nested static factories each construct a
 * view or a small view tree, give it layout parameters in pixels (mostly RelativeLayout ones, with
 * dp values converted through DisplayHelper) and return it for the caller to add to a parent. Most
 * backgrounds are GradientDrawables, so rounded corners, strokes and flat fills go through
 * Graphics, which the sub-header, info-box and list builders call. Views that must find each other
 * share the fixed ids in FixedViewId: the rounded list builders give their top bar, bottom bar and
 * list those ids and link them with Below and Above rules, so the ids must stay unique within one
 * parent. GlobalUI supplies shared margins and corner radii, and TalreLio.Global supplies the OS
 * version that picks spinner layouts and status-bar handling.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;

using SyteRo.Classes;
using SyteRo.CustomUIControl;
using TalreLio.Geometry;
using System.IO;
using Square.Picasso;
using ImageViews.Rounded;
using TalreLio;
using System.Collections.Generic;
using Android;
using Android.OS;
using TalreLio.Sys;
using Java.Net;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using static TalreLio.Messaging.Messages.NavigationMessage;
using Resources = Android.Content.Res.Resources;

namespace SyteRo.Helper
{
    using Activity = Android.App.Activity;
    /// <summary>
    /// Static container with no instance state. Most factories below set LayoutParameters on the
    /// view before returning it, usually RelativeLayout params, so the result is meant for a
    /// RelativeLayout parent unless a method says otherwise.
    /// </summary>
    public class UIHelper
    {
        /// <summary>
        /// Builds a solid bar in color. width and height become the view's size, and x and y its
        /// left and top margins, all in pixels, so inside a RelativeLayout the bar's top-left
        /// corner sits at (x, y). For example, height 1 with width 300 gives a 300-pixel horizontal
        /// rule, and width 1 gives a vertical one.
        /// </summary>
        public static View GetLineView(Context context, int x, int y, int width, int height, Color color)
        {
            RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
            lp.LeftMargin = x;
            lp.TopMargin = y;

            View lineView = new View(context);

            lineView.LayoutParameters = lp;
            lineView.SetBackgroundColor(color);

            return lineView;
        }

        public static class LineFactory
        {
            /// <summary>
            /// Same construction as GetLineView: RelativeLayout params of width by height, offset
            /// by left and top margins x and y, with the background painted in color.
            /// </summary>
            public static View Create(Context context, int x, int y, int width, int height, Color color)
            {
                var lp = new RelativeLayout.LayoutParams(width, height);
                lp.LeftMargin = x;
                lp.TopMargin = y;

                var lineView = new Android.Views.View(context);

                lineView.LayoutParameters = lp;
                lineView.SetBackgroundColor(color);

                return lineView;
            }
        }

        public static class ButtonFactory
        {
            /// <summary>
            /// Convenience overload that passes null for the icon view margins and leaves their
            /// handling to TransparentRoundedButton.
            /// </summary>
            public static TransparentRoundedButton CreateIconButton(Context context, string labelText, int iconResourceId, int x, int y, int width, int height)
            {
                return ButtonFactory.CreateIconButton(context, labelText, iconResourceId, x, y, width, height, null);
            }

            public static TransparentRoundedButton CreateIconButton(Context context, string labelText, int iconResourceId, int x, int y, int width, int height, int[] iconViewMargins)
            {
                // The button's size and position are fixed by these params: width by height
                // pixels, with x and y as left and top margins in a RelativeLayout parent.
                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                lp.LeftMargin = x;
                lp.TopMargin = y;

                TransparentRoundedButton button = new TransparentRoundedButton(context, labelText, iconResourceId, NavigationEvent.None, iconViewMargins);
                button.LayoutParameters = lp;

                return button;
            }

            /// <summary>
            /// Stacks two children in a width by height RelativeLayout. The first is the background
            /// drawable in a centered ImageView of the same size. The second is a label that fills
            /// the whole layout with centered text, and because it is added second it draws on top.
            /// The label uses orange text (255, 147, 30) at fontSize sp, default 24, in the normal
            /// typeface.
            /// </summary>
            public static RelativeLayout CreateJALLALIXButton(Context context, string labelText, int width, int height, float fontSize = 24)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);
                baseLayout.LayoutParameters = new RelativeLayout.LayoutParams(width, height);

                ImageView ivBackground = new ImageView(context);
                ivBackground.LayoutParameters = new RelativeLayout.LayoutParams(width, height);
                ivBackground.SetScaleType(ImageView.ScaleType.CenterInside);
                // The drawable is set as the view's background, so it is stretched to the full
                // width by height of the ImageView.
                ivBackground.SetBackgroundResource(Resource.Drawable.dark_grey_orange_border_button);
                (ivBackground.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
                baseLayout.AddView(ivBackground);




                TextView label = new TextView(context);
                label.Text = labelText;
                label.Gravity = GravityFlags.Center;
                label.SetTextColor(new Color(255,147,30));
                label.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);
                label.SetTypeface(null, TypefaceStyle.Normal);

                // MatchParent on both axes makes the label cover the whole button, so
                // Gravity.Center centers the text within the button, not just within the text's
                // own measured bounds.
                RelativeLayout.LayoutParams labelLayoutParams = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
                label.LayoutParameters = labelLayoutParams;

                baseLayout.AddView(label);

                return baseLayout;
            }
            
            /// <summary>
            /// Builds a dark button. A top-to-bottom gradient from (67, 67, 67) to (33, 33, 33)
            /// with rounded corners is overlaid by a thin outline shape, behind a centered white
            /// bold label. cornerRadius is in pixels and defaults to 8, and fontSize is in sp and
            /// defaults to 16. The layout itself is width by height pixels with a 5 dp margin on
            /// every side, so in its parent it takes up width plus 10 dp horizontally.
            /// </summary>
            public static RelativeLayout CreateDarkButton(Context context, string labelText, int width, int height, int cornerRadius = 8, float fontSize = 16)
            {
                Color borderColor = new Color(67, 67, 67);
                Color backgroundColor = new Color(33, 33, 33);

                
                // Corner radius
                int radius = cornerRadius;
                // Create radius array
                float[] outerRadius = new float[] { radius, radius, radius, radius, radius, radius, radius, radius };
                // Insets
                float inset = 0.01f;
                // RoundRectShape reads this RectF as distances from each outer edge to the inner
                // cut-out, not as coordinates. With 0.01 on every side, the filled ring between
                // the outer rounded rectangle and the cut-out is a hundredth of a pixel wide.
                RectF innerRect = new RectF(inset, inset, inset, inset);
                // Eight values give the x and y radius for each corner, clockwise from top-left.
                // All are equal here, so every corner of the cut-out is rounded the same way as
                // the outer shape.
                float[] innerRadius = new float[] { radius, radius, radius, radius, radius, radius, radius, radius };

                // This is a stroke, not a fill (anti-aliased).
                ShapeDrawable bgDrawable = new ShapeDrawable(
                    new RoundRectShape(outerRadius, innerRect, innerRadius));


                // Color converts implicitly to its ARGB int, so the two colors become the gradient
                // stops: the top edge starts at borderColor and fades to backgroundColor at the
                // bottom.
                GradientDrawable gradientDrawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new int[] { borderColor, backgroundColor });
                gradientDrawable.SetCornerRadius(radius);
                // The ShapeDrawable has no bounds assigned yet, so its empty starting bounds are
                // what get copied here. The LayerDrawable later gives both layers its own bounds
                // once the view sizes its background.
                gradientDrawable.SetBounds(bgDrawable.Bounds.Left, bgDrawable.Bounds.Top, bgDrawable.Bounds.Right, bgDrawable.Bounds.Bottom);

                // Layers draw in array order, so the gradient is painted first and the outline
                // shape goes over it. The shape's paint color is never set here, so it draws with
                // ShapeDrawable's default paint.
                LayerDrawable bg = new LayerDrawable(new Drawable[] { gradientDrawable, bgDrawable });

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams baseLayoutParams = new RelativeLayout.LayoutParams(width, height);
                // 5 dp is converted to pixels once and used for all four margins.
                int baseLayoutMargin = DisplayHelper.GetPixelsFromDips(5);
                baseLayoutParams.SetMargins(baseLayoutMargin, baseLayoutMargin, baseLayoutMargin, baseLayoutMargin);
                baseLayout.LayoutParameters = baseLayoutParams;

                // The layered drawable becomes the layout's background and is stretched to the
                // layout's full width by height.
                baseLayout.SetBackgroundDrawable(bg);

                TextView label = new TextView(context);
                label.Text = labelText;
                label.Gravity = GravityFlags.Center;
                label.SetTextColor(Color.White);
                label.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);  
                label.SetTypeface(null, TypefaceStyle.Bold);

                // -1 on both axes is MATCH_PARENT, so the label covers the whole fixed-size button
                // and Gravity.Center centers the text inside it.
                RelativeLayout.LayoutParams labelLayoutParams = new RelativeLayout.LayoutParams(-1, -1);
                label.LayoutParameters = labelLayoutParams;

                baseLayout.AddView(label);

                return baseLayout;
            }
            
            /// <summary>
            /// Layers a round background and an icon, each in a w by h ImageView centered in the
            /// returned RelativeLayout. The icon view is added second, so it draws over the
            /// background. The returned layout gets no LayoutParameters of its own, so the parent's
            /// default params apply when a caller adds it.
            /// </summary>
            public static RelativeLayout CreateLargeContactAndLinkIconButton(Context context, ContactAndLinkIcon icon, int w, int h)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);

                ImageView ivBackgroundIcon = new ImageView(context);
                ivBackgroundIcon.LayoutParameters = new RelativeLayout.LayoutParams(w, h);
                ivBackgroundIcon.SetScaleType(ImageView.ScaleType.CenterInside);
                // The background image is loaded through the LoadImageResource extension, the same
                // path the icon cases below use.
                ivBackgroundIcon.LoadImageResource(context, Resource.Drawable.icon_background_56dp);

                (ivBackgroundIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
                baseLayout.AddView(ivBackgroundIcon);

                ImageView ivIcon = new ImageView(context);
                ivIcon.LayoutParameters = new RelativeLayout.LayoutParams(w, h);
                ivIcon.SetScaleType(ImageView.ScaleType.CenterInside);

                (ivIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
                baseLayout.AddView(ivIcon);

                // Every enum member has a case. All members except Paragraph load their 56 dp
                // drawable through LoadImageResource. Paragraph is instead set as the icon view's
                // background, which fills the view's w by h bounds.
                switch (icon)
                {
                    case ContactAndLinkIcon.Email:

                        ivIcon.LoadImageResource(context, Resource.Drawable.email_icon_56dp);
                        break;
                    case ContactAndLinkIcon.Globe:

                        ivIcon.LoadImageResource(context, Resource.Drawable.globe_icon_56dp);
                        break;
                    case ContactAndLinkIcon.Location:

                        ivIcon.LoadImageResource(context, Resource.Drawable.location_icon_56dp);
                        break;
                    case ContactAndLinkIcon.Phone:

                        ivIcon.LoadImageResource(context, Resource.Drawable.phone_icon_56dp);
                        break;
                    case ContactAndLinkIcon.Ball:

                        ivIcon.LoadImageResource(context, Resource.Drawable.ball_icon_56dp);
                        break;
                    case ContactAndLinkIcon.Whistle:

                        ivIcon.LoadImageResource(context, Resource.Drawable.whistle_icon_56dp);
                        break;
                    case ContactAndLinkIcon.Calender:

                        ivIcon.LoadImageResource(context, Resource.Drawable.calender_icon_56dp);
                        break;
                    case ContactAndLinkIcon.Time:

                        ivIcon.LoadImageResource(context, Resource.Drawable.time_icon_56dp);
                        break;
                    case ContactAndLinkIcon.Search:

                        ivIcon.LoadImageResource(context, Resource.Drawable.search_icon_56dp);
                        break;

                    case ContactAndLinkIcon.Paragraph:
                        ivIcon.SetBackgroundResource(Resource.Drawable.paragraph_icon_56dp);
                        break;
                }

                return baseLayout;
            }
            
            /// <summary>
            /// Same two-layer structure as the large variant, but with 30 dp drawables. Both the
            /// background and every icon are set as view backgrounds, so each one fills its w by h
            /// view.
            /// </summary>
            public static RelativeLayout CreateSmallContactAndLinkIconButton(Context context, ContactAndLinkIcon icon, int w, int h)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);

                ImageView ivBackgroundIcon = new ImageView(context);
                ivBackgroundIcon.LayoutParameters = new RelativeLayout.LayoutParams(w, h);
                ivBackgroundIcon.SetScaleType(ImageView.ScaleType.CenterInside);
                ivBackgroundIcon.SetBackgroundResource(Resource.Drawable.icon_background_30dp);
                (ivBackgroundIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
                baseLayout.AddView(ivBackgroundIcon);

                ImageView ivIcon = new ImageView(context);
                ivIcon.LayoutParameters = new RelativeLayout.LayoutParams(w, h);
                ivIcon.SetScaleType(ImageView.ScaleType.CenterInside);

                (ivIcon.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
                baseLayout.AddView(ivIcon);

                // Only eight members are handled here. Time and Paragraph match no case, which
                // leaves the icon view empty, so only the round background shows.
                switch (icon)
                {
                    case ContactAndLinkIcon.Email:

                        ivIcon.SetBackgroundResource(Resource.Drawable.email_icon_30dp);
                        break;
                    case ContactAndLinkIcon.Globe:

                        ivIcon.SetBackgroundResource(Resource.Drawable.globe_icon_30dp);
                        break;
                    case ContactAndLinkIcon.Location:

                        ivIcon.SetBackgroundResource(Resource.Drawable.location_icon_30dp);
                        break;
                    case ContactAndLinkIcon.Phone:

                        ivIcon.SetBackgroundResource(Resource.Drawable.phone_icon_30dp);
                        break;
                    case ContactAndLinkIcon.Ball:

                        ivIcon.SetBackgroundResource(Resource.Drawable.ball_icon_30dp);
                        break;
                    case ContactAndLinkIcon.Whistle:

                        ivIcon.SetBackgroundResource(Resource.Drawable.whistle_icon_30dp);
                        break;
                    case ContactAndLinkIcon.Calender:

                        ivIcon.SetBackgroundResource(Resource.Drawable.calender_icon_30dp);
                        break;
                    case ContactAndLinkIcon.Search:

                        ivIcon.SetBackgroundResource(Resource.Drawable.search_icon_30dp);
                        break;
                }

                return baseLayout;
            }

            /// <summary>
            /// Wraps the back-arrow image in a wrap-content RelativeLayout with 10 dp of padding
            /// above and below the arrow and none at the sides.
            /// </summary>
            public static RelativeLayout CreateNavigationBarBackButton(Context context)
            {
                RelativeLayout layout = new RelativeLayout(context);
                layout.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                layout.SetPadding(0, DisplayHelper.GetPixelsFromDips(10), 0, DisplayHelper.GetPixelsFromDips(10));

                ImageView back = new ImageView(context);
                // The arrow gets the fixed id 200. The home variant uses the same id, so a caller
                // can find the image with FindViewById(200) in either button.
                back.Id = 200;

                back.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                // With adjust-view-bounds on and a wrap-content size, the ImageView takes on the
                // drawable's own size and keeps its aspect ratio.
                back.SetAdjustViewBounds(true);
                back.SetScaleType(ImageView.ScaleType.CenterInside);
                back.SetImageResource(Resource.Drawable.IcnBckArrow);


                layout.AddView(back);

                return layout;
            }

            /// <summary>
            /// Same structure as the back button, with a different arrow drawable and the same
            /// image id 200. Here the image's height is MatchParent instead of wrap-content, so its
            /// height follows the padded layout.
            /// </summary>
            public static RelativeLayout CreateNavigationBarHomeButton(Context context)
            {

                RelativeLayout layout = new RelativeLayout(context);
                layout.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
                layout.SetPadding(0, DisplayHelper.GetPixelsFromDips(10), 0, DisplayHelper.GetPixelsFromDips(10));

                ImageView back = new ImageView(context);
                back.Id = 200;

                back.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.MatchParent);
                back.SetAdjustViewBounds(true);
                back.SetScaleType(ImageView.ScaleType.CenterInside);
                back.SetImageResource(Resource.Drawable.IcnBckArrowHome);

                layout.AddView(back);

                return layout;
            }


            /// <summary>
            /// Same layered gradient-and-outline background as CreateDarkButton, but with a fixed
            /// 7-pixel corner radius, no outer margins and a 12 sp bold white label filling the
            /// button.
            /// </summary>
            public static RelativeLayout CreateToolBarButton(Context context, int width, int height, string title)
            {

                Color borderColor = new Color(67, 67, 67);
                Color backgroundColor = new Color(33, 33, 33);


                // Corner radius
                int radius = 7;
                // Create radius array
                float[] outerRadius = new float[] { radius, radius, radius, radius, radius, radius, radius, radius };
                // Insets
                float inset = 0.01f;
                RectF innerRect = new RectF(inset, inset, inset, inset);
                float[] innerRadius = new float[] { radius, radius, radius, radius, radius, radius, radius, radius };

                // This is a stroke, not a fill (anti-aliased).
                ShapeDrawable bgDrawable = new ShapeDrawable(
                    new RoundRectShape(outerRadius, innerRect, innerRadius));


                GradientDrawable gradientDrawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new int[] { borderColor, backgroundColor });
                gradientDrawable.SetCornerRadius(radius);
                gradientDrawable.SetBounds(bgDrawable.Bounds.Left, bgDrawable.Bounds.Top, bgDrawable.Bounds.Right, bgDrawable.Bounds.Bottom);

                LayerDrawable bg = new LayerDrawable(new Drawable[] { gradientDrawable, bgDrawable });

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams baseLayoutParams = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = baseLayoutParams;

                baseLayout.SetBackgroundDrawable(bg);

                TextView label = new TextView(context);
                label.Text = title;
                label.Gravity = GravityFlags.Center;
                label.SetTextColor(Color.White);
                label.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                label.SetTypeface(null, TypefaceStyle.Bold);

                RelativeLayout.LayoutParams labelLayoutParams = new RelativeLayout.LayoutParams(-1, -1);
                label.LayoutParameters = labelLayoutParams;

                baseLayout.AddView(label);

                return baseLayout;
            }

            public static GradientButton CreateSubHeaderBarButton(Context context, string title)
            {
                // GlobalUI's singleton supplies the bar-button corner radius, so every sub-header
                // button shares it.
                GlobalUI ui = GlobalUI.Instance;

                // m is 2 dp converted to pixels. It is passed four times as the button's side
                // values below.
                int m = DisplayHelper.GetPixelsFromDips(2);

                // The button is 100 by 40 dp, uses the BarButton type and the
                // BarDarkGrayOrangeBorder profile, and is given 12 and GlobalUI's
                // BarButtonCornerRadius.
                GradientButton btn = new GradientButton(context, DisplayHelper.GetPixelsFromDips(100),
                    DisplayHelper.GetPixelsFromDips(40), title, GradientButton.ButtonType.BarButton,
                    GradientButton.ColorProfile.BarDarkGrayOrangeBorder, 12, ui.BarButtonCornerRadius, true,
                    new int[] { m, m, m, m});

                return btn;
            }

            /// <summary>
            /// Selects the drawable in the two contact-and-link icon builders. The large builder
            /// maps all ten members, while the small one maps only the first eight, so Time and
            /// Paragraph show an empty icon there.
            /// </summary>
            public enum ContactAndLinkIcon
            {
                Email,
                Globe,
                Location,
                Phone,
                Ball,
                Whistle,
                Calender,
                Search,
                Time,
                Paragraph
            }
        }

       

        /// <summary>
        /// Two families of overloads. The non-generic ones always produce RelativeLayout params,
        /// and the generic ones get their params type from LayoutParametersFactory. In both
        /// families, the short overloads turn the shadow on for every color except pure black.
        /// </summary>
        public static class TextViewFactory
        {
            /// <summary>
            /// Height is always wrap-content (-2); only the width is given. For example,
            /// Color.White gives shadow = true and Color.Black gives false, while a near-black such
            /// as (1, 1, 1) still compares unequal to black and gets the shadow.
            /// </summary>
            public static TextView Create(Context context,
                string text,
                int x,
                int y,
                int width,
                Color color,
                int fontSize = 14,
                bool bold = false,
                GravityFlags textAlignment = GravityFlags.Left)
            {
                var shadow = (color != Color.Black);
                return Create(context, text, x, y, width, color, fontSize, bold, textAlignment, shadow);
            }

            public static TextView Create(Context context,
                string text,
                int x,
                int y,
                int width,
                Color color,
                int fontSize,
                bool bold,
                GravityFlags textAlignment,
                bool shadow)
            {
                // Traced in order: -1 is first turned into -2, and the second check then turns it
                // back into -1; -2 becomes -1. So either input leaves as -1, which RelativeLayout
                // treats as MATCH_PARENT, while any other width passes through unchanged.
                if (width == -1)
                {
                    width = -2;
                }
                if (width == -2)
                {
                    width = -1;
                }

                

                TextView tv = new TextView(context);

                tv.Text = text;
                tv.Gravity = textAlignment;
                tv.SetTextColor(color);
                tv.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);

                var lp = tv.LayoutParameters;
                // New RelativeLayout params of width by wrap-content replace whatever the view
                // had. The left and top margins below then put the view at (x, y) in a
                // RelativeLayout parent.
                lp = new RelativeLayout.LayoutParams(width, -2);
                (lp as RelativeLayout.LayoutParams).LeftMargin = x;
                (lp as RelativeLayout.LayoutParams).TopMargin = y;
                tv.LayoutParameters = lp;

                // Only bold changes the typeface; false keeps the TextView's default.
                if (bold)
                {
                    tv.SetTypeface(null, TypefaceStyle.Bold);
                }

                // With shadow set, the text gets the fixed half-transparent black shadow from
                // AddShadow.
                if (shadow)
                {
                    TextViewFactory.AddShadow(tv);
                }

                return tv;
            }

            /// <summary>
            /// Same black-means-no-shadow rule as the non-generic overload, forwarding to the
            /// generic full version.
            /// </summary>
            public static TextView Create<TLayoutParams>(Context context,
                string text,
                int x,
                int y,
                int width,
                Color color,
                int fontSize,
                bool bold,
                GravityFlags textAlignment)
                where TLayoutParams : ViewGroup.LayoutParams
            {
                var shadow = (color != Color.Black);
                return Create<TLayoutParams>(context, text, x, y, width, color, fontSize, bold, textAlignment, shadow);
            }

            /// <summary>
            /// Layout params come from LayoutParametersFactory, with margins (x, y, 0, 0) and a
            /// wrap-content height. Width is passed through unchanged, unlike the -1/-2 mapping in
            /// the non-generic Create. If TLayoutParams is neither RelativeLayout.LayoutParams nor
            /// LinearLayout.LayoutParams, the factory returns null and the view is given null
            /// layout parameters.
            /// </summary>
            public static TextView Create<TLayoutParams>(Context context,
                string text,
                int x,
                int y,
                int width,
                Color color,
                int fontSize,
                bool bold,
                GravityFlags textAlignment,
                bool shadow)
                where TLayoutParams : ViewGroup.LayoutParams
            {
                TextView tv = new TextView(context);

                tv.Text = text;
                tv.Gravity = textAlignment;
                tv.SetTextColor(color);
                tv.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);

                tv.LayoutParameters = UIHelper.LayoutParametersFactory.Create<TLayoutParams>(x, y, width, -2);

                if (bold)
                {
                    tv.SetTypeface(null, TypefaceStyle.Bold);
                }

                if (shadow)
                {
                    TextViewFactory.AddShadow(tv);
                }

                return tv;
            }

            /// <summary>
            /// Builds full-width, 16 sp, bold, white, centered text with the shadow on, since -1
            /// comes out of the width mapping as MATCH_PARENT. The text is then centered vertically
            /// in a RelativeLayout parent. The cast cannot fail because the non-generic Create
            /// always assigns RelativeLayout params.
            /// </summary>
            public static TextView CreateWhiteActivityStatusText(Context context, string text)
            {
                var label = UIHelper.TextViewFactory.Create(context, text, 0, 0, -1, Color.White, 16, true, GravityFlags.Center, true);
                (label.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                return label;
            }

            /// <summary>
            /// Same as the white variant, but in dark gray with the shadow switched off explicitly.
            /// </summary>
            public static TextView CreateGrayActivityStatusText(Context context, string text)
            {
                var label = UIHelper.TextViewFactory.Create(context, text,
                    0, 0, -1,
                    Color.DarkGray, 16, true,
                    GravityFlags.Center, false);

                (label.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);

                return label;
            }

            /// <summary>
            /// Shadow radius is 0, the offset is one pixel right and one pixel down, and the color
            /// is black at alpha 127 of 255, about half opacity.
            /// </summary>
            public static void AddShadow(TextView tv)
            {
                tv.SetShadowLayer(0.0f, 1.0f, 1.0f, new Color(0, 0, 0, 127));
            }

            
         
        }

        public static class EditTextFactory
        {
            /// <summary>
            /// Creates an EditText with the given initial text, hint, alignment, color and text
            /// size in sp. Its layout params are RelativeLayout width by height in pixels, with no
            /// margins.
            /// </summary>
            public static EditText Create(Context context, string text, string hint, int width, int height, Color color, int fontSize, bool bold, GravityFlags textAlignment)
            {
                EditText et = new EditText(context);

                et.Text = text;
                et.Hint = hint;
                et.Gravity = textAlignment;
                et.SetTextColor(color);
                et.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);

                if (bold)
                {
                    et.SetTypeface(null, TypefaceStyle.Bold);
                }

                et.LayoutParameters = new RelativeLayout.LayoutParams(width, height);

                return et;
            }
            /// <summary>
            /// When blackCursor is true, this variant takes its EditText from the DualModeEditText
            /// layout resource instead of constructing one. The layout's root element must be an
            /// EditText, or the cast throws InvalidCastException.
            /// </summary>
            public static EditText Create(Context context, string text, string hint, int width, int height, Color color, bool blackCursor, int fontSize, bool bold, GravityFlags textAlignment)
            {
                EditText et;
                if (blackCursor)
                {
                    LayoutInflater inflater = (LayoutInflater) context.GetSystemService(Context.LayoutInflaterService);
                    // Inflating with a null root gives the view no parent-generated params, so the
                    // RelativeLayout params assigned further down are the only ones it has.
                    et = (EditText)inflater.Inflate(Resource.Layout.DualModeEditText, null);
                }
                else
                {
                    et = new EditText(context);
                }

                et.Text = text;
                et.Hint = hint;
                et.Gravity = textAlignment;
                et.SetTextColor(color);
                et.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);

                if (bold)
                {
                    et.SetTypeface(null, TypefaceStyle.Bold);
                }

                et.LayoutParameters = new RelativeLayout.LayoutParams(width, height);

                return et;
            }

            /// <summary>
            /// TLP has no constraint. Only RelativeLayout.LayoutParams and
            /// LinearLayout.LayoutParams are recognised, each sized width by height. Any other type
            /// argument leaves the EditText without layout parameters, so the parent supplies
            /// defaults when the view is added.
            /// </summary>
            public static EditText Create<TLP>(Context context, string text, string hint, int width, int height, Color color, int fontSize, bool bold, GravityFlags textAlignment)
            {
                EditText et = new EditText(context);

                et.Text = text;
                et.Hint = hint;
                et.Gravity = textAlignment;
                et.SetTextColor(color);
                et.SetTextSize(Android.Util.ComplexUnitType.Sp, fontSize);

                if (bold)
                {
                    et.SetTypeface(null, TypefaceStyle.Bold);
                }

                // The types must match exactly; a subclass of either params type falls through
                // both branches.
                if (typeof(TLP) == typeof(RelativeLayout.LayoutParams))
                {
                    et.LayoutParameters = new RelativeLayout.LayoutParams(width, height);
                }
                else if (typeof(TLP) == typeof(LinearLayout.LayoutParams))
                {
                    et.LayoutParameters = new LinearLayout.LayoutParams(width, height);
                }

                return et;
            }
        }

        public static class ComboButtonFactory
        {
            // SpinnerItemData class definition
            [JsonObject]
            public class SpinnerItemData
            {
                public string Id { get; set; }

                /// <summary>
                /// JsonProperty maps DisplayText to the JSON key Name, so serialized data uses Name
                /// while code uses DisplayText. Id, Shortening and Sort keep their own names.
                /// </summary>
                [JsonProperty("Name")]
                public string DisplayText { get; set; }

                public string Shortening { get; set; }

                /// <summary>
                /// The adapter builders in this file add items in list order and do not read Sort.
                /// </summary>
                public int Sort { get; set; }

                /// <summary>
                /// Shortening and Sort are optional; only id and displayText must be given.
                /// </summary>
                public SpinnerItemData(
                    string id,
                    string displayText,
                    string shortening = "",
                    int sort = 0)
                {
                    this.Id = id;
                    this.DisplayText = displayText;
                    this.Shortening = shortening;
                    this.Sort = sort;
                }
            }

            // Provides an adapter for a spinner with the passed texts as entries.
            public static ArrayAdapter<SpinnerItemData> CreateAdapter(Context context, string[] texts)
            {
                List<SpinnerItemData> items = new List<SpinnerItemData>();
                // Each text becomes both the DisplayText and the Shortening of a new item, with an
                // empty Id.
                texts.ForEach(t => { items.Add(new SpinnerItemData("", t, t)); });

                // Delegates to the list overload, so the same OS-version layout choice applies.
                return CreateAdapter(context, items);
            }

            /// <summary>
            /// Returns an empty adapter. A major OS version of 4 or later selects ComboButtonItemV4
            /// for the closed spinner view, and earlier versions use ComboButtonItem. The drop-down
            /// rows always use ComboButtonItem.
            /// </summary>
            public static ArrayAdapter<SpinnerItemData> CreateAdapter(Context context)
            {
                var adapter = new ArrayAdapter<SpinnerItemData>(
                    context,
                    TalreLio.Global.Instance.OSVersion.Major >= 4
                        ? Resource.Layout.ComboButtonItemV4
                        : Resource.Layout.ComboButtonItem);
                adapter.SetDropDownViewResource(Resource.Layout.ComboButtonItem);

                return adapter;
            }

            // Provides an adapter for a spinner with the passed items as entires.
            public static ArrayAdapter<SpinnerItemData> CreateAdapter(Context context, List<SpinnerItemData> items)
            {
                // Makes the same layout choice as the empty overload. The adapter is then filled
                // with each item's DisplayText in list order. An empty list gives an empty
                // adapter, and a null list throws at the foreach.
                var adapter = new ArrayAdapter<SpinnerItemData>(
                    context,
                    TalreLio.Global.Instance.OSVersion.Major >= 4
                        ? Resource.Layout.ComboButtonItemV4
                        : Resource.Layout.ComboButtonItem);
                adapter.SetDropDownViewResource(Resource.Layout.ComboButtonItem);

                foreach (var item in items)
                {

                    adapter.Add(item.DisplayText);
                }

                return adapter;
            }

            /// <summary>
            /// On major OS version 4 and later, inserts an ExtendedSpinner at child index 0 of rl,
            /// sized full width by wrap-content, so it is first in drawing order and sits behind
            /// the other children. On older versions the method does nothing. ctx must be an
            /// Activity, because its Resources are read through an as-cast that yields null for any
            /// other Context.
            /// </summary>
            public static void Configure(Context ctx, RelativeLayout rl, Android.Widget.SpinnerMode mode)
            {
                if (TalreLio.Global.Instance.OSVersion.Major >= 4)
                {
                    var spinnerLayer = new ExtendedSpinner(ctx, mode);
                    // The fixed InvisibleNestedSpinner id lets other code find this spinner inside
                    // rl with FindViewById.
                    spinnerLayer.Id = (int) FixedViewId.InvisibleNestedSpinner;
                    spinnerLayer.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);

                    spinnerLayer.Background = (ctx as Activity).Resources.GetDrawable(Resource.Drawable.white_background);
                    // Hide, HideDelayedOnSelect and IgnoreItemSelectCount are ExtendedSpinner
                    // members; they are all set before the spinner is added to rl.
                    spinnerLayer.Hide();
                    spinnerLayer.HideDelayedOnSelect = true;
                    spinnerLayer.IgnoreItemSelectCount = true;

                    // Starts the spinner with a one-entry adapter from the string overload, which
                    // stays until a caller replaces it.
                    spinnerLayer.Adapter = UIHelper.ComboButtonFactory.CreateAdapter(ctx, new string[] {""});

                    // Index 0 puts the spinner before every existing child of rl.
                    rl.AddView(spinnerLayer, 0);
                }
            }
        }

        

        /// <summary>
        /// Parallel adapter builders for popup lists. Two of the four choose the layout by OS
        /// version. The item-list overload, unlike its ComboButtonFactory counterpart, sets no
        /// separate drop-down view resource.
        /// </summary>
        public static class ListPopupWindowFactory
        {
            
            // Provides an adapter for a spinner with the passed texts as entries.
            public static ArrayAdapter<ComboButtonFactory.SpinnerItemData> CreateAdapter(Context context, string[] texts)
            {
                // Wraps each text as an item that uses the text as both DisplayText and
                // Shortening, then delegates to the list overload.
                List<ComboButtonFactory.SpinnerItemData> items = new List<ComboButtonFactory.SpinnerItemData>();
                texts.ForEach(t => { items.Add(new ComboButtonFactory.SpinnerItemData("", t, t)); });

                return CreateAdapter(context, items);
            }

            /// <summary>
            /// Uses NormalSmallText for both the closed view and the drop-down rows, whatever the
            /// OS version, and adds the texts in array order. A null array throws at the foreach.
            /// </summary>
            public static ArrayAdapter<ComboButtonFactory.SpinnerItemData> CreateNormalSmallAdapter(Context context, string[] texts)
            {
                var adapter = new ArrayAdapter<ComboButtonFactory.SpinnerItemData>(context, Resource.Layout.NormalSmallText);

                foreach (var text in texts)
                {
                    adapter.Add(text);
                }

                adapter.SetDropDownViewResource(Resource.Layout.NormalSmallText);
                
                return adapter;
            }
          
            /// <summary>
            /// Returns an empty adapter on ComboButtonItem for both views. Unlike the
            /// ComboButtonFactory version, it does not check the OS version.
            /// </summary>
            public static ArrayAdapter<ComboButtonFactory.SpinnerItemData> CreateAdapter(Context context)
            {
                var adapter = new ArrayAdapter<ComboButtonFactory.SpinnerItemData>(
                    context,
                    Resource.Layout.ComboButtonItem);
                adapter.SetDropDownViewResource(Resource.Layout.ComboButtonItem);

                return adapter;
            }

            // Provides an adapter for a spinner with the passed items as entires.
            public static ArrayAdapter<ComboButtonFactory.SpinnerItemData> CreateAdapter(Context context, List<ComboButtonFactory.SpinnerItemData> items)
            {
                // There is no SetDropDownViewResource call here, so ArrayAdapter keeps the
                // closed-view layout for the drop-down rows as well.
                var adapter = new ArrayAdapter<ComboButtonFactory.SpinnerItemData>(
                    context,
                    TalreLio.Global.Instance.OSVersion.Major >= 4
                        ? Resource.Layout.ComboButtonItemV4
                        : Resource.Layout.ComboButtonItem);

                foreach (var item in items)
                {

                    adapter.Add(item.DisplayText);
                }

                return adapter;
            }
        }

        /// <summary>
        /// Every builder catches all exceptions and returns null instead, so callers must check the
        /// result before adding it to a parent.
        /// </summary>
        public static class ImageFactory
        {
            /// <summary>
            /// x and y become the left and top margins only when they are positive; zero or
            /// negative values leave the margin unset. Width and height default to wrap-content.
            /// </summary>
            public static ImageView CreateView(Context context, ImageView.ScaleType scaleType,
                int x = 0, int y = 0, int width = LP.WrapContent, int height = LP.WrapContent)
            {
                try
                {
                    ImageView iv = new ImageView(context);
                    iv.SetScaleType(scaleType);
                    RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                    if (x > 0)
                    {
                        lp.LeftMargin = x;
                    }
                    if (y > 0)
                    {
                        lp.TopMargin = y;
                    }
                    iv.LayoutParameters = lp;
                    return iv;
                }
                catch (Exception ex)
                {
                    return null;
                }
            }

            /// <summary>
            /// Loads the image through the LoadImageResource extension before sizing the view.
            /// Anything that call throws lands in the catch, and the method returns null.
            /// </summary>
            public static ImageView CreateViewFromResource(Context context, int resource, ImageView.ScaleType scaleType,
                int x = 0, int y = 0, int width = LP.WrapContent, int height = LP.WrapContent)
            {
                try
                {
                    ImageView iv = new ImageView(context);
                    iv.LoadImageResource(context, resource);
                    iv.SetScaleType(scaleType);
                    RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                    if (x > 0)
                    {
                        lp.LeftMargin = x;
                    }
                    if (y > 0)
                    {
                        lp.TopMargin = y;
                    }
                    iv.LayoutParameters = lp;
                    return iv;
                }
                catch (Exception ex)
                {
                    return null;

                }
            }

            /// <summary>
            /// Fetches the image from url synchronously on the calling thread before any view
            /// exists. A malformed URL or a network failure ends in the catch and gives a null
            /// result.
            /// </summary>
            public static ImageView CreateViewFromUrl(Context context, string url, ImageView.ScaleType scaleType,
                int x = 0, int y = 0, int width = LP.WrapContent, int height = LP.WrapContent)
            {
                try
                {
                    Stream content = new URL(url).OpenStream();

                    ImageView iv = new ImageView(context);
                    // The decoded drawable goes in as the view's background, so it fills the
                    // view's bounds. "src" is only the source name handed to
                    // Drawable.CreateFromStream.
                    iv.SetBackgroundDrawable(Drawable.CreateFromStream(content, "src"));
                    iv.SetScaleType(scaleType);
                    RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                    if (x > 0)
                    {
                        lp.LeftMargin = x;
                    }
                    if (y > 0)
                    {
                        lp.TopMargin = y;
                    }
                    iv.LayoutParameters = lp;

                    return iv;
                }
                catch (Exception ex)
                {
                    return null;

                }
            }
        }

        /// <summary>
        /// Each builder returns a RelativeLayout of width by height pixels whose background is a
        /// GradientDrawable, so the shape can hold child views on top of it.
        /// </summary>
        public static class Graphics
        {
            /// <summary>
            /// Colors are copied into ARGB ints through Color's implicit conversion and painted top
            /// to bottom, one evenly spaced stop per color. For example, { White, Black } runs from
            /// white at the top edge to black at the bottom edge.
            /// </summary>
            public static RelativeLayout CreateGradientRect(Context context, int width, int height, Color[] colors)
            {
                int[] argbs = new int[colors.Length];
                for (int i = 0; i < colors.Length; i++)
                {
                    argbs[i] = colors[i];
                }

                GradientDrawable drawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, argbs);

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;

                baseLayout.SetBackgroundDrawable(drawable);

                return baseLayout;
            }

            /// <summary>
            /// Same as the overload above, with the gradient direction taken from orientation. For
            /// example, LeftRight runs the colors from the left edge to the right edge.
            /// </summary>
            public static RelativeLayout CreateGradientRect(Context context, int width, int height, Color[] colors, GradientDrawable.Orientation orientation)
            {
                int[] argbs = new int[colors.Length];
                for (int i = 0; i < colors.Length; i++)
                {
                    argbs[i] = colors[i];
                }

                GradientDrawable drawable = new GradientDrawable(orientation, argbs);

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;

                baseLayout.SetBackgroundDrawable(drawable);

                return baseLayout;
            }

            /// <summary>
            /// Rounds all four corners by radius pixels. ToArgb gives the same ints as the implicit
            /// conversion used in the plain overloads.
            /// </summary>
            public static RelativeLayout CreateGradientRoundedRect(Context context, int width, int height, int radius, Color[] colors)
            {
                int[] argbs = new int[colors.Count()];
                for (int i = 0; i < colors.Count(); i++)
                {
                    argbs[i] = colors[i].ToArgb();
                }

                GradientDrawable drawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, argbs);
                drawable.SetCornerRadius(radius);

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;

                baseLayout.SetBackgroundDrawable(drawable);

                return baseLayout;
            }

            /// <summary>
            /// Adds a stroke of strokeWidth pixels in strokeColor around the rounded gradient,
            /// drawn inside the shape's bounds.
            /// </summary>
            public static RelativeLayout CreateGradientRoundedRect(Context context, int width, int height, int radius, Color[] colors, int strokeWidth, Color strokeColor)
            {
                int[] argbs = new int[colors.Count()];
                for (int i = 0; i < colors.Count(); i++)
                {
                    argbs[i] = colors[i].ToArgb();
                }

                GradientDrawable drawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, argbs);
                drawable.SetCornerRadius(radius);
                drawable.SetStroke(strokeWidth, strokeColor);

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;
                
                baseLayout.SetBackgroundDrawable(drawable);

                return baseLayout;
            }

            /// <summary>
            /// radii holds eight values, an x and a y radius for each corner, clockwise from
            /// top-left; null leaves the corners square. The list and info-box builders pass { r,
            /// r, r, r, 0, 0, 0, 0 } to round only the top two corners, and { 0, 0, 0, 0, r, r, r,
            /// r } to round only the bottom two. They also pass stroke width 0 with
            /// Color.Transparent, so no outline shows.
            /// </summary>
            public static RelativeLayout CreateGradientRect(Context context, int width, int height, float[] radii, Color[] colors, int strokeWidth, Color strokeColor)
            {
                int[] argbs = new int[colors.Count()];
                for (int i = 0; i < colors.Count(); i++)
                {
                    argbs[i] = colors[i].ToArgb();
                }

                GradientDrawable drawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, argbs);
                if (radii != null)
                {
                    drawable.SetCornerRadii(radii);
                }
                drawable.SetStroke(strokeWidth, strokeColor);

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;

                // Assigning Background has the same effect as SetBackgroundDrawable in the
                // overloads above.
                baseLayout.Background = drawable;

                return baseLayout;
            }

            /// <summary>
            /// Both gradient stops are the same color, so the result is a flat fill and the
            /// LeftRight orientation has no visible effect. The corners are rounded by radius
            /// pixels.
            /// </summary>
            public static RelativeLayout CreateRoundedRect(Context context, int width, int height, int radius, Color color)
            {
                int argb = color.ToArgb();
                int[] argbs = new int[2] { argb, argb };
                GradientDrawable drawable = new GradientDrawable(GradientDrawable.Orientation.LeftRight, argbs);
               
                drawable.SetShape(ShapeType.Rectangle);
                drawable.SetCornerRadius(radius);

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;

                baseLayout.Background = drawable;

                return baseLayout;
            }

            /// <summary>
            /// Fill and stroke both use strokeColor, so the outline merges with the fill. A
            /// background image from resource res is laid on top, strokeWidth pixels smaller in
            /// each dimension and centered. For example, a 100 by 60 frame with a 4-pixel stroke
            /// gives a 96 by 56 image, leaving a 2-pixel frame visible on every side.
            /// </summary>
            public static RelativeLayout CreateRoundedRectWithStrokeAndBgImage(Context context, int width, int height, int radius, int strokeWidth, Color strokeColor, int res)
            {
                int argb = strokeColor.ToArgb();
                int[] argbs = new int[2] { argb, argb };
                GradientDrawable drawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, argbs);

                drawable.SetCornerRadius(radius);
                drawable.SetStroke(strokeWidth, strokeColor);

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;

                ImageView iv = new ImageView(context);
                iv.LayoutParameters = new RelativeLayout.LayoutParams(width - strokeWidth, height - strokeWidth);
                (iv.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
                iv.SetBackgroundResource(res);
                baseLayout.AddView(iv);

                baseLayout.Background = drawable;

                return baseLayout;
            }
            
            /// <summary>
            /// Same frame-and-image layout, but the inner ImageView is handed back through iv so
            /// the caller can change its image later. A res of 0 or less leaves the inner view
            /// without a background, so the strokeColor fill shows through.
            /// </summary>
            public static RelativeLayout CreateRoundedRectWithStrokeAndBgImage(Context context, int width, int height, int radius, int strokeWidth, Color strokeColor, int res, out ImageView iv)
            {
                int argb = strokeColor.ToArgb();
                int[] argbs = new int[2] { argb, argb };
                GradientDrawable drawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, argbs);

                drawable.SetCornerRadius(radius);
                drawable.SetStroke(strokeWidth, strokeColor);

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;

                iv = new ImageView(context);
                iv.LayoutParameters = new RelativeLayout.LayoutParams(width - strokeWidth, height - strokeWidth);
                (iv.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
                if (res > 0)
                {
                    iv.SetBackgroundResource(res);
                }
                baseLayout.AddView(iv);

                baseLayout.Background = drawable;

                return baseLayout;
            }

            /// <summary>
            /// Fills the whole width by height with an image loaded by Picasso. The image is
            /// center-cropped to the view and passed through a rounded transformation with 7 dp
            /// corners, a black border strokeWidth dp wide, and a rounded rectangle rather than an
            /// oval.
            /// </summary>
            public static RelativeLayout CreateRoundedRectWithStrokeAndBgImageWithStringAndPicasso(Context context, int width, int height, int radius, float strokeWidth, Color strokeColor, string url)
            {
                int argb = strokeColor.ToArgb();
                int[] argbs = new int[2] { argb, argb };

                RelativeLayout baseLayout = new RelativeLayout(context);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(width, height);
                baseLayout.LayoutParameters = lp;

                ImageView iv = new ImageView(context);
                iv.LayoutParameters = new RelativeLayout.LayoutParams(width, height);
                (iv.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);


                var transformation = new RoundedTransformationBuilder()
                    .BorderColor(Color.Black.ToArgb())
                    .BorderWidthDp(strokeWidth)
                    .CornerRadiusDp(7)
                    .Oval(false)
                    .Build();

                // A null url, or one for which HasVisibleCharacters is false, loads the
                // default_picture resource through the same pipeline, so the placeholder gets the
                // same crop and rounding.
                if (url != null && url.HasVisibleCharacters())
                {
                    // Picasso loads asynchronously, and Fit postpones the request until the
                    // ImageView has been measured. The image therefore appears only after the
                    // returned layout is attached and laid out.
                    Picasso.With(context)
                        .Load(url)
                        .Fit()
                        .CenterCrop()
                        .Transform(transformation)
                        .Into(iv);
                }
                else
                {
                    Picasso.With(context)
                        .Load(Resource.Drawable.default_picture)
                        .Fit()
                        .CenterCrop()
                        .Transform(transformation)
                        .Into(iv);
                }

                baseLayout.AddView(iv);
                
                return baseLayout;
            }


            
            
        }

        public static class InfoBoxFactory
        {
            public static RelativeLayout Create(Android.Content.Context context, float cornerRadius, string headerLabelText)
            {
                // The overloads chain down to the last one. Header gravity defaults to Left, then
                // the side margin to 0, then the header font size to 11 sp.
                return InfoBoxFactory.Create(context, cornerRadius, headerLabelText, Android.Views.GravityFlags.Left);
            }

            public static RelativeLayout Create(Android.Content.Context context, float cornerRadius, string headerLabelText, Android.Views.GravityFlags headerLabelGravity)
            {
                return InfoBoxFactory.Create(context, cornerRadius, headerLabelText, headerLabelGravity, 0);
            }

            /// <summary>
            /// Builds a white box with rounded corners of cornerRadius pixels. Only when
            /// headerLabelText is non-empty does it add a 35 dp header bar at the top and a bottom
            /// bar at the bottom edge. The header bar is rounded at its top corners and fades from
            /// white to WhiteSmoke. Without header text, the box is returned with no children.
            /// </summary>
            public static RelativeLayout Create(Android.Content.Context context, float cornerRadius, string headerLabelText, Android.Views.GravityFlags headerLabelGravity, int headerLabelSideMargin, int headerFontSize = 11)
            {
                // Two white stops make the gradient a flat white fill; a GradientDrawable is used
                // so that the corner radius can be applied.
                int[] argbs = new int[2] { Color.White, Color.White };
                GradientDrawable drawable = new GradientDrawable(GradientDrawable.Orientation.TopBottom, argbs);
                drawable.SetCornerRadius(cornerRadius);

                RelativeLayout baseLayout = new RelativeLayout(context);
                baseLayout.SetBackgroundDrawable(drawable);

                if (!string.IsNullOrEmpty(headerLabelText))
                {
                    try
                    {
                        int headerHeight = DisplayHelper.GetPixelsFromDips(35);

                        RelativeLayout topContainer = UIHelper.Graphics.CreateGradientRect(context, LP.MatchParent, headerHeight,
                            new float[]{cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0, 0, 0, 0}, new Color[] {Color.White, Color.WhiteSmoke}, 0,
                            Color.Transparent);

                        // The fixed InfoBoxHeaderBar id lets views added to the box later sit
                        // below the header with a Below rule.
                        topContainer.Id = (int)FixedViewId.InfoBoxHeaderBar;
                        baseLayout.AddView(topContainer);

                        TextView headerLabel = new TextView(context);
                        headerLabel.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
                        headerLabel.Gravity = headerLabelGravity;
                        headerLabel.SetTextColor(new Color(44, 44, 44));
                        headerLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, headerFontSize);
                        headerLabel.Text = headerLabelText;

                        // Side margin rules: a positive value is applied on the left and right; 0
                        // means automatic and gives 10 dp, but only for left or right gravity; a
                        // negative value leaves no margin. GravityFlags.Left (0x03) and Right
                        // (0x05) have more than one bit set, and HasFlag needs all of them. Center
                        // (0x11) shares only one bit with each, so centered headers get no margin,
                        // while Start contains Left's bits and does.
                        if (headerLabelSideMargin > 0)
                        {
                            (headerLabel.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(
                                headerLabelSideMargin, 0, headerLabelSideMargin, 0);
                        }
                        else if (headerLabelSideMargin == 0)
                        {
                            if (headerLabelGravity.HasFlag(GravityFlags.Left) || headerLabelGravity.HasFlag(GravityFlags.Right))
                            {
                                headerLabelSideMargin = DisplayHelper.GetPixelsFromDips(10);
                                (headerLabel.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(
                                    headerLabelSideMargin, 0, headerLabelSideMargin, 0);
                            }
                        }

                        topContainer.AddView(headerLabel);
                    }
                    catch (Exception ex)
                    {

                    }
                    

                    // An exception while building the header is swallowed, and the bottom bar is
                    // still added. Its height is cornerRadius read as dp after truncation to int,
                    // so 10.8 gives 10 dp. Only its bottom corners are rounded, and it fades from
                    // WhiteSmoke to white.
                    RelativeLayout bottomContainer = UIHelper.Graphics.CreateGradientRect(context, LP.MatchParent, DisplayHelper.GetPixelsFromDips((int)cornerRadius),
                            new float[]{0f, 0f, 0f, 0f, cornerRadius, cornerRadius, cornerRadius, cornerRadius}, new Color[] {Color.WhiteSmoke, Color.White}, 0,
                            Color.Transparent);


                    (bottomContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
                    // The RoundedListViewBottom id lets content added later sit above this bar
                    // with an Above rule, as the rounded list builders do with their lists.
                    bottomContainer.Id = (int)FixedViewId.RoundedListViewBottom;
                    baseLayout.AddView(bottomContainer);
                }

                return baseLayout;
            }
        }

        public static class SubHeaderBar
        {
            /// <summary>
            /// Builds a dark bar whose two gradient stops are both (44, 44, 44), giving a flat
            /// fill, rounded by GlobalUI's SubHeaderBarCornerRadius, with BaseSideMargin on all
            /// four sides. The single label is bold white 12 sp text, truncated with an ellipsis at
            /// the end. It is inset 15 pixels plus the extra margin on each side, and the 15 is raw
            /// pixels, not dp.
            /// </summary>
            public static RelativeLayout Create(Context context, int width, int height, string labelText, GravityFlags textAlignment = GravityFlags.Center, int extraLeftMargin = 0, int extraRightMargin = 0)
            {

                Color color1 = new Color(44, 44, 44);
                Color color2 = new Color(44, 44, 44);

                float textSize = 12;

                RelativeLayout barBaseLayout = UIHelper.Graphics.CreateGradientRoundedRect(context, width, height, GlobalUI.Instance.SubHeaderBarCornerRadius, new Color[] { color1, color2 });
                (barBaseLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(GlobalUI.Instance.BaseSideMargin, GlobalUI.Instance.BaseSideMargin, GlobalUI.Instance.BaseSideMargin, GlobalUI.Instance.BaseSideMargin);

                TextView barLabel = new TextView(context);
                barLabel.Text = labelText;
                barLabel.Ellipsize = TextUtils.TruncateAt.End;
                barLabel.Gravity = textAlignment;
                barLabel.SetTextColor(Color.White);
                barLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, textSize);
                barLabel.SetTypeface(null, TypefaceStyle.Bold);

                RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(-1, -1);
                barLabel.LayoutParameters = lp;
                (barLabel.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(15 + extraLeftMargin, 0, 15 + extraRightMargin, 0);

                barBaseLayout.AddView(barLabel);

                return barBaseLayout;
            }

            /// <summary>
            /// Two-line variant. A vertical LinearLayout with WeightSum 2 holds both labels at
            /// weight 1 and height 0, so each line takes exactly half of the container's height
            /// after padding. Colors, margins and corner radius of the bar are the same as in the
            /// one-line version.
            /// </summary>
            public static RelativeLayout Create(Context context, int width, int height, string labelText1, string labelText2, GravityFlags textAlignment = GravityFlags.Center, int extraLeftMargin = 0, int extraRightMargin = 0)
            {

                Color color1 = new Color(44, 44, 44);
                Color color2 = new Color(44, 44, 44);
               
                float textSize = 12;

                RelativeLayout barBaseLayout = UIHelper.Graphics.CreateGradientRoundedRect(context, width, height, GlobalUI.Instance.SubHeaderBarCornerRadius, new Color[] { color1, color2 });
                (barBaseLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(GlobalUI.Instance.BaseSideMargin, GlobalUI.Instance.BaseSideMargin, GlobalUI.Instance.BaseSideMargin, GlobalUI.Instance.BaseSideMargin);

                LinearLayout container = new LinearLayout(context);
                container.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                container.Orientation = Android.Widget.Orientation.Vertical;
                container.WeightSum = 2;
                // The container has 1 dp of padding at the top and the right; the left and bottom
                // stay 0.
                container.SetPadding(0, DisplayHelper.GetPixelsFromDips(1), DisplayHelper.GetPixelsFromDips(1), 0);

                TextView barLabel1 = new TextView(context);
                barLabel1.Text = labelText1;
                barLabel1.Ellipsize = TextUtils.TruncateAt.End;
                barLabel1.Gravity = textAlignment;
                barLabel1.SetTextColor(Color.White);
                barLabel1.SetTextSize(Android.Util.ComplexUnitType.Sp, textSize);
                barLabel1.SetTypeface(null, TypefaceStyle.Bold);

                container.AddView(barLabel1);

                TextView barLabel2 = new TextView(context);
                barLabel2.Text = labelText2;
                barLabel2.Ellipsize = TextUtils.TruncateAt.End;
                barLabel2.Gravity = textAlignment;
                barLabel2.SetTextColor(Color.White);
                barLabel2.SetTextSize(Android.Util.ComplexUnitType.Sp, textSize);
                barLabel2.SetTypeface(null, TypefaceStyle.Bold);

                container.AddView(barLabel2);

                barLabel1.LayoutParameters = new LinearLayout.LayoutParams(-1, 0, 1);
                barLabel2.LayoutParameters = new LinearLayout.LayoutParams(-1, 0, 1);
                (barLabel1.LayoutParameters as LinearLayout.LayoutParams).SetMargins(DisplayHelper.GetPixelsFromDips(11) + extraLeftMargin, DisplayHelper.GetPixelsFromDips(1), DisplayHelper.GetPixelsFromDips(11) + extraRightMargin, 0);
                (barLabel2.LayoutParameters as LinearLayout.LayoutParams).SetMargins(DisplayHelper.GetPixelsFromDips(11) + extraLeftMargin, DisplayHelper.GetPixelsFromDips(-1), DisplayHelper.GetPixelsFromDips(11) + extraRightMargin, 0);

                barBaseLayout.AddView(container);

                return barBaseLayout;
            }

            
            /// <summary>
            /// Builds a bare bar with no label and no margins, using a fixed 7-pixel corner radius
            /// instead of GlobalUI's value.
            /// </summary>
            public static RelativeLayout Create(Context context, int width, int height)
            {

                Color color1 = new Color(44, 44, 44);
                Color color2 = new Color(44, 44, 44);

                return UIHelper.Graphics.CreateGradientRoundedRect(context, width, height, 7, new Color[] { color1, color2 });
            }



        }

        public static class OnScreenKeyboard
        {
            /// <summary>
            /// Asks the input method manager to show the soft keyboard for textField with no flags.
            /// The view normally has to be focused for the request to take effect.
            /// </summary>
            public static void Show(Context context, View textField)
            {
                InputMethodManager imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
                imm.ShowSoftInput(textField, default(Android.Views.InputMethods.ShowFlags));
            }

            /// <summary>
            /// Hides the keyboard through textField's window token, so the view must be attached to
            /// a window. Any attached view in the same window would give the same token.
            /// </summary>
            public static void Hide(Context context, View textField)
            {
                InputMethodManager imm = (InputMethodManager)context.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(textField.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
        }

        public static class TabBarFactory
        {
            /// <summary>
            /// Builds a tab without an icon by passing resource id 0, which the full overload
            /// treats as no icon.
            /// </summary>
            public static View CreateTab(Context context, string text)
            {
                return TabBarFactory.CreateTab(context, text, 0);
            }

            /// <summary>
            /// Inflates the TabLayout resource with no parent. It must contain views with the ids
            /// tabTextView and tabImageView; otherwise FindViewById returns null and the next
            /// assignment throws. No layout parameters are set, so whoever adds the tab supplies
            /// them.
            /// </summary>
            public static View CreateTab(Context context, string text, int iconResource)
            {
                var v = LayoutInflater.From(context).Inflate(Resource.Layout.TabLayout, null);
                var tabTextView = v.FindViewById<TextView>(Resource.Id.tabTextView);
                tabTextView.Text = text;

                var tabImageView = v.FindViewById<ImageView>(Resource.Id.tabImageView);
                // 0 is never a valid Android resource id, so it marks "no icon". The image is then
                // Gone and takes no space, leaving the text the whole tab.
                if (iconResource != 0)
                {
                    tabImageView.LoadImageResource(context, iconResource);
                }
                else
                {
                    tabImageView.Visibility = ViewStates.Gone;
                }

                return v;
            }

        }

        /// <summary>
        /// Builds list views and the rounded frames around them. Most frames share one
        /// RelativeLayout pattern: a top bar with id RoundedListViewTop, a bottom bar with id
        /// RoundedListViewBottom, and the list with id RoundedListViewList between them, tied
        /// together by Below and Above rules on those fixed ids. Header labels come from parallel
        /// arrays read by the same index.
        /// </summary>
        public static class ListViewFactory
        {
            /// <summary>
            /// The list carries Below RoundedListViewTop and Above RoundedListViewBottom rules, so
            /// it fits between the bars only when added to a RelativeLayout that also holds
            /// siblings with those ids. RelativeLayout ignores a rule whose anchor id is missing,
            /// and the list then fills the parent. The divider is the listview_divider drawable at
            /// 1 pixel, over a white background.
            /// </summary>
            public static ExtendedListView CreateExtended(Context context)
            {
                ExtendedListView listView = new ExtendedListView(context);
                listView.Id = (int)FixedViewId.RoundedListViewList;

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                listView.Divider = ContextCompat.GetDrawable(context, Resource.Drawable.listview_divider);
                listView.DividerHeight = 1;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
                listView.SetBackgroundColor(Color.White);

                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, (int)FixedViewId.RoundedListViewTop);
                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, (int)FixedViewId.RoundedListViewBottom);

                return listView;
            }

            /// <summary>
            /// Builds a plain list with the same 1-pixel divider and no fading edges, filling a
            /// RelativeLayout parent. Its background is left at the default.
            /// </summary>
            public static ListView Create(Context context)
            {
                ListView listView = new ListView(context);

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                listView.Divider = context.Resources.GetDrawable(Resource.Drawable.listview_divider);
                listView.DividerHeight = 1;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);

                return listView;
            }

            public static ListView CreateNoDivider(Context context)
            {
                ListView listView = new ListView(context);

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                // A divider height of 0 hides the dividers without replacing the divider drawable.
                listView.DividerHeight = 0;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);

                return listView;
            }

            /// <summary>
            /// Applies margin to all four sides through the four-margin overload.
            /// </summary>
            public static ListView Create(Context context, int margin)
            {
                var lv = ListViewFactory.Create(context, margin, margin, margin, margin);
                return lv;
            }

            /// <summary>
            /// Create(context) always produces RelativeLayout params, so the cast below cannot
            /// yield null.
            /// </summary>
            public static ListView Create(Context context, int leftMargin, int topMargin, int rightMargin, int bottomMargin)
            {
                var lv = ListViewFactory.Create(context);
                (lv.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(leftMargin, topMargin, rightMargin,
                    bottomMargin);

                return lv;
            }
            

            /// <summary>
            /// Builds a rounded frame whose outer margins come from a caller-built Margins value,
            /// and returns the list through listView. labelTexts, labelTextAlignments, leftMargins
            /// and labelWeights are read in parallel by index, so the last three must be at least
            /// as long as labelTexts. Each label's right margin is always 0 in this overload.
            /// </summary>
            public static RelativeLayout CreateRoundedExtended(Context context, Margins margins, string[] labelTexts, GravityFlags[] labelTextAlignments, int[] leftMargins, float[] labelWeights, float labelContainerWeightSum, out ExtendedListView listView)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);
                baseLayout.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                (baseLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margins.Left, margins.Top, margins.Right, margins.Bottom);
                int topContainerHeight = DisplayHelper.GetPixelsFromDips(35);

                float cornerRadius = 10;

                // Without labels, the top bar shrinks from 35 dp to 7 dp, a thin strip that still
                // carries the rounded top corners.
                if (labelTexts.NullOrEmpty())
                {
                    topContainerHeight = DisplayHelper.GetPixelsFromDips(7);
                }

                // Only the top two corners are rounded, by 10 pixels, and the bar fades from white
                // to WhiteSmoke. A stroke of width 0 in Color.Transparent adds no outline.
                RelativeLayout topContainer = UIHelper.Graphics.CreateGradientRect(context, -1, topContainerHeight, new float[]{cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0f, 0f, 0f, 0f}, new Color[] {Color.White, Color.WhiteSmoke}, 0, Color.Transparent);
                topContainer.Id = (int)FixedViewId.RoundedListViewTop;
                baseLayout.AddView(topContainer);
                // Any exception while building the header, such as a parallel array shorter than
                // labelTexts, is swallowed. The header container is attached only after the loop,
                // so a failure at any index leaves the top bar with no labels at all, not with a
                // partial row.
                try
                {
                    if (labelTexts.NotNullAndAny())
                    {
                        LinearLayout headerContainer = new LinearLayout(context);
                        headerContainer.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                        headerContainer.Orientation = Android.Widget.Orientation.Horizontal;
                        // Each label has width 0, so its width is its weight divided by
                        // labelContainerWeightSum, taken from the space left after margins. For
                        // example, weights 2 and 1 with a sum of 3 give two thirds and one third.
                        headerContainer.WeightSum = labelContainerWeightSum;

                        for (int i = 0; i < labelTexts.Length; i++)
                        {
                            string labelText = labelTexts[i];
                            GravityFlags align = labelTextAlignments[i];
                            int leftMargin = leftMargins[i];
                            float weight = labelWeights[i];

                            int rightMargin = 0;

                            TextView label = new TextView(context);
                            label.LayoutParameters = new LinearLayout.LayoutParams(0, -1);
                            (label.LayoutParameters as LinearLayout.LayoutParams).LeftMargin = leftMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).RightMargin = rightMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).Weight = weight;
                            label.Gravity = align;
                            label.SetTextColor(new Color(44, 44, 44));
                            label.SetTextSize(Android.Util.ComplexUnitType.Sp, 12);
                            label.Text = labelText;

                            headerContainer.AddView(label);
                        }

                        topContainer.AddView(headerContainer);
                    }
                }
                catch (Exception ex)
                {

                }

                // The bottom bar is cornerRadius (10) dp tall and rounded only at its bottom
                // corners, while the corner radius itself is 10 pixels.
                RelativeLayout bottomContainer = UIHelper.Graphics.CreateGradientRect(context, -1, DisplayHelper.GetPixelsFromDips((int)cornerRadius), new float[]{0f, 0f, 0f, 0f, cornerRadius, cornerRadius, cornerRadius, cornerRadius}, new Color[] {Color.WhiteSmoke, Color.White}, 0, Color.Transparent);

                listView = new ExtendedListView(context);
                listView.Id = (int)FixedViewId.RoundedListViewList;

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                listView.Divider = context.Resources.GetDrawable(Resource.Drawable.listview_divider);
                listView.DividerHeight = 1;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                listView.SetBackgroundColor(Color.White);

                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, (int)FixedViewId.RoundedListViewTop);
                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, (int)FixedViewId.RoundedListViewBottom);

                (bottomContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
                // The bottom bar is pinned to the frame's bottom edge, and the list's Above rule
                // keeps the list from overlapping it.
                bottomContainer.Id = (int)FixedViewId.RoundedListViewBottom;
                baseLayout.AddView(bottomContainer);

                // RelativeLayout resolves Below and Above by id whatever order children are added
                // in. Adding the list last only puts it last in drawing order.
                baseLayout.AddView(listView);

                
                return baseLayout;
            }

            /// <summary>
            /// Places the frame below a sibling with the SubHeaderBar id. The returned frame holds
            /// only the list and creates no top or bottom bar, so the list's Below and Above rules
            /// find no anchors and the list fills the frame. labelTextSize defaults to 11 sp.
            /// </summary>
            public static RelativeLayout CreateSpecialList(Context context, string[] labelTexts, GravityFlags[] labelTextAlignments, int[] leftMargins, float[] labelWeights, float labelContainerWeightSum, out ExtendedListView listView, float labelTextSize = 11, int[] rightMargins = null)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);
                baseLayout.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                (baseLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, 0, 0, 0);
                (baseLayout.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, (int)FixedViewId.SubHeaderBar);


                int topContainerHeight = DisplayHelper.GetPixelsFromDips(35);

                float cornerRadius = 10;

                if (labelTexts.NullOrEmpty())
                {
                    topContainerHeight = DisplayHelper.GetPixelsFromDips(7);
                }

                try
                {
                    if (labelTexts.NotNullAndAny())
                    {
                        LinearLayout headerContainer = new LinearLayout(context);
                        headerContainer.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                        headerContainer.Orientation = Android.Widget.Orientation.Horizontal;
                        headerContainer.WeightSum = labelContainerWeightSum;

                        for (int i = 0; i < labelTexts.Length; i++)
                        {
                            string labelText = labelTexts[i];
                            GravityFlags align = labelTextAlignments[i];
                            int leftMargin = leftMargins[i];
                            float weight = labelWeights[i];
                            // rightMargins is optional: null or empty gives 0 for every label.
                            // Otherwise index i is read, so a non-empty array shorter than
                            // labelTexts throws, and the catch swallows it.
                            int rightMargin = rightMargins.NotNullAndAny() ? rightMargins[i] : 0;

                            TextView label = new TextView(context);
                            label.LayoutParameters = new LinearLayout.LayoutParams(0, -1);
                            (label.LayoutParameters as LinearLayout.LayoutParams).LeftMargin = leftMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).RightMargin = rightMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).Weight = weight;
                            label.Gravity = align;
                            label.SetTextColor(new Color(44, 44, 44));
                            label.SetTextSize(Android.Util.ComplexUnitType.Sp, labelTextSize);
                            label.Text = labelText;

                            headerContainer.AddView(label);
                        }
                    }
                }
                catch (Exception ex)
                {

                }

               

                listView = new ExtendedListView(context);
                listView.Id = (int)FixedViewId.RoundedListViewList;

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                // ContextCompat fetches the divider drawable with the context's theme.
                listView.Divider = ContextCompat.GetDrawable(context, Resource.Drawable.listview_divider);
                listView.DividerHeight = 1;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                listView.SetBackgroundColor(Color.White);

                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, (int)FixedViewId.RoundedListViewTop);
                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, (int)FixedViewId.RoundedListViewBottom);

                baseLayout.AddView(listView);

                return baseLayout;
            }

            /// <summary>
            /// Builds a standalone dark header row: a rounded gradient from (67, 67, 67) to (33,
            /// 33, 33) with BaseSideMargin on all sides and GlobalUI's sub-header corner radius. It
            /// holds a horizontal LinearLayout of single-line white labels sized by weight, each
            /// ellipsized at the end. Each label is built inside its own try, so if a parallel
            /// array is too short, only the labels from the first missing index onward are dropped
            /// and the earlier ones stay.
            /// </summary>
            public static RelativeLayout CreateHeader(Context context, int width, int height, string[] labelTexts, GravityFlags[] labelTextAlignments, int[] leftMargins, float[] labelWeights, float labelContainerWeightSum, float labelTextSize = 12)
            {
                Color borderColor = new Color(67, 67, 67);
                Color backgroundColor = new Color(33, 33, 33);


                RelativeLayout borderLayout = 
                    UIHelper.Graphics.CreateGradientRoundedRect(
                        context, width, height, 
                        GlobalUI.Instance.SubHeaderBarCornerRadius,
                        new Color[] {borderColor, backgroundColor});

                int margin = GlobalUI.Instance.BaseSideMargin;

                (borderLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(
                    margin, margin, margin, margin);
               
                LinearLayout headerContainer = new LinearLayout(context);
                headerContainer.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                headerContainer.Orientation = Android.Widget.Orientation.Horizontal;
                headerContainer.WeightSum = labelContainerWeightSum;
               
                borderLayout.AddView(headerContainer);

                if (labelTexts.NotNullAndAny())
                {
                    for (int i = 0; i < labelTexts.Length; i++)
                    {
                        try
                        {
                            TextView label = new TextView(context);
                            label.Text = labelTexts[i];
                            label.Gravity = labelTextAlignments[i];
                            label.SetTextColor(Color.White);
                            label.SetTextSize(Android.Util.ComplexUnitType.Sp, labelTextSize);
                            label.SetTypeface(null, TypefaceStyle.Normal);
                            label.SetSingleLine(true);
                            label.Ellipsize = TextUtils.TruncateAt.End;

                            // Width 0 with weight labelWeights[i] shares the row by weight, as in
                            // the rounded frames. Only the left margin comes from the caller.
                            var lp = new LinearLayout.LayoutParams(0, -1, labelWeights[i]);
                            lp.LeftMargin = leftMargins[i];
                            label.LayoutParameters = lp;

                            headerContainer.AddView(label);
                        }
                        catch (Exception ex)
                        {

                        }
                       
                    }
                }


                return borderLayout;
            }


            /// <summary>
            /// Works like the Margins-based CreateRoundedExtended, but uses one margin for all
            /// sides and a plain ListView. Its top bar stays 35 dp even without labels, its label
            /// text size can be set, and there are no right margins.
            /// </summary>
            public static RelativeLayout CreateRounded(Context context, int margin, string[] labelTexts, GravityFlags[] labelTextAlignments, int[] leftMargins, float[] labelWeights, float labelContainerWeightSum, out ListView listView, float labelTextSize = 11)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);
                baseLayout.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                (baseLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin, margin, margin, margin);

                int topContainerHeight = DisplayHelper.GetPixelsFromDips(35);
                float cornerRadius = 10;
                RelativeLayout topContainer = UIHelper.Graphics.CreateGradientRect(context, -1, topContainerHeight, new float[]{cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0f, 0f, 0f, 0f}, new Color[] {Color.White, Color.WhiteSmoke}, 0, Color.Transparent);
                topContainer.Id = (int)FixedViewId.RoundedListViewTop;
                baseLayout.AddView(topContainer);
                try
                {
                    if (labelTexts.NotNullAndAny())
                    {
                        LinearLayout headerContainer = new LinearLayout(context);
                        headerContainer.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                        headerContainer.Orientation = Android.Widget.Orientation.Horizontal;
                        headerContainer.WeightSum = labelContainerWeightSum;

                        for (int i = 0; i < labelTexts.Length; i++)
                        {
                            string labelText = labelTexts[i];
                            GravityFlags align = labelTextAlignments[i];
                            int leftMargin = leftMargins[i];
                            float weight = labelWeights[i];

                            TextView label = new TextView(context);
                            label.LayoutParameters = new LinearLayout.LayoutParams(0, -1);
                            (label.LayoutParameters as LinearLayout.LayoutParams).LeftMargin = leftMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).Weight = weight;
                            label.Gravity = align;
                            label.SetTextColor(new Color(44, 44, 44));
                            label.SetTextSize(Android.Util.ComplexUnitType.Sp, labelTextSize);
                            label.Text = labelText;

                            headerContainer.AddView(label);
                        }

                        topContainer.AddView(headerContainer);
                    }
                }
                catch (Exception ex)
                {

                }

                RelativeLayout bottomContainer = UIHelper.Graphics.CreateGradientRect(context, -1, DisplayHelper.GetPixelsFromDips((int)cornerRadius), new float[]{0f, 0f, 0f, 0f, cornerRadius, cornerRadius, cornerRadius, cornerRadius}, new Color[] {Color.WhiteSmoke, Color.White}, 0, Color.Transparent);

                listView = new ListView(context);
                listView.Id = (int)FixedViewId.RoundedListViewList;

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                listView.Divider = context.Resources.GetDrawable(Resource.Drawable.listview_divider);
                listView.DividerHeight = 1;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                listView.SetBackgroundColor(Color.White);

                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, (int)FixedViewId.RoundedListViewTop);
                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, (int)FixedViewId.RoundedListViewBottom);

                (bottomContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
                bottomContainer.Id = (int)FixedViewId.RoundedListViewBottom;
                baseLayout.AddView(bottomContainer);

                baseLayout.AddView(listView);

                return baseLayout;
            }

            /// <summary>
            /// Builds a rounded frame with a question area between the top bar and the list. The
            /// caller gets both the list and the question label through out parameters and sets the
            /// question text itself.
            /// </summary>
            public static RelativeLayout CreateSurveyRounded(Context context, int margin, string[] labelTexts, GravityFlags[] labelTextAlignments, int[] leftMargins, float[] labelWeights, float labelContainerWeightSum, out ListView listView, out TextView questionLabel,float labelTextSize = 11)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);
                baseLayout.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                (baseLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin, margin, margin, margin);

                var anyLabelTexts = labelTexts != null && labelTexts.Any();

                // The top bar is 35 dp when there are header labels and 8 dp otherwise.
                int topContainerHeight = anyLabelTexts ? DisplayHelper.GetPixelsFromDips(35) : DisplayHelper.GetPixelsFromDips(8);
                float cornerRadius = 10;
                RelativeLayout topContainer = UIHelper.Graphics.CreateGradientRect(context, -1, topContainerHeight, new float[]{cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0f, 0f, 0f, 0f}, new Color[] {Color.White, Color.WhiteSmoke}, 0, Color.Transparent);
                topContainer.Id = (int)FixedViewId.RoundedListViewTop;
                baseLayout.AddView(topContainer);

                try
                {
                    if (labelTexts.NotNullAndAny())
                    {
                        LinearLayout headerContainer = new LinearLayout(context);
                        headerContainer.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                        headerContainer.Orientation = Android.Widget.Orientation.Horizontal;
                        headerContainer.WeightSum = labelContainerWeightSum;

                        for (int i = 0; i < labelTexts.Length; i++)
                        {
                            string labelText = labelTexts[i];
                            GravityFlags align = labelTextAlignments[i];
                            int leftMargin = leftMargins[i];
                            float weight = labelWeights[i];

                            TextView label = new TextView(context);
                            label.LayoutParameters = new LinearLayout.LayoutParams(0, -1);
                            (label.LayoutParameters as LinearLayout.LayoutParams).LeftMargin = leftMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).Weight = weight;
                            label.Gravity = align;
                            label.SetTextColor(new Color(44, 44, 44));
                            label.SetTextSize(Android.Util.ComplexUnitType.Sp, labelTextSize);
                            label.Text = labelText;

                            headerContainer.AddView(label);
                        }

                        topContainer.AddView(headerContainer);
                    }
                }
                catch (Exception ex)
                {

                }

                RelativeLayout bottomContainer = UIHelper.Graphics.CreateGradientRect(context, -1, DisplayHelper.GetPixelsFromDips((int)cornerRadius), new float[]{0f, 0f, 0f, 0f, cornerRadius, cornerRadius, cornerRadius, cornerRadius}, new Color[] {Color.WhiteSmoke, Color.White}, 0, Color.Transparent);
                bottomContainer.Id = (int)FixedViewId.RoundedListViewBottom;
                (bottomContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
                baseLayout.AddView(bottomContainer);


                // Wraps the question label. Its wrap-content height lets the list start directly
                // under the question, however many lines the question takes. The ids 11111 and
                // 111112 are set directly here rather than taken from FixedViewId.
                RelativeLayout questionContainer = new RelativeLayout(context);
                questionContainer.LayoutParameters = new RelativeLayout.LayoutParams(-1, -2);
                questionContainer.Id = 11111;
                (questionContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, topContainer.Id);
                questionContainer.SetBackgroundColor(Color.White);
                // This drawable replaces the white color set on the line above as the container's
                // background.
                questionContainer.SetBackgroundDrawable(context.Resources.GetDrawable(Resource.Drawable.SurveyRoundedBorder));
                baseLayout.AddView(questionContainer);

                questionLabel = new TextView(context);
                questionLabel.LayoutParameters = new RelativeLayout.LayoutParams(-1, -2);
                (questionLabel.LayoutParameters as RelativeLayout.LayoutParams).With(lp => lp.SetMargins(DisplayHelper.GetPixelsFromDips(10), DisplayHelper.GetPixelsFromDips(8), DisplayHelper.GetPixelsFromDips(10), DisplayHelper.GetPixelsFromDips(8)));
                // The label is inset 10 dp left and right and 8 dp top and bottom inside its
                // container, and draws black bold 14 sp text.
                questionLabel.Id = 111112;
                questionLabel.SetTextColor(Color.Black);
                questionLabel.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
                questionLabel.SetTypeface(null, TypefaceStyle.Bold);
                questionContainer.AddView(questionLabel);

                listView = new ListView(context);
                listView.Id = (int)FixedViewId.RoundedListViewList;

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                listView.Divider = context.Resources.GetDrawable(Resource.Drawable.listview_divider);
                listView.DividerHeight = 1;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                listView.SetBackgroundColor(Color.White);

                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, questionContainer.Id);
                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, (int)FixedViewId.RoundedListViewBottom);

                // The list is anchored below the question container instead of the top bar, and
                // above the bottom bar.
                baseLayout.AddView(listView);

                return baseLayout;
            }

            /// <summary>
            /// Single-margin variant of CreateRoundedExtended. The top bar drops to 7 dp without
            /// labels, labels use labelTextSize (default 11 sp), and rightMargins works as in
            /// CreateSpecialList.
            /// </summary>
            public static RelativeLayout CreateRoundedExtended(Context context, int margin, string[] labelTexts, GravityFlags[] labelTextAlignments, int[] leftMargins, float[] labelWeights, float labelContainerWeightSum, out ExtendedListView listView, float labelTextSize = 11, int[] rightMargins = null)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);
                baseLayout.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                (baseLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin, margin, margin, margin);

                int topContainerHeight = DisplayHelper.GetPixelsFromDips(35);
                float cornerRadius = 10;

                if (labelTexts.NullOrEmpty())
                {
                    topContainerHeight = DisplayHelper.GetPixelsFromDips(7);
                }

                RelativeLayout topContainer = UIHelper.Graphics.CreateGradientRect(context, -1, topContainerHeight, new float[]{cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0f, 0f, 0f, 0f}, new Color[] {Color.White, Color.WhiteSmoke}, 0, Color.Transparent);
                topContainer.Id = (int)FixedViewId.RoundedListViewTop;
                baseLayout.AddView(topContainer);

                

                try
                {
                    if (labelTexts.NotNullAndAny())
                    {
                        LinearLayout headerContainer = new LinearLayout(context);
                        headerContainer.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                        headerContainer.Orientation = Android.Widget.Orientation.Horizontal;
                        headerContainer.WeightSum = labelContainerWeightSum;

                        for (int i = 0; i < labelTexts.Length; i++)
                        {
                            string labelText = labelTexts[i];
                            GravityFlags align = labelTextAlignments[i];
                            int leftMargin = leftMargins[i];
                            float weight = labelWeights[i];
                            int rightMargin = rightMargins.NotNullAndAny() ? rightMargins[i] : 0;

                            TextView label = new TextView(context);
                            label.LayoutParameters = new LinearLayout.LayoutParams(0, -1);
                            (label.LayoutParameters as LinearLayout.LayoutParams).LeftMargin = leftMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).RightMargin = rightMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).Weight = weight;
                            label.Gravity = align;
                            label.SetTextColor(new Color(44, 44, 44));
                            label.SetTextSize(Android.Util.ComplexUnitType.Sp, labelTextSize);
                            label.Text = labelText;

                            headerContainer.AddView(label);
                        }

                        topContainer.AddView(headerContainer);
                    }
                }
                catch (Exception ex)
                {

                }

                RelativeLayout bottomContainer = UIHelper.Graphics.CreateGradientRect(context, -1, DisplayHelper.GetPixelsFromDips((int)cornerRadius), new float[]{0f, 0f, 0f, 0f, cornerRadius, cornerRadius, cornerRadius, cornerRadius}, new Color[] {Color.WhiteSmoke, Color.White}, 0, Color.Transparent);

                listView = new ExtendedListView(context);
                listView.Id = (int)FixedViewId.RoundedListViewList;

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                listView.Divider = context.Resources.GetDrawable(Resource.Drawable.listview_divider);
                listView.DividerHeight = 1;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                listView.SetBackgroundColor(Color.White);

                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, (int)FixedViewId.RoundedListViewTop);
                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, (int)FixedViewId.RoundedListViewBottom);

                (bottomContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
                bottomContainer.Id = (int)FixedViewId.RoundedListViewBottom;
                baseLayout.AddView(bottomContainer);

                baseLayout.AddView(listView);

                return baseLayout;
            }

            /// <summary>
            /// Builds a rounded frame with a sub-header text between the top bar and the list, over
            /// a white background for the whole frame. subHeaderSize is in sp and defaults to 14.
            /// </summary>
            public static RelativeLayout CreateRoundedWithSubHeader(Context context, int margin, string[] labelTexts, GravityFlags[] labelTextAlignments, int[] leftMargins, float[] labelWeights, float labelContainerWeightSum, string subHeaderText, out ListView listView, int subHeaderSize = 14, float labelTextSize = 11)
            {
                RelativeLayout baseLayout = new RelativeLayout(context);
                baseLayout.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                (baseLayout.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(margin, margin, margin, margin);
                baseLayout.SetBackgroundColor(Color.White);

                int topContainerHeight = DisplayHelper.GetPixelsFromDips(35);
                float cornerRadius = 10;
                RelativeLayout topContainer = UIHelper.Graphics.CreateGradientRect(context, -1, topContainerHeight, new float[]{cornerRadius, cornerRadius, cornerRadius, cornerRadius, 0f, 0f, 0f, 0f}, new Color[] {Color.White, Color.WhiteSmoke}, 0, Color.Transparent);
                topContainer.Id = (int)FixedViewId.RoundedListViewTop;
                baseLayout.AddView(topContainer);
                try
                {
                    if (labelTexts.NotNullAndAny())
                    {
                        LinearLayout headerContainer = new LinearLayout(context);
                        headerContainer.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                        headerContainer.Orientation = Android.Widget.Orientation.Horizontal;
                        headerContainer.WeightSum = labelContainerWeightSum;

                        for (int i = 0; i < labelTexts.Length; i++)
                        {
                            string labelText = labelTexts[i];
                            GravityFlags align = labelTextAlignments[i];
                            int leftMargin = leftMargins[i];
                            float weight = labelWeights[i];

                            TextView label = new TextView(context);
                            label.LayoutParameters = new LinearLayout.LayoutParams(0, -1);
                            (label.LayoutParameters as LinearLayout.LayoutParams).LeftMargin = leftMargin;
                            (label.LayoutParameters as LinearLayout.LayoutParams).Weight = weight;
                            label.Gravity = align;
                            label.SetTextColor(new Color(44, 44, 44));
                            label.SetTextSize(Android.Util.ComplexUnitType.Sp, labelTextSize);
                            label.Text = labelText;

                            headerContainer.AddView(label);
                        }

                        topContainer.AddView(headerContainer);
                    }
                }
                catch (Exception ex)
                {

                }

                // The sub-header is a full-width black label without shadow. It is built by the
                // non-generic TextViewFactory.Create, so its params are RelativeLayout ones and
                // the cast below holds.
                TextView subHeaderLabel = UIHelper.TextViewFactory.Create(context, subHeaderText, 0, 0, LP.MatchParent, Color.Black, subHeaderSize, false, GravityFlags.Left, false);
                (subHeaderLabel.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                {
                    lp.AddRule(LayoutRules.Below, (int) FixedViewId.RoundedListViewTop);
                    // Margins are leftMargins[0], margin, margin, margin. leftMargins[0] is read
                    // outside any try, so leftMargins needs at least one element even when
                    // labelTexts is empty.
                    lp.SetMargins(leftMargins[0], margin, margin, margin);
                });
                    
                subHeaderLabel.Id = (int)FixedViewId.RoundedListViewSubHeader;

                baseLayout.AddView(subHeaderLabel);

                RelativeLayout bottomContainer = UIHelper.Graphics.CreateGradientRect(context, LP.MatchParent, DisplayHelper.GetPixelsFromDips((int)cornerRadius),
                    new float[]{0f, 0f, 0f, 0f, cornerRadius, cornerRadius, cornerRadius, cornerRadius}, new Color[] {Color.WhiteSmoke, Color.White}, 0,
                    Color.Transparent);

                (bottomContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
                bottomContainer.Id = (int)FixedViewId.RoundedListViewBottom;
                baseLayout.AddView(bottomContainer);

                listView = new ListView(context);
                listView.Id = (int)FixedViewId.RoundedListViewList;

                listView.VerticalFadingEdgeEnabled = false;
                listView.HorizontalFadingEdgeEnabled = false;
                listView.Divider = context.Resources.GetDrawable(Resource.Drawable.listview_divider);
                listView.DividerHeight = 1;
                listView.LayoutParameters = new RelativeLayout.LayoutParams(-1, -1);
                listView.SetBackgroundColor(Color.White);

                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, (int)FixedViewId.RoundedListViewSubHeader);
                (listView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Above, (int)FixedViewId.RoundedListViewBottom);

                // The list sits between the sub-header and the bottom bar, through the Below and
                // Above rules set just before.
                baseLayout.AddView(listView);
                return baseLayout;
            }
        }

        public static class SpacerFactory
        {
            /// <summary>
            /// Builds an empty RelativeLayout used as a spacer. It carries LinearLayout params, so
            /// it is meant to be added to a LinearLayout. Width, height and margins are all in
            /// pixels.
            /// </summary>
            public static RelativeLayout Create(Context context, int width, int height, int marginLeft = 0, int marginTop = 0, int marginRight = 0, int marginBottom = 0)
            {
                RelativeLayout rl = new RelativeLayout(context);
                rl.LayoutParameters = new LinearLayout.LayoutParams(width, height);
                (rl.LayoutParameters as LinearLayout.LayoutParams).SetMargins(marginLeft, marginTop, marginRight, marginBottom);

                return rl;
            }
        }
        
        /// <summary>
        /// Generic params builders that recognise only RelativeLayout.LayoutParams and
        /// LinearLayout.LayoutParams. For any other T, every overload returns null.
        /// </summary>
        public static class LayoutParametersFactory
        {
            /// <summary>
            /// The as-cast turns the concrete params into T and succeeds because typeof(T) was just
            /// matched exactly. A subclass of either type matches neither branch and gives null.
            /// </summary>
            public static T Create<T>(int width, int height) where T : ViewGroup.LayoutParams
            {
                T lp = null;
                if (typeof(T) == typeof(RelativeLayout.LayoutParams))
                {
                    lp = new RelativeLayout.LayoutParams(width, height) as T;
                }
                else if (typeof(T) == typeof(LinearLayout.LayoutParams))
                {
                    lp = new LinearLayout.LayoutParams(width, height) as T;
                }
                return lp;
            }

            /// <summary>
            /// Adds left margin x and top margin y, with right and bottom set to 0. For an
            /// unrecognised T, lp is null and neither branch runs, so null is returned.
            /// </summary>
            public static T Create<T>(int x, int y, int width, int height) where T : ViewGroup.LayoutParams
            {
                T lp = LayoutParametersFactory.Create<T>(width, height);

                if (typeof (T) == typeof (RelativeLayout.LayoutParams))
                {
                    (lp as RelativeLayout.LayoutParams).SetMargins(x, y, 0, 0);
                }
                else if (typeof (T) == typeof (LinearLayout.LayoutParams))
                {
                    (lp as LinearLayout.LayoutParams).SetMargins(x, y, 0, 0);
                }

                return lp;
            }

            
            /// <summary>
            /// linearWeight is applied only to LinearLayout params, where the int becomes the
            /// params' float weight. The RelativeLayout branch does not use it.
            /// </summary>
            public static T Create<T>(int width, int height, int linearWeight) where T : ViewGroup.LayoutParams
            {
                T lp = null;
                if (typeof(T) == typeof(RelativeLayout.LayoutParams))
                {
                    lp = new RelativeLayout.LayoutParams(width, height) as T;
                }
                else if (typeof(T) == typeof(LinearLayout.LayoutParams))
                {
                    lp = new LinearLayout.LayoutParams(width, height, linearWeight) as T;
                }
                return lp;
            }

            /// <summary>
            /// Weighted version of the positioned overload, with margins (x, y, 0, 0) and the same
            /// null result for other types.
            /// </summary>
            public static T Create<T>(int x, int y, int width, int height, int linearWeight) where T : ViewGroup.LayoutParams
            {
                T lp = LayoutParametersFactory.Create<T>(width, height, linearWeight);

                if (typeof(T) == typeof(RelativeLayout.LayoutParams))
                {
                    (lp as RelativeLayout.LayoutParams).SetMargins(x, y, 0, 0);
                }
                else if (typeof(T) == typeof(LinearLayout.LayoutParams))
                {
                    (lp as LinearLayout.LayoutParams).SetMargins(x, y, 0, 0);
                }

                return lp;
            }



            

         
        }

        public static class OSStatusBar
        {
            public static bool Colorize(Android.Views.Window window)
            {
                // The default status-bar color is (44, 44, 43).
                return Colorize(window, new Color(44, 44, 43));
            }

            /// <summary>
            /// Colors the status bar on Android 5 and later, the first version with
            /// Window.SetStatusBarColor; older versions are left untouched. Returns true both when
            /// the color was applied and when the version was too old. Returns false only when an
            /// exception was thrown, after its message is written to the console.
            /// </summary>
            public static bool Colorize(Android.Views.Window window, Color color)
            {
                try
                {
                    // The OS version comes from TalreLio.Global when an instance with a version
                    // exists; otherwise it is parsed from Build.VERSION.Release.
                    if (TalreLio.Global.HasInstance && TalreLio.Global.Instance.OSVersion != null)
                    {
                        if (TalreLio.Global.Instance.OSVersion.Major >= 5)
                        {
                            // The window must have DrawsSystemBarBackgrounds set to paint the
                            // status bar itself, which the color set next needs.
                            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                            window.SetStatusBarColor(color);
                        }
                    }
                    else
                    {
                        var ver = new TalreLio.Sys.Version(Build.VERSION.Release, 0, "", false);
                        if (ver.Major >= 5)
                        {
                            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                            window.SetStatusBarColor(color);
                        }
                    }

                    return true;
                    
                    
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Fixed view ids shared by the factories so that sibling views can reference each other in
        /// RelativeLayout rules and callers can find views with FindViewById. The values start at
        /// 50000, and each id must stay unique within the parent it is used in.
        /// </summary>
        public enum FixedViewId
        {
            /// <summary>
            /// Anchor for CreateSpecialList, which places its frame Below a view with this id.
            /// </summary>
            SubHeaderBar = 50000,
            SegmentedControl = 50001,
            NoResultMessageTextView = 50002,
            /// <summary>
            /// Top, bottom and list ids of the rounded list frames; the list's Below and Above
            /// rules point at the first two.
            /// </summary>
            RoundedListViewTop = 50003,
            RoundedListViewBottom = 50004,
            RoundedListViewList = 50005,
            /// <summary>
            /// Set on the InfoBox header bar so later content can be placed below it.
            /// </summary>
            InfoBoxHeaderBar = 50006,
            /// <summary>
            /// Set on the sub-header label in CreateRoundedWithSubHeader, whose list is anchored
            /// Below it.
            /// </summary>
            RoundedListViewSubHeader = 50007,
            TitleBarLeftTextButton = 50008,
            TitleBarRightTextButton = 50009,
            /// <summary>
            /// Set on the spinner that ComboButtonFactory.Configure inserts.
            /// </summary>
            InvisibleNestedSpinner = 50010,
            ListEmbeddedImageView = 500011

        }

        public static class ViewUtils
        {
            /// <summary>
            /// Wraps the current background with DrawableCompat so that tinting works on older
            /// platform versions too, tints the wrapper, and assigns it back as the background.
            /// SetTint takes a color value, so colorRes must already be an ARGB color int.
            /// </summary>
            public static void Tint(Context context, View view, int colorRes)
            {
                Drawable wrapDrawable = DrawableCompat.Wrap(view.Background);
                DrawableCompat.SetTint(wrapDrawable, colorRes);
                view.Background = wrapDrawable;
            }
        }
       
    }
}
