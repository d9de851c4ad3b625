/*
 * Shows a receipt screen after a course order and rebuilds its whole layout in code from a course
 * passed in as JSON through the launching intent. OnCreate reads the course and union name from
 * the intent extras, creates the view model, wires its observables, and then calls Render. Render
 * stacks text views and rows inside a scrolling container, placing each view below the previous
 * one by Id. The two Row overloads build instructor and module rows. A location icon opens
 * StadiumActivity through GoToMap, and the closing button returns to CourseTabActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using SyteRo.Activities.VenueInfo;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.Utils;
using TalreLio.ViewModel;

namespace SyteRo.Activities.Course
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    [Activity(Label = "CourseOrderReceiptAcivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CourseOrderReceiptAcivity : BaseReactiveActivity, IViewFor<CourseViewModel>
    {
        RelativeLayout rootLayout;
        RelativeLayout container; ComboButtonWhite btnSearch;
        /// <summary>
        /// course and unionName come only from intent extras read in OnCreate; Render dereferences
        /// course throughout, so it stays null and Render fails if the CourseItem extra is missing.
        /// </summary>
        CourseDTO course; ScrollView scrollView; string unionName;
        CourseViewModel viewModel;
        public CourseViewModel ViewModel
        {
            get { return viewModel; }
            // RaiseAndSetIfChanged raises a change notification only when the new view model
            // differs from the current one, so ReactiveUI bindings on this view see the swap.
            set { this.RaiseAndSetIfChanged(ref viewModel, value); }
        }

        object IViewFor.ViewModel
        {
            get { return viewModel; }
            // The non-generic IViewFor setter casts, so assigning any object that is not a
            // CourseViewModel throws InvalidCastException.
            set { ViewModel = (CourseViewModel)value; }
        }

        protected override void SetupRXValueObservables()
        {
            // SkipWhile drops the initial false values, so nothing is hidden before the view model
            // first turns busy; after the first true, every true shows the progress indicator and
            // every false hides it.
            this.valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.IsBusy)
                .SkipWhile(x => x == false)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x => {
                    if (x == true) {ShowProgress(false);}
                    else {HideProgress();}
                }));
            // Render runs again for every non-null ClubList value once the first one arrives; null
            // values before it are skipped.
            this.valueObservables.Add(ViewModel.WhenAnyValue(vm => vm.ClubList)
                .SkipWhile(x => x == null)
                .Subscribe(x => { Render(); }));
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_courseorderreceipt);
            
            var img = FindViewById<ImageView>(Resource.Id.imgBackground);
            img.LoadImageResource(this, Resource.Drawable.haandboldbaggrund);
            rootLayout = FindViewById<RelativeLayout>(Resource.Id.containerCourseOrderReceipt);

            HideBottomBar();
            SetTitle("Kvittering");
            SetupNavigationBar(false,false,false);

            if (Intent.HasExtra("CourseItem"))
            {course = new CourseDTO().FromJson<CourseDTO>(Intent.GetStringExtra("CourseItem"));}
            if (Intent.HasExtra("UnionName"))
            {unionName = Intent.GetStringExtra("UnionName");}

            // The field is assigned directly, not through the ViewModel property, so no change
            // notification is raised here.
            viewModel = new CourseViewModel();
            // Must run after the view model exists, because SetupRXValueObservables calls
            // WhenAnyValue on ViewModel and would fail on null.
            this.SetupRXValueObservables();
            ViewModel.userId = UserAccount.GetUserId();
            Render();
        }
        public void Render()
        {
            // Screen size in dips is converted to pixels, and 10 pixels are taken off each
            // dimension for the scroll view's margins.
            int height = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - 10.Pixels();
            int width = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - 10.Pixels();

            int btnWidth = width - 50.Pixels();
            int labelMargin = 15.Pixels();
            int innerLabelMargin = DisplayHelper.GetPixelsFromDips(10);
            int footerBtnHeight = DisplayHelper.GetPixelsFromDips(30); //Height of buttom button

            // Builds the receipt layout in code: a rounded white scroll view fills the root
            // layout, and a RelativeLayout inside it holds every label and row.
            scrollView = new ScrollView(this);
            RelativeLayout.LayoutParams scrollViewParms = new RelativeLayout.LayoutParams(width, height) { LeftMargin = 10.Pixels(), RightMargin = 10.Pixels(), TopMargin = 10.Pixels(), BottomMargin = 10.Pixels() };
            scrollView.LayoutParameters = scrollViewParms;
            scrollView.SetMinimumHeight(height);
            scrollView.Background = AndroidX.Core.Content.ContextCompat.GetDrawable(this, Resource.Drawable.roundCornerWhite);
            scrollView.VerticalFadingEdgeEnabled = false;
            rootLayout.AddView(scrollView);
           
            // The container is full width with wrap-content height (-1, -2), and its minimum
            // height is the scroll height minus 100 pixels.
            container = new RelativeLayout(this) { LayoutParameters = new RelativeLayout.LayoutParams(-1, -2) };
            container.SetMinimumHeight(height - 100.Pixels());
            container.SetBackgroundColor(Color.White);
            container.Id = this.NextControlId();
            container.Background = AndroidX.Core.Content.ContextCompat.GetDrawable(this, Resource.Drawable.roundCornerWhite);
            scrollView.AddView(container);

            // The header text has three parts: the sent-to line, the union name, and the course
            // name after a blank line.
            var header = UIHelper.TextViewFactory.Create(this, "Din bestilling er sendt til:\n" + unionName + "\n\n" + course.CourseName, innerLabelMargin, 10.Pixels(), -2, Color.Black, 16, true, GravityFlags.Left);
            header.Id = this.NextControlId();
            container.AddView(header);

            // Each label/value pair is chained with a Below rule to the previous view's Id, so
            // every view must get its Id before a later view refers to it.
            var district = UIHelper.TextViewFactory.Create(this, "Distrikt", innerLabelMargin, 10.Pixels(), -2, Color.Black, 14, true, GravityFlags.Left);
            ((district.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, header.Id);
            district.Id = this.NextControlId();
            container.AddView(district);
            var districtValue = UIHelper.TextViewFactory.Create(this, course.District, innerLabelMargin, 0.Pixels(), -2, Color.Black, 14, false, GravityFlags.Left);
            ((districtValue.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, district.Id);
            districtValue.Id = this.NextControlId();
            container.AddView(districtValue);

            var cat = UIHelper.TextViewFactory.Create(this, "Kategori", innerLabelMargin, 10.Pixels(), -2, Color.Black, 14, true, GravityFlags.Left);
            ((cat.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, districtValue.Id);
            cat.Id = this.NextControlId();
            container.AddView(cat);
            var catValue = UIHelper.TextViewFactory.Create(this, course.Category, innerLabelMargin, 0.Pixels(), -2, Color.Black, 14, false, GravityFlags.Left);
            ((catValue.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, cat.Id);
            catValue.Id = this.NextControlId();
            container.AddView(catValue);

            var location = UIHelper.TextViewFactory.Create(this, "Lokation", innerLabelMargin, 10.Pixels(), 100.Pixels(), Color.Black, 14, true, GravityFlags.Left);
            ((location.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, catValue.Id);
            location.Id = this.NextControlId();
            container.AddView(location);
            TextView locationValue = catValue;
            string locationString = "";
            // An address appears only when Zip, Address and City all have characters; otherwise a
            // fixed no-location text is shown. For example, LocalCity empty, Address "X", Zip
            // "1234" and City "Y" give "X\n1234 Y".
            if (course.Zip.HasCharacters() && course.Address.HasCharacters() && course.City.HasCharacters())
            {
                if (course.LocalCity.HasCharacters())
                {
                    locationString = locationString + course.LocalCity + "\n";
                }
                if (course.Address.HasCharacters())
                {
                    locationString = locationString + course.Address + "\n";
                }
                if (course.Zip.HasCharacters())
                {
                    locationString = locationString + course.Zip + " " + course.City;
                }
            }
            else { locationString = "Ingen lokation angivet"; }
            locationValue = UIHelper.TextViewFactory.Create(this, locationString, innerLabelMargin, 0.Pixels(), 120.Pixels(), Color.Black, 14, false, GravityFlags.Left);
            locationValue.SetMinLines(1);
            // Three lines are enough for the local city line, the address line, and the zip and
            // city line.
            locationValue.SetMaxLines(3);
            locationValue.Id = this.NextControlId();
            ((locationValue.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, location.Id);
            locationValue.Id = this.NextControlId();
            container.AddView(locationValue);
            
            // The map icon is shown only under the same three-field condition as the address,
            // aligned right on the row below the location label.
            if (course.Zip.HasCharacters() && course.Address.HasCharacters() && course.City.HasCharacters())
            {
                RelativeLayout locationRow = UIHelper.ButtonFactory.CreateLargeContactAndLinkIconButton(this, UIHelper.ButtonFactory.ContactAndLinkIcon.Location, 35.Pixels(), 35.Pixels());
                locationRow.LayoutParameters = new RelativeLayout.LayoutParams(35.Pixels(), 35.Pixels());
                (locationRow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                (locationRow.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, location.Id);
                (locationRow.LayoutParameters as RelativeLayout.LayoutParams).RightMargin = 15.Pixels();
                container.AddView(locationRow);
                locationRow.Click += (sender, e) => { GoToMap(); };
            }

            TextView regDeadline = UIHelper.TextViewFactory.Create(this, "Registeringsdeadline", innerLabelMargin, 10.Pixels(), -2, Color.Black, 14, true, GravityFlags.Left);
            ((regDeadline.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, locationValue.Id);
            regDeadline.Id = this.NextControlId();
            container.AddView(regDeadline);
            string regDeadlineString = string.Empty;
            // With no registration deadline, the value label is created with an empty string, so
            // the layout chain stays unbroken.
            if (course.RegistrationDeadline.HasValue)
            {
                regDeadlineString = DateHelper.GetMatchProgramTableRowDateString(course.RegistrationDeadline.Value);
            }
            var regDeadlineValue = UIHelper.TextViewFactory.Create(this, regDeadlineString, innerLabelMargin, 0.Pixels(), -2, Color.Black, 14, false, GravityFlags.Left);
            ((regDeadlineValue.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, regDeadline.Id);
            regDeadlineValue.Id = this.NextControlId();
            container.AddView(regDeadlineValue);
            
            // lastRowIns remains null when there are no instructors, and the modules header then
            // attaches below the deadline value instead.
            RelativeLayout lastRowIns = null;
            if (course.Instructors.Count > 0)
            {
                TextView instructorHeaderLbl = UIHelper.TextViewFactory.Create(this, "Instruktører", innerLabelMargin, 14.Pixels(), -2, Color.Black, 14, true, GravityFlags.Left);
                ((instructorHeaderLbl.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, regDeadlineValue.Id);
                instructorHeaderLbl.Id = this.NextControlId();
                container.AddView(instructorHeaderLbl);

                // Each instructor row goes below the instructor header if it is first, and
                // otherwise below the row added just before it.
                course.Instructors.ForEach(x =>
                {
                    RelativeLayout modRow = Row(x.Name, x.ModuleName);
                    if (lastRowIns == null)
                    {
                        ((modRow.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, instructorHeaderLbl.Id);
                    }
                    else
                    {
                        ((modRow.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, lastRowIns.Id);
                    }
                    container.AddView(modRow);
                    lastRowIns = modRow;
                });
            }

            TextView modulesHeaderLbl = UIHelper.TextViewFactory.Create(this, "Moduler", innerLabelMargin, 14.Pixels(), -2, Color.Black, 14, true, GravityFlags.Left);
            ((modulesHeaderLbl.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, lastRowIns == null ? regDeadlineValue.Id : lastRowIns.Id);
            modulesHeaderLbl.Id = this.NextControlId();
            container.AddView(modulesHeaderLbl);

            // Module rows chain the same way; the first row is built with isFirst so that it draws
            // a top border under the header.
            RelativeLayout lastRow = null;
            course.Modules.ForEach(x =>
            {
                RelativeLayout modRow = Row(x, lastRow == null);
                if (lastRow == null)
                {
                    ((modRow.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, modulesHeaderLbl.Id);
                }
                else
                {
                    ((modRow.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, lastRow.Id);
                }
                container.AddView(modRow);
                lastRow = modRow;
            });

           
            // The finish button sits 20 pixels below the last module row, or below the modules
            // header when there are no modules, and is centred horizontally.
            btnSearch = new ComboButtonWhite(this, "Afslut", GravityFlags.Center);
            btnSearch.Id = this.NextControlId();
            container.AddView(btnSearch);

            btnSearch.LayoutParameters = new RelativeLayout.LayoutParams(180.Pixels(), footerBtnHeight);
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, lastRow == null ? modulesHeaderLbl.Id : lastRow.Id);
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (btnSearch.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();
            btnSearch.Click += (sender, e) => {
                Intent courseMain = new Intent(this, typeof(CourseTabActivity));
                // ClearTop brings back an existing CourseTabActivity in the task and finishes any
                // activities stacked above it; NewTask is needed for that target to be started in
                // a task.
                courseMain.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                StartActivity(courseMain);
            };
            // A 10-pixel empty view with a 5-pixel top margin sits under the button, leaving space
            // at the bottom of the scroll content.
            RelativeLayout lastItem = new RelativeLayout(this){ LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 10.Pixels()) };
            ((lastItem.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, btnSearch.Id);
            (lastItem.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 5.Pixels();
            container.AddView(lastItem);
        }
        /// <summary>
        /// Builds a 15-pixel-high full-width row with the single text "moduleName: name"; callers
        /// must add a Below rule to place it.
        /// </summary>
        RelativeLayout Row(string name, string moduleName)
        {
            RelativeLayout modRow = new RelativeLayout(this)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 15.Pixels())
            };
            modRow.Id = this.NextControlId();

            TextView title = UIHelper.TextViewFactory.Create(this, moduleName + ": " + name, 10.Pixels(), 0.Pixels(), -2, Color.Black, 12, false, GravityFlags.Left);
            title.Id = this.NextControlId();
            modRow.AddView(title);

            return modRow;
        }
        /// <summary>
        /// Builds a 67-pixel module row from a 65-pixel inflated body and 1-pixel gray borders. In
        /// the first row the top border fills pixels 0–1, the body shifted by its 1-pixel margin
        /// fills 1–66, and the bottom border fills 66–67.
        /// </summary>
        RelativeLayout Row(ModuleDTO item, bool isFirst = false)
        {
            RelativeLayout row = new RelativeLayout(this) { Id = this.NextControlId(), LayoutParameters = new RelativeLayout.LayoutParams(-1, 67.Pixels()) };
            RelativeLayout border = null;
            if (isFirst)
            {
                border = new RelativeLayout(this) { LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 1.Pixels()) };
                ((border.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.AlignParentTop);

                border.SetBackgroundColor(Color.LightGray);
                border.Id = this.NextControlId();
                row.AddView(border);
            }
            RelativeLayout inner = new RelativeLayout(this) { Id = this.NextControlId(), LayoutParameters = new RelativeLayout.LayoutParams(-1, 65.Pixels()) };
            if (isFirst) { (inner.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 1.Pixels(); }
            row.AddView(inner);
            LayoutInflater inflater = (LayoutInflater)GetSystemService(Context.LayoutInflaterService);
            // Passing true attaches the inflated row_modul layout to inner; the returned view is
            // then used to look up its columns.
            View columns = inflater.Inflate(Resource.Layout.row_modul, inner, true);
            columns.SetBackgroundColor(Color.Blue);
            columns.Id = this.NextControlId();
            // DateFrom and DateTo are read with .Value, so both must be set. Equal dates show one
            // date; differing dates show "from - to".
            string displayDate = item.DateFrom.Value != item.DateTo.Value ? DateHelper.GetMatchProgramTableRowDateString(item.DateFrom.Value) + " - " + DateHelper.GetMatchProgramTableRowDateString(item.DateTo.Value) : DateHelper.GetMatchProgramTableRowDateString(item.DateTo.Value);
            // col0 is hidden, and col1 is given weight 100 within its LinearLayout, so the name
            // and the time range fill the row.
            columns.FindViewById<LinearLayout>(Resource.Id.col0).Visibility = ViewStates.Gone;
            LinearLayout titleCol = columns.FindViewById<LinearLayout>(Resource.Id.col1);
            ((titleCol.LayoutParameters as LinearLayout.LayoutParams)).Weight = 100.0f;
            columns.FindViewById<TextView>(Resource.Id.txtcol1Row1).Text = item.Name;
            columns.FindViewById<TextView>(Resource.Id.txtcol1Row2).Text = item.TimeFrom + " - " + item.TimeTo;
            columns.FindViewById<TextView>(Resource.Id.txtDate).Text = displayDate;

            RelativeLayout border2 = new RelativeLayout(this) { LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, 1.Pixels()) };
            ((border2.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.AlignParentBottom);
            border2.SetBackgroundColor(Color.LightGray);
            row.AddView(border2);
            return row;
        }
        /// <summary>
        /// Opens StadiumActivity for the course's address, passing the address, city, local city,
        /// stadium name and zip as extras.
        /// </summary>
        void GoToMap()
        {
            Intent intent = new Intent(this, typeof(StadiumActivity));
            intent.PutExtra("Address", course.Address);
            intent.PutExtra("City", course.City);
            intent.PutExtra("LocalCity", course.LocalCity);
            intent.PutExtra("Name", course.Stadium);
            intent.PutExtra("Zip", course.Zip);
            // The coordinates are passed as doubles. StadiumActivity is opened with ShowMap set so
            // it shows the map for this address.
            intent.PutExtra("Latitude", course.Latitude ?? 0);
            intent.PutExtra("Longitude", course.Longitude ?? 0);
            intent.PutExtra("ShowMap", true);
            StartActivity(intent);

        }
    }
}
