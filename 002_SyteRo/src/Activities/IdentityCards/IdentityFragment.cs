/*
 * Shows one identity card as a full-screen fragment, built entirely in code from the card data
 * passed to the constructor. Each OnResume creates a fresh view model and starts its GetCard
 * command. It then replaces the close button in the navigation bar and calls Render, which builds
 * a new card view tree and starts the footer animation. The tree and button from the previous
 * resume are removed first, so repeated resumes do not stack copies. OnPause cancels the
 * animation, and the next resume starts a new one on a newly built image.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using TalreLio;
using TalreLio.DAL.WebService;
using TalreLio.ViewModel;
using TalreLio.ViewModel.Base;
using ImageViews.Rounded;
using ReactiveUI;
using Square.Picasso;
using System.Collections.Generic;
using SyteRo.CustomUIControl;
using SyteRo;
using TalreLio.DAL.WebService.AppService;
using TalreLio.DAL.WebService.AppService.DTO;
using AlreTor.BLL.CurrentPlatform.Text;

namespace SyteRo.Activities.IdentityCards
{
    

    public class IdentityFragment : BaseFragment, IViewFor<IdentityCardViewModel>
    {
        public string ID { get; set; }
        public GradientButton navigationHomeBtn;
        RelativeLayout contentLayout;
        LinearLayout cardContainer;
        /// <summary>
        /// Card shown by this fragment, set once by the constructor. OnResume, SetupNavigationBar
        /// and Render all read it on every resume, so it must not be null.
        /// </summary>
        private IdentityCardDTO data = null;
        public IdentityFragment(IdentityCardDTO data)
        {
            this.data = data;
        }

        #region - Public  -

        public IdentityCardViewModel ViewModel { get; set; }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (IdentityCardViewModel)value; }
        }

        #endregion

        #region - Overrides -
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.FragmentIdentityCard, container, false);
        }

        public override void OnResume()
        {
            base.OnResume();
            contentLayout = View.FindViewById<RelativeLayout>(Resource.Id.content_layout);
            ViewModel = new IdentityCardViewModel();
            // Each resume replaces the view model and passes the card's Id to GetCard. The card
            // drawn below comes from data, not from this command's output.
            ViewModel.GetCard.Execute(new Tuple<int, string, string>(2, data.Id, "android_id")).Subscribe();
            this.HideBottomBar();
            // Both calls read View, so they can only run after OnCreateView has inflated the
            // layout.
            this.SetupNavigationBar();
            // Render runs on every resume, so the column container from the previous resume is
            // removed first.
            if (cardContainer != null)
            {
                contentLayout.RemoveView(cardContainer);
            }
            this.Render();
        }

        public override void OnPause()
        {
            // The null check covers a pause that happens before Render has ever created an
            // animation.
            legitAnimation?.Cancel();
            base.OnPause();
        }

        #endregion
        private void SetupNavigationBar()
        {
            GlobalUI gui = GlobalUI.Instance;

            // Back button; the one from the previous resume is removed first.
            if (navigationHomeBtn != null)
                View.FindViewById<RelativeLayout>(Resource.Id.navigation_bar).RemoveView(navigationHomeBtn);
            navigationHomeBtn = new GradientButton(
                this.Context,
                gui.NavigationBarButtonWidth,
                gui.NavigationBarButtonHeight,
                "Luk",
                GradientButton.ButtonType.BarButton,
                GradientButton.ColorProfile.BarDarkGrayOrangeBorder,
                gui.BarButtonIconMargin,
                gui.BarButtonCornerRadius,
                true,
                new int[]{gui.NavigationBarButtonPaddingH, gui.NavigationBarButtonPaddingV, gui.NavigationBarButtonPaddingH, gui.NavigationBarButtonPaddingV});

            (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (navigationHomeBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            // Closing removes this fragment through its own FragmentManager. The transaction is
            // not added to the back stack, so Back does not bring the card back.
            navigationHomeBtn.Click += delegate
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Remove(this);
                transaction.Commit();
            };
            
            View.FindViewById<RelativeLayout>(Resource.Id.navigation_bar).AddView(navigationHomeBtn);
            // The header shows the card's Name in upper case, which is separate from the person's
            // name printed on the card itself.
            View.FindViewById<TextView>(Resource.Id.header).Text = data.Name.ToUpper();
        }

        void Render()
        {
            LinearLayout columnsContainer = new LinearLayout(Context);
            columnsContainer.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            // With a weight sum of 100, the card row (89) and the footer (11) split the height.
            // For example, on 1000 px of content the row gets 890 px and the footer gets 110 px.
            columnsContainer.WeightSum = 100; 
            columnsContainer.Orientation = Orientation.Vertical;
            // A non-empty Color must be a string that Color.ParseColor accepts, or it throws. An
            // empty or missing value falls back to white.
            if (data.Color.HasCharacters())
            {
                columnsContainer.SetBackgroundColor(Android.Graphics.Color.ParseColor(data.Color));
            }
            else
            {
                columnsContainer.SetBackgroundColor(Android.Graphics.Color.White);
            }
            contentLayout.AddView(columnsContainer);
            // The outermost view is kept so that the next OnResume can detach the whole card in
            // one RemoveView call.
            cardContainer = columnsContainer;

            LinearLayout rowContainer = new LinearLayout(Context);
            rowContainer.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, 0, 89);
            (rowContainer.LayoutParameters as LinearLayout.LayoutParams).Gravity = GravityFlags.Center;
            columnsContainer.AddView(rowContainer);



            RelativeLayout card = new RelativeLayout(Context);
            card.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            // The fixed ids 1001 to 1005 exist so that RelativeLayout rules such as Below, LeftOf
            // and RightOf can point at sibling views. They must stay unique within the card.
            card.Id = 1001;
            card.BringToFront();
            rowContainer.AddView(card);


            // A failure while creating or loading the background is only written to the console,
            // and the rest of the card is still built without it.
            try
            {
                ImageView backgroundImageView = new ImageView(Context);
                backgroundImageView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
                (backgroundImageView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentTop);
                backgroundImageView.LoadPicassoFromUrlToImageView(Context, data.BackgroundImageUrl, true);
                // At 0.2 alpha the background image stays faint behind the text.
                backgroundImageView.Alpha = 0.2f;
                card.AddView(backgroundImageView);
            }
            catch (Exception x)
            {
                System.Console.Write("Exception " + x.Message);
            }

            RelativeLayout viewContainer = new RelativeLayout(Context);
            // This fixed box holds the profile picture centred and the medal pinned to its
            // bottom-right corner, so the medal overlaps the picture's edge.
            viewContainer.LayoutParameters = new RelativeLayout.LayoutParams(170.Pixels(), 160.Pixels());
            (viewContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (viewContainer.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 25.Pixels();
            viewContainer.Id = 1002;
            card.AddView(viewContainer);

            RoundedImageView profileImage = new RoundedImageView(Context);
            profileImage.LayoutParameters = new RelativeLayout.LayoutParams(120.Pixels(), 120.Pixels());
            profileImage.Elevation = 5.Pixels();
            profileImage.SetBackgroundResource(Resource.Drawable.circle);
            (profileImage.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(2.Pixels(), 2.Pixels(), 2.Pixels(), 2.Pixels());
            (profileImage.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
            profileImage.CornerRadius = 4.ToPixels();
            profileImage.BorderColor = (int)Color.ParseColor("#dc4d45");
            profileImage.OutlineProvider = ViewOutlineProvider.Background;
            profileImage.BorderWidth = 2.ToPixels();
           
            viewContainer.AddView(profileImage);

            // With no ProfileImageUrl the view keeps only the circle drawable as its background.
            if (data.ProfileImageUrl.HasCharacters())
            {
                profileImage.LoadPicassoFromUrlToImageView(Context, data.ProfileImageUrl);
            }

            ImageView profileImageGiro = new ImageView(Context);
            profileImageGiro.LayoutParameters = new RelativeLayout.LayoutParams(55.Pixels(), 55.Pixels());
            (profileImageGiro.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
            (profileImageGiro.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            profileImageGiro.SetImageResource(Resource.Drawable.golden_medal);
            profileImageGiro.Elevation = 5.Pixels();
            viewContainer.AddView(profileImageGiro);
            // Only the exact string "True" keeps the medal visible. Null, "true" or any other
            // value hides it with Gone.
            if (data.IsVip != "True")
            {
                profileImageGiro.Visibility = ViewStates.Gone;
            }
            
            TextView personName = new TextView(Context);
            personName.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
            (personName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (personName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, viewContainer.Id);
            personName.Id = 1005;
            card.AddView(personName);

            // Builds one centred text block from three appended pieces: the person's name, the
            // number and the text from GetDescrition. Each piece is bold, black and 14 in size.
            var stext = new SpannableTextBuilder();
            stext.Append(
                    $"{data.PersonName}\n",
                    new StyleSpan(TypefaceStyle.Normal),
                    new CustomTypefaceSpan("", Typeface.DefaultBold, Android.Graphics.Color.Black),
                    new AbsoluteSizeSpan(14, true),
                    new Android.Text.Style.AlignmentSpanStandard(Android.Text.Layout.Alignment.AlignCenter),
                    new LineHeightSpan(14)
                );
            // A missing Number leaves an empty line. For example, Number 42 produces "\n42\n", and
            // null produces "\n\n".
            stext.Append(
                    $"\n{(data.Number.HasValue ? data.Number.ToString() : "")}\n",
                    new StyleSpan(TypefaceStyle.Normal),
                    new CustomTypefaceSpan("", Typeface.DefaultBold, Android.Graphics.Color.Black),
                    new AbsoluteSizeSpan(14, true),
                    new Android.Text.Style.AlignmentSpanStandard(Android.Text.Layout.Alignment.AlignCenter),
                    new LineHeightSpan(12)
                );
            stext.Append(
                $"\n{data.GetDescrition()}",
                    new StyleSpan(TypefaceStyle.Normal),
                    new CustomTypefaceSpan("", Typeface.DefaultBold, Android.Graphics.Color.Black),
                    new AbsoluteSizeSpan(14, true),
                    new Android.Text.Style.AlignmentSpanStandard(Android.Text.Layout.Alignment.AlignCenter),
                    new LineHeightSpan(14)
                );

            personName.TextFormatted = (Java.Lang.ICharSequence)stext.Build();

            TextView clubName = new TextView(Context);
            clubName.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
            (clubName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (clubName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, personName.Id);
            (clubName.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();
            // The district short name sits 20 px below the name block. The two dividers are
            // anchored to its left and right sides.
            clubName.Text = data.DistrictShortName;
            clubName.SetTextSize(Android.Util.ComplexUnitType.Sp, 14f);
            clubName.Id = 1003;
            clubName.SetTextColor(Color.Black);
            card.AddView(clubName);

            RelativeLayout dividerLeft = new RelativeLayout(Context);
            // Each 280-wide, 1-high line is placed beside the club name and 10 px back from it on
            // the facing side. It sits slightly lower than the name (30 against 20 top margin) and
            // is held 60 in from the card's outer edge.
            dividerLeft.LayoutParameters = new RelativeLayout.LayoutParams(280.Pixels(), 1.Pixels());
            (dividerLeft.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, personName.Id);
            (dividerLeft.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.LeftOf, clubName.Id);
            (dividerLeft.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 30.Pixels();
            (dividerLeft.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = 10.Pixels();
            (dividerLeft.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 10.Pixels();
            (dividerLeft.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 60.Pixels();
            dividerLeft.SetBackgroundColor(Color.ParseColor("#8C8C8C"));
            dividerLeft.Id = 1004;
            card.AddView(dividerLeft);

            RelativeLayout dividerRight = new RelativeLayout(Context);
            dividerRight.LayoutParameters = new RelativeLayout.LayoutParams(280.Pixels(), 1.Pixels());
            (dividerRight.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, personName.Id);
            (dividerRight.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.RightOf, clubName.Id);
            (dividerRight.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 30.Pixels();
            (dividerRight.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = 10.Pixels();
            (dividerRight.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 60.Pixels();
            (dividerRight.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 10.Pixels();
            dividerRight.SetBackgroundColor(Color.ParseColor("#8C8C8C"));
            card.AddView(dividerRight);


            RelativeLayout textViewContainer = new RelativeLayout(Context);
            textViewContainer.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            (textViewContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, clubName.Id);
            card.AddView(textViewContainer);

            TextView desctiption = new TextView(Context);
            desctiption.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            (desctiption.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = 20.Pixels();
            (desctiption.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
            (desctiption.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 20.Pixels();
            desctiption.SetSingleLine(false);
            // SetLines fixes the box at ten lines tall. A shorter description leaves blank space,
            // and a longer one is cut off.
            desctiption.SetLines(10);
            textViewContainer.AddView(desctiption);

            var dstext = new SpannableTextBuilder();
            dstext.Append(
                $"BESKRIVELSE",
                new StyleSpan(TypefaceStyle.Bold),
                new CustomTypefaceSpan("", Typeface.DefaultBold, Android.Graphics.Color.Black),
                new AbsoluteSizeSpan(14, true)
            );
            // A bold "BESKRIVELSE" heading at size 14 is followed on the next line by the
            // Description in regular type at size 16.
            dstext.Append(
                $"\n{data.Description}",
                new CustomTypefaceSpan("", Typeface.Default, Android.Graphics.Color.Black),
                new AbsoluteSizeSpan(16, true)
            );

            desctiption.TextFormatted = (Java.Lang.ICharSequence)dstext.Build();

            LinearLayout footer = new LinearLayout(Context);
            // The footer takes the remaining 11 of the 100 weight units, below the card row.
            footer.LayoutParameters = new LinearLayout.LayoutParams(LP.MatchParent, 0, 11);
            footer.SetBackgroundColor(Color.ParseColor("#b41d1f"));
            footer.BringToFront();
            columnsContainer.AddView(footer);

            RelativeLayout footerLayoutContainer = new RelativeLayout(Context);
            footerLayoutContainer.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
            footerLayoutContainer.SetBackgroundColor(Color.ParseColor("#b41d1f"));
            footerLayoutContainer.Alpha = (float)100;
            footer.AddView(footerLayoutContainer);


            footerLayoutContainer.BringToFront();

            // The negative left margin equals the image's width, so the image starts fully hidden
            // past the footer's left edge until the animation moves it.
            legitImg = new ImageView(Context);
            legitImg.LayoutParameters = new RelativeLayout.LayoutParams(220.Pixels(), 50.Pixels());
            (legitImg.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (legitImg.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (legitImg.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = -220.Pixels();
            legitImg.LoadImageResource(Context, Resource.Drawable.dvf_image);
            legitImg.Id = 4321;
            footerLayoutContainer.AddView(legitImg);

            ImageView symbol = new ImageView(Context);
            symbol.LayoutParameters = new RelativeLayout.LayoutParams(48.Pixels(), 48.Pixels());
            (symbol.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (symbol.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
            (symbol.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 10.Pixels();
            symbol.LoadImageResource(Context, Resource.Drawable.handball_logo_icon);
            footerLayoutContainer.AddView(symbol);
            // These two images are raised above their siblings in the footer container, which
            // holds nothing else.
            legitImg.BringToFront();
            symbol.BringToFront();

            StartLegitAnimation();
        }

        ImageView legitImg;
        ObjectAnimator legitAnimation;
        void StartLegitAnimation()
        {
            // Moves the image's x from minus its own width to the display width, so it crosses the
            // footer from left to right. Once it reaches the display width it is just past the
            // right edge of a full-width footer.
            var animation = ObjectAnimator.OfFloat(legitImg, "x", -220.Pixels(), Resources.DisplayMetrics.WidthPixels);
            // The animation runs until the fragment pauses; it is started again on resume.
            legitAnimation = animation;
            animation.RepeatCount = -1; // Repeate infinity times
            animation.RepeatMode = Android.Animation.ValueAnimatorRepeatMode.Restart;
            // Each pass takes 8000 ms. With Restart mode the image jumps back to the left start
            // and slides again, rather than reversing.
            animation.SetDuration(8000);
            animation.Start();
        }
    }
}
