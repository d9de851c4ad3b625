/*
 * Shows the details of one course, which arrives as JSON in the "CourseItem" intent extra. The
 * screen is built in code as a rounded white container inside a bordered scroll view. OnCreate
 * restores the course, creates a CourseViewModel, subscribes to its IsBusy and CourseList values,
 * and then calls Render. Render stacks views vertically by giving each one a RelativeLayout Below
 * rule on the id of the view before it. Optional parts (location button, sign-up button or notice,
 * instructor rows, comment) appear only when the course data has them. Render reads course
 * directly, so it needs the CourseItem extra to have been present.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.Utils;
using TalreLio.ViewModel;
using ReactiveUI;
using System;
using System.Reactive.Linq;
using System.Threading;
using static SyteRo.Helper.DisplayHelper;
using static SyteRo.Helper.UIHelper.ButtonFactory;

namespace SyteRo.Activities.Course.CourseSubViews.CourseInfoSubViews
{
    /// <summary>
    /// The screen is locked to portrait, so Render only ever measures the portrait screen size.
    /// </summary>
    [Activity(Label = "CourseInfo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CourseInfoActivity : BaseReactiveActivity, IViewFor<CourseViewModel>
    {
        #region Private members

        /// <summary>
        /// Parent of every detail view; children get ids from NextControlId so later views can
        /// anchor below them with RelativeLayout rules.
        /// </summary>
        RelativeLayout container;
        /// <summary>
        /// Filled from the CourseItem extra in OnCreate and left null when that extra is missing.
        /// </summary>
        CourseDTO course;

        ScrollView scrollView;
        #endregion

        #region ViewModel

        /// <summary>
        /// OnCreate assigns this field directly, so creating the view model there raises no change
        /// notification through the ViewModel setter.
        /// </summary>
        CourseViewModel viewModel;

        public CourseViewModel ViewModel
        {
            get { return viewModel; }
            // RaiseAndSetIfChanged stores the value and notifies ReactiveUI observers only when
            // the reference actually changes.
            set { this.RaiseAndSetIfChanged(ref viewModel, value); }
        }

        object IViewFor.ViewModel
        {
            get { return viewModel; }
            // The non-generic IViewFor setter casts, so assigning anything other than a
            // CourseViewModel throws an InvalidCastException.
            set { ViewModel = (CourseViewModel)value; }
        }
        #endregion

        #region RX

        /// <summary>
        /// OnCreate calls this right after it creates viewModel; ViewModel must be non-null here or
        /// WhenAnyValue cannot be attached. Each subscription is added to valueObservables from the
        /// base class.
        /// </summary>
        protected override void SetupRXValueObservables()
        {
            #region Subscribes
            // SkipWhile drops the leading false values, so HideProgress is not called before the
            // model has ever been busy. After the first true, every later value passes, and
            // ObserveOn moves the callbacks onto the context captured when this method runs.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy)
                                          .SkipWhile(x => x == false)
                                          .ObserveOn(SynchronizationContext.Current)
                                          .Subscribe(x =>
                                          {
                                              if (x == true)
                                                  ShowProgress(false);
                                              else
                                                  HideProgress();

                                          }));

            // SkipWhile ignores the initial null list, so navigation starts only once the view
            // model has assigned a result list.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.CourseList)
                                          .SkipWhile(x => x == null)
                                          .Subscribe(x =>
                                          {
                                              if (x.Count > 0)
                                              {
                                                  // The results are kept in Global.Instance and are
                                                  // also serialized into the "CourseList" extra,
                                                  // giving CourseSearchResultActivity two places to
                                                  // read them from.
                                                  Global.Instance.CourseSearchResult = x.ToList();

                                                  Intent intent = new Intent(this, typeof(CourseSearchResultActivity));

                                                  string s = x.ToJson();

                                                  intent.PutExtra("CourseList", s);

                                                  StartActivity(intent);
                                              }
                                              else
                                              {
                                                  // An empty result list shows an alert instead of
                                                  // opening the result screen.
                                                  DialogHelper.ShowAlertDialog(this, "Der blev ikke noget nogen resultater", "");
                                              }
                                          }));
            #endregion
        }
        #endregion

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The menu_settings layout is reused as the shell; the relative layout found below
            // becomes the host for the scroll view built in Render.
            SetContentView(Resource.Layout.menu_settings);
            FindViewById<ImageView>(Resource.Id.menu_settings_menu_image).LoadImageResource(this, Resource.Drawable.Menu);

            
            tn = FindViewById<RelativeLayout>(Resource.Id.menu_settings_relative);

            if (Intent.HasExtra("CourseItem"))
            {
                // FromJson is called on a fresh instance and returns the course deserialized from
                // the extra string.
                this.course = new CourseDTO().FromJson<CourseDTO>(Intent.GetStringExtra("CourseItem"));
            }


            // The view model must exist before SetupRXValueObservables subscribes to it, and
            // Render runs last because it reads the course that was just restored.
            viewModel = new CourseViewModel();
            SetupRXValueObservables();
            Render();
        }

        public void Render()
        {
            // The screen size in dips is converted to pixels and trimmed by margins. For example,
            // a 1080-pixel-wide screen where Pixels(10) yields 30 gives a width of 1050.
            int heighBottom = DisplayHelper.GetPixelsFromDips(((int)ScreenSizeDips().Height)) - AndroidViewExtensions.Pixels(60);
            int width = DisplayHelper.GetPixelsFromDips(((int)ScreenSizeDips().Width)) - AndroidViewExtensions.Pixels(10);
            int len = width - AndroidViewExtensions.Pixels(50);
            
            int heigth_button = AndroidViewExtensions.Pixels(15);
            int left_margin = DisplayHelper.GetPixelsFromDips(10);
            int signUpHeight = DisplayHelper.GetPixelsFromDips(30);

            
            scrollView = new ScrollView(this);
            // The scroll view gets a fixed size from the computed width and height, plus equal
            // 10-unit margins on all sides.
            RelativeLayout.LayoutParams layoutParamsScroll = new RelativeLayout.LayoutParams(width, heighBottom);
            layoutParamsScroll.LeftMargin = AndroidViewExtensions.Pixels(10);
            layoutParamsScroll.RightMargin = AndroidViewExtensions.Pixels(10);
            layoutParamsScroll.TopMargin = AndroidViewExtensions.Pixels(10);
            layoutParamsScroll.BottomMargin = AndroidViewExtensions.Pixels(10);

            scrollView.LayoutParameters = layoutParamsScroll;
            scrollView.SetMinimumHeight(heighBottom);
            scrollView.Background = ContextCompat.GetDrawable(this, Resource.Drawable.RoundBorder);
            scrollView.VerticalFadingEdgeEnabled = false;
            // The scroll view goes into the layout's root relative layout, and all course details
            // live inside it.
            tn.AddView(scrollView);

            container = new RelativeLayout(this);
            container.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.WrapContent);
            // The minimum height is 100 units less than the scroll view's height, so the card
            // fills most of the viewport even when there is little content.
            container.SetMinimumHeight(heighBottom - AndroidViewExtensions.Pixels(100));
            container.SetBackgroundColor(Color.White);
            container.Id = NextControlId();
            // This drawable replaces the plain white background color set two lines earlier.
            container.Background = ContextCompat.GetDrawable(this, Resource.Drawable.RoundWhite);
            scrollView.AddView(container);


            // The course name sits at the top of the container with no Below rule; every later
            // view chains down from it.
            TextView nameTv = UIHelper.TextViewFactory.Create(this, course.CourseName, left_margin, AndroidViewExtensions.Pixels(10), -2, Color.Black, 16, true);
            nameTv.Id = NextControlId();
            container.AddView(nameTv);

            // Each title and value pair follows the same pattern: the title has a top margin of 10
            // and the value has 0, so the value sits tight under its title.
            TextView DistrictTitle = UIHelper.TextViewFactory.Create(this, "Distrikt", left_margin, AndroidViewExtensions.Pixels(10), -2, Color.Black, 14, true);
            (DistrictTitle.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, nameTv.Id);
            // The id is set before the next view is created, because that view's Below rule refers
            // to this id.
            DistrictTitle.Id = NextControlId();
            container.AddView(DistrictTitle);

            TextView DistrictValue = UIHelper.TextViewFactory.Create(this, course.District, left_margin, AndroidViewExtensions.Pixels(0), -2, Color.Black, 14, false);
            (DistrictValue.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, DistrictTitle.Id);
            DistrictValue.Id = NextControlId();
            container.AddView(DistrictValue);

            TextView moduleTitle = UIHelper.TextViewFactory.Create(this, "Kategori", left_margin, AndroidViewExtensions.Pixels(10), -2, Color.Black, 14, true);
            (moduleTitle.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, DistrictValue.Id);
            moduleTitle.Id = NextControlId();
            container.AddView(moduleTitle);

            TextView moduleValue = UIHelper.TextViewFactory.Create(this, course.Category, left_margin, AndroidViewExtensions.Pixels(0), -2, Color.Black, 14, false);
            (moduleValue.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, moduleTitle.Id);
            moduleValue.Id = NextControlId();
            container.AddView(moduleValue);

            TextView venueTitle = UIHelper.TextViewFactory.Create(this, "Lokation", left_margin, AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(150), Color.Black, 14, true);
            (venueTitle.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, moduleValue.Id);
            venueTitle.Id = NextControlId();
            container.AddView(venueTitle);

            // An address is built only when Zip, Address and City all have text; Stadium and
            // LocalCity are optional extra lines. For example, stadium "H", no local city, address
            // "A", zip "Z" and city "C" give "H\nA\nZ C".
            string adressInfo = "";
            if (course.Zip.HasCharacters() && course.Address.HasCharacters() && course.City.HasCharacters())
            {
                if (course.Stadium.HasCharacters())
                {
                    adressInfo += course.Stadium + "\n";
                }

                if (course.LocalCity.HasCharacters())
                {
                    adressInfo += course.LocalCity + "\n";
                }

                // The outer condition already requires Address and Zip, so these two inner checks
                // always pass.
                if (course.Address.HasCharacters())
                {
                    adressInfo += course.Address + "\n";
                }

                if (course.Zip.HasCharacters())
                {
                    adressInfo += course.Zip + " " + course.City;
                }
            }
            else
            {
                // When any of the three required fields is empty, a fixed text replaces the whole
                // address.
                adressInfo = "Ingen lokation angivet";
            }
            TextView venueValue = UIHelper.TextViewFactory.Create(this, adressInfo, left_margin, AndroidViewExtensions.Pixels(0), AndroidViewExtensions.Pixels(160), Color.Black, 14, false);
            venueValue.SetMinLines(1);
            // The built address has at most four lines, so a five-line limit never cuts it off.
            venueValue.SetMaxLines(5);
            venueValue.Id = NextControlId();
            (venueValue.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, venueTitle.Id);
            venueValue.Id = NextControlId();
            container.AddView(venueValue);

            // The same condition as the address check, so the map button appears only when a full
            // address is shown.
            if (course.Zip.HasCharacters() && course.Address.HasCharacters() && course.City.HasCharacters())
            {
                RelativeLayout button = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(this, ContactAndLinkIcon.Location, AndroidViewExtensions.Pixels(35), AndroidViewExtensions.Pixels(35));
                // The factory's layout params are replaced with a 35-unit square aligned to the
                // right edge, level with the address text under the venue title.
                button.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(35), AndroidViewExtensions.Pixels(35));
                (button.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                (button.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, venueTitle.Id);
                (button.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = AndroidViewExtensions.Pixels(15);
                container.AddView(button);

                button.Click += (sender, e) =>
                {
                    GoToMap();
                };
            }

            // This label anchors below the address value, so the address's height pushes down
            // everything after it.
            TextView deadline = UIHelper.TextViewFactory.Create(this, "Alle Moduler skal tilmeldes", left_margin, AndroidViewExtensions.Pixels(10), -2, Color.Black, 14, true);
            (deadline.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, venueValue.Id);
            deadline.Id = NextControlId();
            container.AddView(deadline);

            // "Ja" is shown only when SignUpAll equals true; any other value shows "Nej".
            TextView deadlineValue = UIHelper.TextViewFactory.Create(this, (course.SignUpAll == true) ? "Ja" : "Nej", left_margin, AndroidViewExtensions.Pixels(0), -2, Color.Red, 14, false);
            (deadlineValue.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, deadline.Id);
            deadlineValue.Id = NextControlId();
            container.AddView(deadlineValue);

            TextView signupdeadline = UIHelper.TextViewFactory.Create(this, "Registeringsdeadline", left_margin, AndroidViewExtensions.Pixels(10), -2, Color.Black, 14, true);
            (signupdeadline.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, deadlineValue.Id);
            signupdeadline.Id = NextControlId();
            container.AddView(signupdeadline);

            // An empty string is shown when the course has no registration deadline.
            string s = string.Empty;
            if (course.RegistrationDeadline.HasValue)
            {
                s = DateHelper.GetMatchProgramTableRowDateString(course.RegistrationDeadline.Value);
            }

            TextView signupdeadlineValue = UIHelper.TextViewFactory.Create(this, s, left_margin, AndroidViewExtensions.Pixels(0), -2, Color.Red, 14, false);
            (signupdeadlineValue.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, signupdeadline.Id);
            signupdeadlineValue.Id = NextControlId();
            container.AddView(signupdeadlineValue);

            // The sign-up button appears only when HasSignUp equals true; otherwise a notice about
            // no in-app sign-up is shown instead.
            if (course.HasSignUp == true)
            {
                // The button is added before its layout params are set; the params assigned
                // afterwards place it below the deadline label and aligned right, beside the
                // deadline value.
                ComboButtonWhite continueBtn = new ComboButtonWhite(this, "Tilmeld", GravityFlags.Center);
                continueBtn.Id = NextControlId();
                container.AddView(continueBtn);
                continueBtn.LayoutParameters = new RelativeLayout.LayoutParams(AndroidViewExtensions.Pixels(100), signUpHeight);
                (continueBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, signupdeadline.Id);
                (continueBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                (continueBtn.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = AndroidViewExtensions.Pixels(20);
                (continueBtn.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = AndroidViewExtensions.Pixels(5);
                continueBtn.Click += (sender, e) =>
                {
                    // Booking is requested by sending tab index 1 (modules) to CourseInfoTabActivity.
                    MessageBus.Current.SendMessage<int>(1, "GoToCourseInfoTab");
                };
            }
            else
            {
                // The notice anchors below the "all modules" value and aligns right, so it sits
                // beside the registration-deadline labels.
                TextView noSignupAllow = UIHelper.TextViewFactory.Create(this, "Dette kursus er IKKE åbnet\nfor tilmelding via appen", left_margin, AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(168), Color.Red, 14, false);
                (noSignupAllow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, deadlineValue.Id);
                (noSignupAllow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                (noSignupAllow.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = AndroidViewExtensions.Pixels(12);
                noSignupAllow.Id = NextControlId();
                container.AddView(noSignupAllow);
            }


            // lastRow keeps the most recently added instructor row so the comment section can
            // anchor below it; it stays null when there are no instructors.
            RelativeLayout lastRow = null;
            if (course.Instructors.NotNullAndAny())
            {
                TextView instructorHeaderLbl = UIHelper.TextViewFactory.Create(this, "Instruktører", left_margin, AndroidViewExtensions.Pixels(14), -2, Color.Black, 14, true);
                (instructorHeaderLbl.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, signupdeadlineValue.Id);
                instructorHeaderLbl.Id = NextControlId();
                container.AddView(instructorHeaderLbl);

                // The first instructor row anchors under the header; each later row anchors under
                // the one before it, which forms a vertical list.
                course.Instructors.ForEach((x) =>
                {



                    RelativeLayout instructorRow = Row(x.Name, x.ModuleName);
                    if (lastRow == null)
                    {
                        (instructorRow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, instructorHeaderLbl.Id);
                    }
                    else
                    {
                        (instructorRow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastRow.Id);
                    }

                    container.AddView(instructorRow);

                    lastRow = instructorRow;

                });

            }




            // The comment section is added only for non-blank text and anchors below the last
            // instructor row, or below the deadline value when there are none.
            if (course.Comment.IsNullEmptyOrWhiteSpace() == false)
            {
                TextView commentLbl = UIHelper.TextViewFactory.Create(this, "Kommentar", left_margin, AndroidViewExtensions.Pixels(10), -2, Color.Black, 14, true);
                if (lastRow == null)
                {
                    (commentLbl.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, signupdeadlineValue.Id);
                }
                else
                {
                    (commentLbl.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastRow.Id);
                }
                commentLbl.Id = NextControlId();
                container.AddView(commentLbl);


                TextView commentValue = UIHelper.TextViewFactory.Create(this, course.Comment, left_margin, AndroidViewExtensions.Pixels(0), -2, Color.Black, 14, false);
                (commentValue.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, commentLbl.Id);
                (commentValue.LayoutParameters as RelativeLayout.LayoutParams).BottomMargin = AndroidViewExtensions.Pixels(10);
                commentValue.Id = NextControlId();
                container.AddView(commentValue);
            }
        }
        /// <summary>
        /// Builds one instructor line as "moduleName: name" (for example, "M1" and "N" give "M1:
        /// N") in a full-width row of fixed height 15 units. The row gets its own id so the next
        /// row or the comment label can anchor below it.
        /// </summary>
        RelativeLayout Row(string name, string moduleName)
        {
            RelativeLayout row = new RelativeLayout(this);
            row.LayoutParameters = new RelativeLayout.LayoutParams(Classes.LP.MatchParent, AndroidViewExtensions.Pixels(15));
            row.Id = NextControlId();


            TextView nmeText = UIHelper.TextViewFactory.Create(this, moduleName + ": " + name, AndroidViewExtensions.Pixels(10), AndroidViewExtensions.Pixels(0), -2, Color.Black, 12, false);
            nmeText.Id = NextControlId();
            row.AddView(nmeText);

            return row;
        }
        /// <summary>
        /// Opens the venue screen with the course address fields and coordinates; coordinates are
        /// sent as the doubles StadiumActivity reads, 0 when the course has none.
        /// </summary>
        private void GoToMap()
        {
            // The venue screen receives the course's address fields under the key names
            // StadiumActivity reads, with the stadium sent as "Name".
            Intent intent = new Intent(this, typeof(VenueInfo.StadiumActivity));

            intent.PutExtra("Address", course.Address);
            intent.PutExtra("City", course.City);
            intent.PutExtra("LocalCity", course.LocalCity);
            intent.PutExtra("Name", course.Stadium);
            intent.PutExtra("Zip", course.Zip);

            intent.PutExtra("Latitude", course.Latitude ?? 0);
            intent.PutExtra("Longitude", course.Longitude ?? 0);
            intent.PutExtra("ShowMap", true);

            StartActivity(intent);
        }
    }
}
