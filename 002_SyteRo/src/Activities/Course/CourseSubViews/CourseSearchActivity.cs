/*
 * Provides a course search screen where the user enters a number, a name, an optional distance and
 * a date range, then runs the view model's GetCourseSearch command. OnCreate builds the view
 * model, subscribes to its IsBusy and CourseList values, and then builds the form in code through
 * Render. Search takes one of two paths. Without a distance it fills the view model and runs the
 * command at once. With a distance it first waits for a GPS fix in HandleLocationChanged, which
 * then fills the view model the same way. A non-empty result is stored globally and opens the
 * result screen; an empty one shows an alert. The startDate, endDate and distancePicked flags are
 * shared by the click handlers, the date callbacks and the spinner handler, and they decide what
 * Search sends.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Util;
using AndroidX.Core.Content;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.ViewModel;
using TalreLio.ViewModel.Base;
using ReactiveUI;
using Console = System.Console;
using TalreLio;
using TalreLio.Location;
using AlreTor.BLL.CurrentPlatform.Utilities;
using TalreLio.DAL.WebService.AppService.DTO;
using Color = Android.Graphics.Color;
using SyteRo.Classes;
using SyteRo.Activities.Base;
using SyteRo.Factories;
using static SyteRo.Helper.UIHelper;

namespace SyteRo.Activities.Course.CourseSubViews
{
    [Activity(Label = "CourseSearch", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CourseSearchActivity : BaseReactiveActivity, IViewFor<CourseViewModel>
    {
        private RelativeLayout container;
        private ComboButtonWhite teamCombo;
        private ExtendedSpinner spinner;
        /// <summary>
        /// Default search range runs from now to six months ahead. If the screen is opened on 15
        /// March, the range ends on 15 September.
        /// </summary>
        private DateTime dateFrom = DateTime.Now;
        private DateTime dateTo = DateTime.Now.AddMonths(6);
        private DateTime datePickerDateFrom;
        private DateTime datePickerDateTo;
        private ComboButtonWhite dateToCombo;
        private ComboButtonWhite dateFromCombo;
        private ComboButtonWhite distanceCombo;
        private ComboButtonWhite btnSearch;
        private EditText txtName;
        private EditText txtNumber;
        private ScrollView scrollView;
        /// <summary>
        /// selectedDistance is never read or written after this initialiser.
        /// </summary>
        private int selectedDistance = 0;
        /// <summary>
        /// When true, Search waits for a GPS fix before running the command. When false, it sends
        /// lat and lon as 0. Only HandleOnSpinnerItemSelected and the reset link change this flag.
        /// </summary>
        private bool distancePicked = false;
        /// <summary>
        /// startDate and endDate decide whether Search and HandleLocationChanged copy dateFrom and
        /// dateTo into the view model. The reset link clears both flags and the date pickers set
        /// them again.
        /// </summary>
        private bool startDate = true;
        private bool endDate = true;
        /// <summary>
        /// Set when the activity is started with the "standalone" extra. It switches to the other
        /// layout and suppresses the first-run settings prompt.
        /// </summary>
        private bool singleLaunch = false;

        private CourseViewModel viewModel;

        #region IViewFor<CourseViewModel> Impl
        public CourseViewModel ViewModel
        {
            get => viewModel;
            // RaiseAndSetIfChanged only raises a change notification when the new instance differs
            // from the current one.
            set => this.RaiseAndSetIfChanged(ref viewModel, value);
        }

        object IViewFor.ViewModel
        {
            get => viewModel;
            // The non-generic setter casts, so assigning anything other than a CourseViewModel
            // throws InvalidCastException.
            set => ViewModel = (CourseViewModel)value;
        }
        #endregion IViewFor<CourseViewModel> Impl

        /// <summary>
        /// Both subscriptions go into valueObservables, which comes from the base activity. Their
        /// callbacks use btnSearch, which is only created in Render.
        /// </summary>
        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops the leading false values, so the spinner is not started before the
            // first busy state. After that, only true values start the progress wheel. Stopping it
            // is left to the CourseList handler.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy)
            .SkipWhile(x => !x) // Skip initial value  
            .ObserveOn(SynchronizationContext.Current)
            .Subscribe(x =>
            {
                if (x)
                {

                    btnSearch.StartProgress(2.Pixels(), 2.Pixels(), 0, 0, ProgressView.WheelColor.Black);
                }
            }));

            // Leading null lists are skipped, so the handler first runs when the search command
            // produces a list.
            valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.CourseList)
            .SkipWhile(x => x == null) // Skip initial value  
            .Subscribe(x =>
            {
                // With at least one course, location updates are stopped and the list goes both to
                // Global.Instance.CourseSearchResult and, as JSON, into the "CourseList" extra for
                // the result activity.
                if (x.Count > 0)
                {
                    try
                    {
                        GlobalUI.Instance.LocationManager.StopUpdating();
                    }
                    catch (Exception)
                    {
                        //nothing todo, we catch it due to class already being possibly terminated
                    }

                    Global.Instance.CourseSearchResult = x.ToList();

                    Intent i = new Intent(this, typeof(CourseSearchResultActivity));
                    string tmpJson = x.ToJson();
                    i.PutExtra("CourseList", tmpJson);
                    // The button is disabled by Search, so it must be re-enabled here on both
                    // branches or the user could not search again.
                    btnSearch.StopProgress();
                    btnSearch.Enabled = true;
                    StartActivity(i);
                }
                else
                {
                    btnSearch.StopProgress();
                    btnSearch.Enabled = true;
                    DialogHelper.ShowAlertDialog(this, "Der blev ikke noget nogen resultater", "");
                }
            }));

        }

        protected override void OnCreate(Bundle bundle)
        {
            // Standalone launches use the Resource.Layout.ViewModel layout with a navigation bar
            // and no bottom bar. Otherwise the tab layout T5_CourseSearchActivity is used.
            base.OnCreate(bundle);
            if (Intent.HasExtra("standalone"))
            {
                singleLaunch = true;
                SetContentView(Resource.Layout.ViewModel);
                HideBottomBar();
                Title = "Kursus";
                SetupNavigationBar(true, true); //Vis NavBar    
            }
            else
            {
                SetContentView(Resource.Layout.T5_CourseSearchActivity);
            }
            FindViewById<ImageView>(Resource.Id.imageviewBanner).LoadImageResource(this, Resource.Drawable.banner);

            tn = FindViewById<RelativeLayout>(Resource.Id.rLayoutAll);

            // The view model must exist before SetupRXValueObservables, because that method
            // subscribes to its properties.
            viewModel = new CourseViewModel();
            SetupRXValueObservables();
            Render();

            var settings = CoreSettings.GetSingle();
            // Shows the category hint only once: the flag goes from 0 to 1 and is saved straight
            // away, whichever button the user presses. It is never shown in standalone mode.
            if (settings.hasSeenCouseSettings == 0 && singleLaunch == false)
            {
                DialogHelper.ShowConfirmation(this, "Info", "Opdater dine kursuskategorier under indstillinger", "Forstået", "Gå til", (a) =>
                {
                }, (a) =>
                {
                    // Publishes the value 2 on the shared MessageBus under the "GoToTab" contract.
                    // The same message is sent by the settings link in Render.
                    ReactiveUI.MessageBus.Current.SendMessage(2, "GoToTab");
                });

                settings.hasSeenCouseSettings = 1;
                settings.Save();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Location updates may have been started by Search. They are stopped here, and any
            // exception is only logged so that teardown continues.
            try
            {
                GlobalUI.Instance.LocationManager.StopUpdating();
            }
            catch (Exception e)
            {
                Console.WriteLine("Der skete en fejl ved stop updating locationManager" + e);
                //nothing todo, we catch it due to class already being possibly terminated
            }
        }

        /// <summary>
        /// Builds the whole form in code inside a scroll view. Each control gets an id from
        /// NextControlId before a later control refers to it with a Below rule. The chain runs
        /// number label, number field, name label, name field, distance label, distance combo, the
        /// two date labels and combos, the search button, the reset link and then the settings
        /// link.
        /// </summary>
        public void Render()
        {
            // The scroll view size comes from the screen size in dips, converted to pixels, minus
            // 60 for height and 10 for width. Fields are a further 50 narrower than the scroll
            // view.
            var height = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 60.Pixels();
            var width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();

            var controlWidth = width - 50.Pixels();
            var margintop = 15.Pixels();
            // elementHeight (20 dips) is reused as the left and right margin of most controls, not
            // as a height.
            var elementHeight = DisplayHelper.GetPixelsFromDips(20);
            var buttonHeight = DisplayHelper.GetPixelsFromDips(30);

            scrollView = new ScrollView(this);

            var scrollLayoutParams = new RelativeLayout.LayoutParams(width, height);

            scrollLayoutParams.LeftMargin = 10.Pixels();
            scrollLayoutParams.RightMargin = 10.Pixels();
            scrollLayoutParams.TopMargin = 10.Pixels();
            scrollLayoutParams.BottomMargin = 10.Pixels();

            scrollView.LayoutParameters = scrollLayoutParams;
            scrollView.SetMinimumHeight(height);
            scrollView.Background = ContextCompat.GetDrawable(this, Resource.Drawable.roundfield);
            scrollView.VerticalFadingEdgeEnabled = false;

            tn.AddView(scrollView);

            container = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.WrapContent),
            };
            // The minimum height keeps the white rounded container filling most of the scroll view
            // even when the form is shorter.
            container.SetMinimumHeight(height - 100.Pixels());
            container.SetBackgroundColor(Android.Graphics.Color.White);
            container.Id = NextControlId();
            container.Background = ContextCompat.GetDrawable(this, Resource.Drawable.roundfield_container);
            scrollView.AddView(container);

            var lblNumber = TextViewFactory.Create(this, "Nummer", 0.Pixels(), 0, 150.Pixels(),
                Android.Graphics.Color.Black, 12, false, GravityFlags.Left);
            lblNumber.Id = NextControlId();
            (lblNumber.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = elementHeight;
            (lblNumber.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 10.Pixels();
            container.AddView(lblNumber);

            txtNumber = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
            txtNumber.Hint = "Nummer";
            txtNumber.Gravity = GravityFlags.CenterVertical;
            txtNumber.SetTextColor(Android.Graphics.Color.Black);
            txtNumber.SetTextSize(ComplexUnitType.Sp, 12);
            txtNumber.SetSingleLine(true);
            txtNumber.SetHighlightColor(Android.Graphics.Color.Black);
            txtNumber.LayoutParameters = new RelativeLayout.LayoutParams(controlWidth, RelativeLayout.LayoutParams.WrapContent);
            (txtNumber.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lblNumber.Id);
            (txtNumber.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = elementHeight;
            txtNumber.Id = NextControlId();
            txtNumber.SetMinHeight(30.Pixels());
            container.AddView(txtNumber);

            var lblName = TextViewFactory.Create(this, "Navn", 0.Pixels(), 0, 150.Pixels(),
                Android.Graphics.Color.Black, 12, false, GravityFlags.Left);
            lblName.Id = NextControlId();
            (lblName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtNumber.Id);
            (lblName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = elementHeight;
            (lblName.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = margintop;
            container.AddView(lblName);

            txtName = new EditTextFactory<RelativeLayout>().SimpleEditTextBox(this);
            txtName.Hint = "Navn";
            txtName.Gravity = GravityFlags.CenterVertical;
            txtName.SetTextColor(Android.Graphics.Color.Black);
            txtName.SetTextSize(ComplexUnitType.Sp, 12);
            txtName.SetSingleLine(true);
            txtName.SetHighlightColor(Android.Graphics.Color.Black);
            txtName.LayoutParameters = new RelativeLayout.LayoutParams(controlWidth, RelativeLayout.LayoutParams.WrapContent);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lblName.Id);
            (txtName.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = elementHeight;
            txtName.Id = NextControlId();
            txtName.SetMinHeight(30.Pixels());
            container.AddView(txtName);

            var lblDistance = TextViewFactory.Create(this, "Distance", 0.Pixels(), 3.Pixels(), -1,
                Android.Graphics.Color.Black, 12, false, GravityFlags.Left);
            lblDistance.Id = NextControlId();
            (lblDistance.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, txtName.Id);
            (lblDistance.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = elementHeight;
            (lblDistance.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = margintop;
            container.AddView(lblDistance);

            distanceCombo = new ComboButtonWhite(this, "Ikke valgt")
            {
                Id = NextControlId(),
            };
            container.AddView(distanceCombo);
            distanceCombo.LayoutParameters = new RelativeLayout.LayoutParams(controlWidth, buttonHeight);
            (distanceCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lblDistance.Id);
            (distanceCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (distanceCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = elementHeight;
            (distanceCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
            // The distance combo opens the spinner. The chosen index is handled in
            // HandleOnSpinnerItemSelected.
            distanceCombo.Click += (sender, e) =>
            {
                ShowSpinner("Vælg Distance", distanceCombo);
            };
            distanceCombo.SetText("Ikke valgt");

            var lblFrom = TextViewFactory.Create(this, "Fra", 0.Pixels(), 3.Pixels(), -1,
                Android.Graphics.Color.Black, 12, false, GravityFlags.Left);
            lblFrom.Id = NextControlId();
            (lblFrom.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, distanceCombo.Id);
            (lblFrom.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = elementHeight;
            (lblFrom.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = margintop;
            container.AddView(lblFrom);



            // The initial date labels use slashes, while the picker callbacks later write dates
            // with dashes.
            dateFromCombo = new ComboButtonWhite(this, dateFrom.ToString("dd/MM/yyyy"));
            dateFromCombo.Id = NextControlId();
            container.AddView(dateFromCombo);
            dateFromCombo.LayoutParameters = new RelativeLayout.LayoutParams(140.Pixels(), buttonHeight);
            (dateFromCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lblFrom.Id);
            (dateFromCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentLeft);
            (dateFromCombo.LayoutParameters as RelativeLayout.LayoutParams).LeftMargin = elementHeight;
            (dateFromCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
            dateFromCombo.Click += (sender, e) =>
            {

                // DatePickerDialog takes a zero-based month, hence Month - 1. March (3) is passed
                // as 2.
                var _datepickerFrom = new DatePickerDialog(this, DatePickedFrom, dateFrom.Year, dateFrom.Month - 1, dateFrom.Day);
                _datepickerFrom.Show();
            };

            // Both the From and To labels sit below the distance combo. From is aligned to the
            // parent's left and To to its right, so the two date combos form one row.
            var lblTo = TextViewFactory.Create(this, "Til", 0.Pixels(), 3.Pixels(), -2,
                Android.Graphics.Color.Black, 12, false, GravityFlags.Left);
            lblTo.Id = NextControlId();
            container.AddView(lblTo);
            // These layout params replace the ones from TextViewFactory, so the rules below apply
            // to a fresh 140-pixel-wide params object.
            lblTo.LayoutParameters = new RelativeLayout.LayoutParams(140.Pixels(), -2);
            (lblTo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, distanceCombo.Id);
            (lblTo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (lblTo.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = elementHeight;
            (lblTo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = margintop;

            dateToCombo = new ComboButtonWhite(this, dateTo.ToString("dd/MM/yyyy"))
            {
                Id = NextControlId()
            };
            container.AddView(dateToCombo);
            dateToCombo.LayoutParameters = new RelativeLayout.LayoutParams(140.Pixels(), buttonHeight);
            (dateToCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lblTo.Id);
            (dateToCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
            (dateToCombo.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = elementHeight;
            (dateToCombo.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 2.Pixels();
            dateToCombo.Click += (sender, e) =>
            {
                // The end date picker opens on the current dateTo, using the same zero-based month
                // conversion as the start picker.
                var _datepickerFrom = new DatePickerDialog(this, DatePickedTo, dateTo.Year, dateTo.Month - 1, dateTo.Day);
                _datepickerFrom.Show();
            };

            btnSearch = new ComboButtonWhite(this, "Søg", GravityFlags.Center)
            {
                Id = NextControlId()
            };
            container.AddView(btnSearch);
            btnSearch.LayoutParameters = new RelativeLayout.LayoutParams(180.Pixels(), buttonHeight);
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, dateToCombo.Id);
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = elementHeight;
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 30.Pixels();
            // Search disables this button at once. It is enabled again when a result arrives or a
            // location check fails.
            btnSearch.Click += (sender, e) =>
            {
                Search();
            };

            // Clickable wrapper around the reset text. The whole wrapper takes the click, not just
            // the underlined label.
            var ll = new RelativeLayout(this)
            {
                Id = NextControlId(),
                LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent),
            };
            (ll.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, btnSearch.Id);
            (ll.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (ll.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 15.Pixels();
            container.AddView(ll);
            ll.Click +=
                        delegate
                        {
                            // Resetting clears the distance, shows "Ikke valgt" on all three
                            // combos and sets the view model dates to default(DateTime). Clearing
                            // startDate and endDate stops later searches from copying the local
                            // dates over those defaults.
                            distancePicked = false;
                            this.ViewModel.distance = 0;
                            distanceCombo.SetText("Ikke valgt");

                            dateFrom = DateTime.Now.Time();
                            dateTo = DateTime.Now.Time();
                            dateFromCombo.SetText("Ikke valgt");
                            dateToCombo.SetText("Ikke valgt");

                            this.ViewModel.dateFrom = new DateTime();
                            this.ViewModel.dateTo = new DateTime();

                            startDate = false;
                            endDate = false;
                        };

            var lnkfall = TextViewFactory.Create(this, "Nulstil", 0.Pixels(), 0.Pixels(), -2,
                Android.Graphics.Color.Black, 12, false, GravityFlags.Center);
            lnkfall.PaintFlags = PaintFlags.UnderlineText;
            lnkfall.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
            (lnkfall.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
            ll.AddView(lnkfall);

            var llsettings = new RelativeLayout(this)
            {
                Id = NextControlId(),
                LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent),
            };
            (llsettings.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, ll.Id);
            (llsettings.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (llsettings.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 15.Pixels();
            container.AddView(llsettings);
            // The settings link sends the same "GoToTab" message as the first-run dialog.
            llsettings.Click +=
                        delegate
                        {
                            ReactiveUI.MessageBus.Current.SendMessage(2, "GoToTab");
                        };

            var linkfallsettings = TextViewFactory.Create(this, "Ret indstillinger", 0.Pixels(), 0.Pixels(), -2,
                Android.Graphics.Color.Black, 12, false, GravityFlags.Center);
            linkfallsettings.PaintFlags = PaintFlags.UnderlineText;
            linkfallsettings.LayoutParameters = new RelativeLayout.LayoutParams(LP.WrapContent, LP.WrapContent);
            (linkfallsettings.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterInParent);
            llsettings.AddView(linkfallsettings);

        }

        /// <summary>
        /// Runs on each LocationChangedX event after Search subscribes it. If no location is
        /// available it shows an alert and returns while still subscribed, so a later update can
        /// try again.
        /// </summary>
        void HandleLocationChanged(object sender, LocationManagerEventArgs e)
        {
            if (GlobalUI.Instance.LocationManager.Location == null)
            {
                DialogHelper.ShowAlertDialog(this, "Gå til enhedens indstillinger for at aktivere lokalitetstjenester", "Lokalitetstjenester er deaktiveret for denne enhed");
                return;
            }
            // The handler unsubscribes and stops updates before it runs the search, so one GPS fix
            // leads to exactly one search.
            DialogUtils.Hud.Dismiss(this);
            GlobalUI.Instance.LocationManager.LocationChangedX -= HandleLocationChanged;
            GlobalUI.Instance.LocationManager.StopUpdating();

            // Coordinates are copied before the command runs, so the search uses this fix together
            // with the distance already set by the spinner.
            ViewModel.lat = GlobalUI.Instance.LocationManager.Location.Latitude;
            ViewModel.lon = GlobalUI.Instance.LocationManager.Location.Longitude;

            if (startDate)
            {
                ViewModel.dateFrom = dateFrom;
            }

            if (endDate)
            {
                ViewModel.dateTo = dateTo;
            }

            // A blank or whitespace-only number field sends null. Otherwise the text is converted
            // with ToInt, so "  " becomes null and "42" becomes 42.
            int? deltagerId = null;

            if (!txtNumber.Text.IsNullEmptyOrWhiteSpace())
            {
                deltagerId = txtNumber.Text.ToInt();
            }

            // The command takes a tuple of the name text and the optional number. Its result
            // arrives through the CourseList subscription, not through this Subscribe.
            ViewModel.GetCourseSearch.Execute(new Tuple<string, int?>(txtName.Text, deltagerId)).Subscribe();

        }

        /// <summary>
        /// Search has two paths. With a distance it checks location services, subscribes
        /// HandleLocationChanged and requests an update, and the search itself runs later in that
        /// handler. Without a distance it sends lat and lon as 0 and runs the command at once.
        /// </summary>
        private void Search()
        {
            btnSearch.Enabled = false;
            if (distancePicked)
            {
                // Both guards show the same alert and re-enable the button, because the search
                // cannot go on without a location provider.
                if (GlobalUI.Instance.LocationManager == null)
                {
                    DialogHelper.ShowAlertDialog(this, "Gå til enhedens indstillinger for at aktivere lokalitetstjenester", "Lokalitetstjenester er deaktiveret for denne enhed");
                    btnSearch.Enabled = true;
                    return;
                }

                if (!GlobalUI.Instance.LocationManager.ServicesEnabled)
                {
                    DialogHelper.ShowAlertDialog(this, "Gå til enhedens indstillinger for at aktivere lokalitetstjenester", "Lokalitetstjenester er deaktiveret for denne enhed");
                    btnSearch.Enabled = true;
                    return;
                }

                DialogUtils.Snackbar.Show(container, "Henter GPS lokation");
                // The handler is attached before RequestUpdate so that an update arriving straight
                // away is not missed.
                GlobalUI.Instance.LocationManager.LocationChangedX += HandleLocationChanged;
                GlobalUI.Instance.LocationManager.RequestUpdate();
                return;
            }
            else
            {
                // Zero coordinates are sent when no distance was chosen. The distance is also 0 in
                // that case, because index 0 and the reset link both set it to 0.
                ViewModel.lat = 0;
                ViewModel.lon = 0;

                if (startDate)
                {
                    ViewModel.dateFrom = dateFrom;
                }

                if (endDate)
                {
                    ViewModel.dateTo = dateTo;
                }
                
                int? deltagerId = null;

                if (!txtNumber.Text.IsNullEmptyOrWhiteSpace())
                {
                    deltagerId = txtNumber.Text.ToInt();
                }

                ViewModel.GetCourseSearch.Execute(new Tuple<string, int?>(txtName.Text, deltagerId)).Subscribe();
            }


        }

        /// <summary>
        /// Picking a start date turns the start filter back on. If a reset had turned off the end
        /// filter, it is turned on again with the current dateTo, so a start date is never sent
        /// without an end date.
        /// </summary>
        private void DatePickedFrom(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            startDate = true;
            dateFrom = e.Date;
            dateFromCombo.SetText(dateFrom.ToString("dd-MM-yyyy"));

            if (endDate == false)
            {
                endDate = true;
                dateToCombo.SetText(dateTo.ToString("dd-MM-yyyy"));
            }
        }

        /// <summary>
        /// Picking an end date only touches the end filter. The start filter stays off after a
        /// reset until a start date is picked.
        /// </summary>
        private void DatePickedTo(object sender, DatePickerDialog.DateSetEventArgs e)
        {
            endDate = true;
            dateTo = e.Date;
            dateToCombo.SetText(dateTo.ToString("dd-MM-yyyy"));
        }

        /// <summary>
        /// On OS major version 4 or later the combo's own inner spinner is used. Below that, one
        /// ExtendedSpinner is created on first use, added to the layout found in OnCreate and then
        /// reused. In both cases the adapter is rebuilt and index 0 is preselected on every call.
        /// </summary>
        private void ShowSpinner(string title, ComboButtonWhite combo)
        {
            int spinnerItemDefaultSelected = 0;

            if (TalreLio.Global.Instance.OSVersion.Major >= 4)
            {
                spinner = combo.InnerSpinner;
                if (spinner != null)
                {
                    spinner.Visible();
                    spinner.ItemSelectedAction = selectedIndex =>
                    {
                        HandleOnSpinnerItemSelected(spinner, selectedIndex);
                    };
                }
            }
            else
            {
                if (spinner == null)
                {
                    spinner = new ExtendedSpinner(this);
                    spinner.Visibility = ViewStates.Invisible;
                    tn.AddView(spinner);
                    spinner.Visible();
                    spinner.ItemSelectedAction = selectedIndex =>
                    {
                        HandleOnSpinnerItemSelected(spinner, selectedIndex);
                    };
                }
            }

            // The order of these entries must match the indexes in HandleOnSpinnerItemSelected: 0
            // means no distance, and 1 to 5 map to 20, 40, 60, 80 and 100.
            var options = ComboButtonFactory.CreateAdapter(this);
            options.Add("Ikke valgt");
            options.Add("0-20 km");
            options.Add("0-40 km");
            options.Add("0-60 km");
            options.Add("0-80 km");
            options.Add("0-100 km");

            spinner.Prompt = title;
            spinner.Adapter = options;
            spinner.SetSelection(spinnerItemDefaultSelected);
            // PerformClick opens the spinner's dropdown at once, so the combo click feels like
            // opening a picker.
            spinner.PerformClick();
        }

        /// <summary>
        /// Index 0 clears the distance filter and returns early. Any other index sets
        /// distancePicked before the switch. Index 3, for example, shows "0-60km" and sets
        /// ViewModel.distance to 60.
        /// </summary>
        private void HandleOnSpinnerItemSelected(ExtendedSpinner spinner, int selectedIndex)
        {
            if (selectedIndex == 0)
            {
                distanceCombo.SetText("Ikke valgt");
                distancePicked = false;
                ViewModel.distance = 0;
                return;
            }
            distancePicked = true;
            switch (selectedIndex)
            {
                case 1:
                    distanceCombo.SetText("0-20km");
                    ViewModel.distance = 20;
                    break;
                case 2:
                    distanceCombo.SetText("0-40km");
                    ViewModel.distance = 40;
                    break;
                case 3:
                    distanceCombo.SetText("0-60km");
                    ViewModel.distance = 60;
                    break;
                case 4:
                    distanceCombo.SetText("0-80km");
                    ViewModel.distance = 80;
                    break;
                case 5:
                    distanceCombo.SetText("0-100km");
                    ViewModel.distance = 100;
                    break;
                // An index above 5 still leaves distancePicked true but does not change the
                // displayed text or the distance.
                default:
                    break;
            }
        }
    }
}
