/*
 * Shows a full-screen card for the referee selected in a shared view model: name, number with
 * district, profile image and a scrolling list of qualification rows. OnCreate takes the view
 * model from the Global instance, inflates the layout and finds its containers. InitView then
 * builds the child views in code from ViewModel.SelectedACard, and only after that does
 * SetupRXValueObservables subscribe to later changes of that property. refQuili appends one row
 * per qualification to refQuliContainer, and the changeColor flag, toggled between calls, gives
 * the rows alternating backgrounds.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Helper;
using TalreLio.ViewModel;
using ReactiveUI;
using static System.String;
using Android.Content.PM;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using AlreTor.BLL.CurrentPlatform.Helpers;
using Object = Java.Lang.Object;

namespace SyteRo.Activities.Referee
{
    [Activity(Label = "RefereeCardFullScreenDisplayActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RefereeCardActivity : BaseReactiveActivity, IViewFor<RefereeCardViewModel>
    {
        FrameLayout pagerContainer;
        RelativeLayout fullscreenlayout;
        LinearLayout tm;
        HODialogCloseButton closeButton;

        LinearLayout profileview;
        ScrollView refQulificationsScrollView;

        /// <summary>
        /// Created in InitView; refQuili adds rows to it, so it must exist before any row is built.
        /// </summary>
        public LinearLayout refQuliContainer;

        /// <summary>
        /// Starts false, so the first row keeps the default background; InitView flips it after
        /// each row, and refQuili shades a row only while it is true.
        /// </summary>
        public Boolean changeColor;

        public RefereeCardViewModel ViewModel { get; set; }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (RefereeCardViewModel)value; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The fullscreen flags are set before the layout is inflated, and ForceNotFullscreen
            // is cleared so it cannot override that request.
            this.Window.AddFlags(WindowManagerFlags.Fullscreen);
            this.Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);

            // Must be assigned before InitView, which dereferences ViewModel.SelectedACard; a null
            // view model or a null card throws there.
            ViewModel = Global.GetInstance().refViewModel;
            SetContentView(Resource.Layout.RefereeCardFullScreenLayout);
            tm = FindViewById<LinearLayout>(Resource.Id.refereeCardFullScreenLayout);
            fullscreenlayout = FindViewById<RelativeLayout>(Resource.Id.fullScreenLayoutContainer);
            profileview = tm.FindViewById<LinearLayout>(Resource.Id.profileViewContainer);
            refQulificationsScrollView = tm.FindViewById<ScrollView>(Resource.Id.refQualificationsScrollView);


            InitView();
            SetupRXValueObservables();
        }

        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops only leading nulls, so once a card has arrived, every later value,
            // including null, reaches rk. ObserveOn uses the synchronization context captured when
            // this line runs in OnCreate.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.SelectedACard).SkipWhile(x => x == null).ObserveOn(SynchronizationContext.Current).Subscribe(x => rk(x)));
        }

        private void InitView()
        {
            // The constructor sets a 25-unit square with 15-unit top and right margins; the block
            // below replaces those margins with 20 each.
            closeButton = new HODialogCloseButton(this, 25.Pixels(), 15.Pixels());
            (closeButton.LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
            {
                lp.AddRule(LayoutRules.AlignParentRight);
                lp.RightMargin = 20.Pixels();
                lp.TopMargin = 20.Pixels();
            });

            fullscreenlayout.AddView(closeButton);
            closeButton.Click += (sender, e) =>
            {
                Finish();
            };


            var adressfirstandlast = UIHelper.TextViewFactory.Create<LinearLayout.LayoutParams>(this, ViewModel.SelectedACard.Fullname, 0, 30.ToPixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 18, true, GravityFlags.Center);
            (adressfirstandlast.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.Gravity = GravityFlags.CenterHorizontal);
            adressfirstandlast.Id = NextControlId();
            profileview.AddView(adressfirstandlast);

            // The text is the card number followed by the district short name in parentheses; for
            // example, number 57 with district "ABC" gives "57 (ABC)".
            var refNumber = UIHelper.TextViewFactory.Create<LinearLayout.LayoutParams>(this, string.Format(ViewModel.SelectedACard.Number.ToString() + " (" + ViewModel.SelectedACard.DistrictShortName + ")"), 0, 10.ToPixels(), ViewGroup.LayoutParams.MatchParent, Color.Black, 16, false, GravityFlags.Center);
            (refNumber.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.Gravity = GravityFlags.CenterHorizontal);
            refNumber.Id = NextControlId();
            profileview.AddView(refNumber);

            var profileImageBorder = new LinearLayout(this);
            // The 185-unit box is slightly larger than the 180-unit image, which is centered
            // inside it.
            var profileImageBorderLayoutParams = new LinearLayout.LayoutParams(185.ToPixels(), 185.ToPixels());
            profileImageBorderLayoutParams.Gravity = GravityFlags.CenterHorizontal;
            profileImageBorderLayoutParams.TopMargin = 15.ToPixels();
            profileImageBorder.LayoutParameters = profileImageBorderLayoutParams;
            profileview.AddView(profileImageBorder);

            var profileImage = new SyteRo.CustomUIControl.ProfileImageView<LinearLayout.LayoutParams>(this, 0, 0, 180.ToPixels(), 180.ToPixels(), true);
            profileImage.Id = NextControlId();
            (profileImage.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.Gravity = GravityFlags.Center);


            // With a null, empty or whitespace URL the user sees an alert, and the image view is
            // still added without a loaded image.
            if (TalreLio.Extensions.IsNullEmptyOrWhiteSpace(ViewModel.SelectedACard.ImageUrl))
            {
                DialogHelper.ShowAlertDialog(this, "Billede mangler. Du kan rette dette i HåndOffice", "");
            }

            else
            {
                profileImage.LoadJallalixImage(ViewModel.SelectedACard.ImageUrl);
            }

            profileImageBorder.AddView(profileImage);

            refQuliContainer = new LinearLayout(this);
            var linearLayoutRefQulis = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            refQuliContainer.LayoutParameters = linearLayoutRefQulis;
            refQuliContainer.Orientation = Android.Widget.Orientation.Vertical;
            refQuliContainer.WeightSum = 100;
            refQulificationsScrollView.AddView(refQuliContainer);


            // A 2-pixel grey divider sits above the first row; each row adds its own 1-pixel line
            // at its bottom.
            LinearLayout line = new LinearLayout(this);
            line.SetBackgroundColor(Color.Rgb(211, 211, 211));
            line.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 2);
            (line.LayoutParameters as LinearLayout.LayoutParams).With(lp => lp.Gravity = GravityFlags.Top);
            refQuliContainer.AddView(line);


            // The loop passes refQualification.text as refQuili's textSeries and valueText as its
            // textValue. With three qualifications the flag reads false, true, false, so only the
            // second row is shaded.
            foreach (var refQualification in ViewModel.SelectedACard.RefQualiList)
            {

                refQuili(refQualification.name, refQualification.text, refQualification.valueText);
                changeColor = !changeColor;
            }



        }


        /// <summary>
        /// Builds one qualification row, a vertical layout of three text lines and a bottom
        /// divider, and appends it to refQuliContainer. Calls must therefore follow InitView's
        /// creation of that container, and rows appear in call order.
        /// </summary>
        public void refQuili(string name, string textSeries, string textValue)
        {
            var aRefQualification = new LinearLayout(this);
            aRefQualification.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            aRefQualification.Orientation = Android.Widget.Orientation.Vertical;
            aRefQualification.WeightSum = 100;
            // The child weights 20, 25 and 54 plus the divider's 1 add up to this WeightSum of
            // 100. When the 75-unit minimum height exceeds the content, the spare height is shared
            // in that ratio.
            aRefQualification.SetMinimumHeight(75.ToPixels());


            // Reads the flag as it was set before this call; this method never changes it.
            if (changeColor)
            {
                aRefQualification.SetBackgroundColor(Color.Rgb(245, 245, 245));
            }


            //Name & Value Layout
            var nameAndValueLayout = new LinearLayout(this);
            var llp1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            llp1.Weight = 20;
            nameAndValueLayout.LayoutParameters = llp1;
            aRefQualification.AddView(nameAndValueLayout);

            //Name Layout
            var nameLayout = UIHelper.TextViewFactory.Create<LinearLayout.LayoutParams>(this, name, 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 14, true, GravityFlags.Left);
            (nameLayout.LayoutParameters as LinearLayout.LayoutParams).With(lp => { lp.Gravity = GravityFlags.CenterVertical; lp.TopMargin = 2.Pixels(); lp.LeftMargin = 10.Pixels(); });
            nameLayout.Id = NextControlId();
            nameLayout.SetMinHeight(15.Pixels());
            nameAndValueLayout.AddView(nameLayout);

            //Value Layout
            LinearLayout valueLayout = new LinearLayout(this);
            // A new LayoutParams object is created for each child, so the children do not share
            // one size and weight.
            llp1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            llp1.Weight = 25;
            valueLayout.LayoutParameters = llp1;
            aRefQualification.AddView(valueLayout);

            //Validity value layout
            var validityDateValueLayout = UIHelper.TextViewFactory.Create<LinearLayout.LayoutParams>(this, textValue, 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Black, 14, false, GravityFlags.Left);
            (validityDateValueLayout.LayoutParameters as LinearLayout.LayoutParams).With(lp => { lp.TopMargin = (1.Pixels()); lp.LeftMargin = 10.Pixels(); });
            validityDateValueLayout.Id = NextControlId();
            valueLayout.AddView(validityDateValueLayout);

            LinearLayout senisPartTillAktuel = new LinearLayout(this);
            llp1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            senisPartTillAktuel.SetMinimumHeight(20.Pixels());
            llp1.Weight = 54;
            senisPartTillAktuel.LayoutParameters = llp1;
            aRefQualification.AddView(senisPartTillAktuel);

            var seriesLayout = UIHelper.TextViewFactory.Create<LinearLayout.LayoutParams>(this, textSeries, 0, 0, ViewGroup.LayoutParams.MatchParent, Color.Rgb(112, 112, 112), 12, false, GravityFlags.Left);
            (seriesLayout.LayoutParameters as LinearLayout.LayoutParams).With(lp => { lp.Gravity = GravityFlags.CenterVertical; lp.RightMargin = 5.Pixels(); lp.LeftMargin = 10.Pixels(); lp.BottomMargin = 3.Pixels(); });
            seriesLayout.Id = NextControlId();
            senisPartTillAktuel.AddView(seriesLayout);

            LinearLayout line = new LinearLayout(this);
            line.SetBackgroundColor(Color.Rgb(200, 200, 200));
            // The third argument gives the 1-pixel divider weight 1, which brings the total to
            // 100.
            var lineLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 1, 1);
            line.LayoutParameters = lineLayoutParams;
            aRefQualification.AddView(line);


            refQuliContainer.AddView(aRefQualification);

        }



        private void BuildACards()
        {
        }




        /// <summary>
        /// Shows the close icon as a square image at the top right, with equal top and right
        /// margins. Its layout parameters are RelativeLayout ones, so the parent should be a
        /// RelativeLayout such as fullscreenlayout.
        /// </summary>
        public class HODialogCloseButton : ImageView
        {
            public HODialogCloseButton(Context context, int size, int topRightMargin)
                : base(context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(size, size);
                (LayoutParameters as RelativeLayout.LayoutParams).With(lp =>
                    {
                        lp.SetMargins(0, topRightMargin, topRightMargin, 0);
                        lp.AddRule(LayoutRules.AlignParentRight);
                    });

                SetImageDrawable(ContextCompat.GetDrawable(context, Resource.Drawable.XIcon));
            }
        }


        /// <summary>
        /// Invoked by the SelectedACard subscription; the card value passed in is not used here.
        /// </summary>
        private void rk(RefereeCardDTO x)
        {
            BuildACards();
        }
    }
}
