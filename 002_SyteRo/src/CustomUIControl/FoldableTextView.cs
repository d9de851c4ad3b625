/*
 * Builds a text block that can either show plain HTML text or act as a tap-to-expand panel. With
 * an empty or whitespace teaser, the constructor adds one HTML text view and returns. Otherwise it
 * measures the teaser off-screen to get a collapsed height, stacks a hidden main text below the
 * teaser, and measures it to get an expanded height. A click handler calls FoldUnfold, which
 * animates between the two heights, fades the main text, and rebuilds the teaser's spans once the
 * animation ends.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using TalreLio;
using SyteRo.Helper;
using AlreTor.BLL.CurrentPlatform.Text;

namespace SyteRo.CustomUIControl
{
    public class FoldableTextView : RelativeLayout
    {
        /// <summary>
        /// Starts false and is flipped on every FoldUnfold call, so it is true while the panel is
        /// expanded or animating toward expanded, and false while collapsed.
        /// </summary>
        private bool folded;
        private int aniTimeMilli;
        /// <summary>
        /// Collapsed and expanded pixel heights, computed only in the teaser branch of the
        /// constructor and zero otherwise.
        /// </summary>
        private int height, unfoldedHeight;

        private TextView mainText, teaserText;
        private ImageView ddArrow;

        /// <summary>
        /// Kept so FoldUnfold can rebuild the teaser spans after each animation.
        /// </summary>
        private string teaserString;
		
        public FoldableTextView (Context c, string teaserString, string mainString, int aniTimeMilli) : base(c)
        {
            folded = false;

            this.aniTimeMilli = aniTimeMilli;
			this.teaserString = teaserString;

            // No click handler is attached in this branch, so taps never fold the view, and
            // height, unfoldedHeight and teaserText stay unset.
            if ( TalreLio.Extensions.IsNullEmptyOrWhiteSpace(teaserString)){
                
                LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                
                mainText = new TextView(c);
                // LinkMovementMethod lets links inside the HTML spans respond to taps.
                mainText.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
                mainText.Clickable = false;
    
    
                // The branch depends on the OS API level; the ModeLegacy overload is only chosen
                // when the device runs Android N or later.
                if(Build.VERSION.SdkInt >= BuildVersionCodes.N){
    				mainText.TextFormatted = Android.Text.Html.FromHtml(mainString, Android.Text.FromHtmlOptions.ModeLegacy);
    			}else{
    				mainText.TextFormatted = Android.Text.Html.FromHtml(mainString);
    			}
                
                mainText.TextSize = 14;
                mainText.SetTextColor (Android.Graphics.Color.Black);
    
                mainText.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                
                (mainText.LayoutParameters as RelativeLayout.LayoutParams).With( lp => {
                    lp.SetMargins(AndroidViewExtensions.Pixels(15), AndroidViewExtensions.Pixels (2), AndroidViewExtensions.Pixels (15), AndroidViewExtensions.Pixels(5));
                });
    
                AddView (mainText);
                // Returning here keeps the folding setup below from running when there is no
                // teaser.
                return;
            }

            // Calculate how much space 
            Click += (sender, obj) => {FoldUnfold();};

            // Wrap width for measuring is the screen width converted to pixels minus Pixels(50);
            // e.g. on a 720 px screen where Pixels(50) is 100, text wraps at 620 px.
            var width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - AndroidViewExtensions.Pixels (50);
            // Measures the teaser plus the extra second line that the collapsed view shows. An
            // AtMost width lets the text wrap, and an Unspecified height lets it report its full
            // wrapped height.
            var tMesurer = new TextView(Context);
            tMesurer.TextSize = 14;
            tMesurer.Text = teaserString + "\nLæs mere";
            var widthSpec = MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.AtMost);
            var heightSpec = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            tMesurer.Measure(widthSpec, heightSpec);

            // Collapsed height is the measured teaser height plus Pixels(5); e.g. 80 px measured
            // plus 10 gives 90.
            height = tMesurer.MeasuredHeight + AndroidViewExtensions.Pixels (5);

            // Main Layout
            LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, height);

            teaserText = new TextView (c);
            // A fixed id is needed because mainText is positioned with a Below rule that refers to
            // this id.
            teaserText.Id = 1004;
            teaserText.Text = teaserString;
            teaserText.TextSize = 14;
            teaserText.SetTextColor (Android.Graphics.Color.Black);
            teaserText.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, height);
            (teaserText.LayoutParameters as RelativeLayout.LayoutParams).With (lp => {
                lp.SetMargins(AndroidViewExtensions.Pixels(15), AndroidViewExtensions.Pixels (2), AndroidViewExtensions.Pixels (15), AndroidViewExtensions.Pixels(5));
            });

            AddView (teaserText);

			// The styled spans replace the plain text set above: the teaser in black, then a
			// second line in blue.
			SpannableTextBuilder headerTextBuilder = new SpannableTextBuilder();
			headerTextBuilder.Append(teaserString, new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Normal), new CustomTypefaceSpan("", Typeface.Default, Android.Graphics.Color.Black));
			headerTextBuilder.Append("\nLæs mere", new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Normal), new CustomTypefaceSpan("", Typeface.Default, Android.Graphics.Color.Blue));
			teaserText.With(l =>{
			l.SetSingleLine(false);
			l.SetTypeface(null, TypefaceStyle.Normal);
			l.SetTextSize(ComplexUnitType.Sp, 13);
			l.TextFormatted = headerTextBuilder.Build();
			l.SetTextColor(Android.Graphics.Color.Black);
			});


            mainText = new TextView (c);
            mainText.Text = mainString;
            mainText.TextSize = 14;
            // Alpha 0 keeps the main text invisible while collapsed; FoldUnfold fades it in and
            // out.
            mainText.Alpha = 0;
            mainText.SetTextColor (Android.Graphics.Color.Black);
            mainText.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            (mainText.LayoutParameters as RelativeLayout.LayoutParams).With (lp => {
                lp.SetMargins(AndroidViewExtensions.Pixels(15), AndroidViewExtensions.Pixels (0), AndroidViewExtensions.Pixels (15), AndroidViewExtensions.Pixels(5));
                lp.AddRule(LayoutRules.Below, teaserText.Id);
            });

            AddView (mainText);


            // Calc sizes
            var textWidthSpecMain = MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.AtMost);
            var textHeightSpecMain = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            // Measured at the same wrap width as the teaser so the expanded height matches the
            // text's real wrapped height.
            mainText.Measure(textWidthSpecMain, textHeightSpecMain);

            var textWidthSpecHeader = MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.AtMost);
            var textHeightSpecHeader = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            teaserText.Measure(textWidthSpecHeader, textHeightSpecHeader);
           
            // Expanded height is the main text height plus the collapsed height plus Pixels(12);
            // e.g. 300 + 90 + 24 gives 414 px.
            unfoldedHeight = mainText.MeasuredHeight + height + AndroidViewExtensions.Pixels(12);
        }

        /// <summary>
        /// Chooses its direction from folded. Both branches start the alpha fade and the height
        /// animation together, then update the teaser spans and mainText layout in the animation's
        /// completion callback. The flag flips right away, before the callback runs, so a second
        /// tap during an animation takes the opposite branch.
        /// </summary>
        public void FoldUnfold()
        {
            if(folded){
                mainText.FadeAlphaTo(0, aniTimeMilli);
                this.AnimateHeight(height, aniTimeMilli, () => {

                    var headerTextBuilder = new SpannableTextBuilder();
                    headerTextBuilder.Append(teaserString, new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Normal), new CustomTypefaceSpan("", Typeface.Default, Android.Graphics.Color.Black));
                    headerTextBuilder.Append("\nLæs mere", new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Normal), new CustomTypefaceSpan("", Typeface.Default, Android.Graphics.Color.Blue));
                    teaserText.With(l =>{
                        l.SetSingleLine(false);
                    l.SetTypeface(null, TypefaceStyle.Normal);
                    l.SetTextSize(ComplexUnitType.Sp, 13);
                    l.TextFormatted = headerTextBuilder.Build();
                    l.SetTextColor(Android.Graphics.Color.Black);
                    });

				    // LayoutParameters is reassigned, with the same margins and Below rule, after
				    // each height animation.
				    mainText.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    (mainText.LayoutParameters as RelativeLayout.LayoutParams).With (lp => {
                        lp.SetMargins(AndroidViewExtensions.Pixels(15), AndroidViewExtensions.Pixels (0), AndroidViewExtensions.Pixels (15), AndroidViewExtensions.Pixels(5));
                        lp.AddRule(LayoutRules.Below, teaserText.Id);
                    });

                });
                // This return is required so the expanding code below does not also run in the
                // same call.
                folded = !folded;
                return;
            }

            mainText.FadeAlphaTo(100, aniTimeMilli);
            this.AnimateHeight(unfoldedHeight, aniTimeMilli, () => {

				mainText.LayoutParameters = new RelativeLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                (mainText.LayoutParameters as RelativeLayout.LayoutParams).With (lp => {
                    lp.SetMargins(AndroidViewExtensions.Pixels(15), AndroidViewExtensions.Pixels (0), AndroidViewExtensions.Pixels (15), AndroidViewExtensions.Pixels(5));
                    lp.AddRule(LayoutRules.Below, teaserText.Id);
                });

                // When expanded, the teaser shows only its own text; the blue second line is
                // dropped because the main text is now visible.
                var headerTextBuilder = new SpannableTextBuilder();
                headerTextBuilder.Append(teaserString, new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Normal), new CustomTypefaceSpan("", Typeface.Default, Android.Graphics.Color.Black));

                teaserText.With(l =>{
                    l.SetSingleLine(false);
                    l.SetTypeface(null, TypefaceStyle.Normal);
                    l.SetTextSize(ComplexUnitType.Sp, 13);
                    l.TextFormatted = headerTextBuilder.Build();
                    l.SetTextColor(Android.Graphics.Color.Black);
                });
            });
            folded = !folded;
        }

}
}
