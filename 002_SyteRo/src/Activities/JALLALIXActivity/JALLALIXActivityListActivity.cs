/*
 * Shows a portrait calendar list of activities that the view model publishes as date sections, and
 * lets the user sign up, unregister, open participants or tasks, get directions and open attached
 * files for each one. OnCreate builds the layout, subscribes to the view model's IsBusy and
 * Activities values, and then runs GetActivities. Each non-null Activities value rebuilds the list
 * adapter through UpdateData, or shows the no-data view when the list is empty. A date picker
 * moves the search start. Each LoadData call, from the picker, the reload row or the no-data
 * button, widens the search end by another seven days from that start. Row buttons carry their
 * position in the flattened list back to the activity's handlers, which look the activity up again
 * by that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using SyteRo.Helper;
using SyteRo.CustomUIControl;
using TalreLio.ViewModel;
using SyteRo.Classes;
using TalreLio;
using Android.Views.Animations;
using Android.Text.Method;
using Android.Graphics;
using System.IO;
using ReactiveUI;
using System.Reactive.Concurrency;
using System.Reactive;
using System.Reactive.Disposables;
using TalreLio.Geometry;
using TalreLio.Utils;
using AlreTor.Analytics.Core;
using System.Reactive.Subjects;
using TalreLio.DAL.SQLite.Entity;
using static SyteRo.Helper.UIHelper;
using SyteRo.Activities.Menu;
using TalreLio.DAL.SQLite;
using TalreLio.DAL.WebService.AppService.DTO;


namespace SyteRo.Activities.JALLALIXActivity {
    using DatePicker = Android.Widget.DatePicker;
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    [Activity(Label = "JALLALIXActivityListActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class JALLALIXActivityListActivity : BaseReactiveActivity, IViewFor<JALLALIXActivityViewModel> {
        /// <summary>
        /// Set in LoadData and cleared when Activities emits or when the period command finishes,
        /// so that taps on the reload row or button during a search do nothing.
        /// </summary>
        bool loadingData;
        /// <summary>
        /// Counts the seven-day widenings since the start date was last picked. HandleStartDateSet
        /// resets it to 0, so the next LoadData covers exactly one week.
        /// </summary>
        int searchCount;
        RelativeLayout myActivitiesView;
        RelativeLayout noDataView;
        ExtendedListView myActivitiesListView;
        /// <summary>
        /// Copied from ViewModel.DateSectionsText on each update. The adapter indexes it with a
        /// row's SectionIndex to label the first row of each section.
        /// </summary>
        List<string> myActivitiesListViewSectionHeaderTitles;
        /// <summary>
        /// Becomes true after an unregister and is sent to TaskListActivity as the "ReloadList"
        /// extra, then cleared once that screen is started.
        /// </summary>
        bool reloadTaskList;
        /// <summary>
        /// Top margin of the list: 10 normally, raised to 120 in OnCreate when a contact person sub
        /// header takes the space above it.
        /// </summary>
        int topmargin;
        ComboButton startDatePickerCombo;
        /// <summary>
        /// Bounds of the current search window. ShowNoContentMessage and the reload row both
        /// display them, so they must be updated before a search result arrives.
        /// </summary>
        DateTime searchStartDateTime;
        DateTime searchEndDateTime;
        ShinyButton reSearchButton;
        /// <summary>
        /// Becomes true once a date is picked, which switches the empty-result message to one
        /// naming the searched period.
        /// </summary>
        bool didUseTimePeriod;
        /// <summary>
        /// Looked up by id 50010 each time a row with several files is tapped.
        /// </summary>
        ExtendedSpinner extSpinner;

        public JALLALIXActivityViewModel ViewModel { get; set; }
        /// <summary>
        /// Explicit interface member for ReactiveUI; assigning an object of another type throws
        /// InvalidCastException from the cast.
        /// </summary>
        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (JALLALIXActivityViewModel)value; }
        }


        /// <summary>
        /// Takes the view model from Global instead of creating one. The selected row stored in
        /// ViewModel.Activity therefore lives on that shared object when another screen is started.
        /// </summary>
        public JALLALIXActivityListActivity() {
            ViewModel = Global.GetJALLALIXActivityViewModel();
        }

        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activityActivityListView);
            FindViewById<ImageView>(Resource.Id.imageBackground).LoadImageResource(this, Resource.Drawable.bg_main_06);
            // tn is the container that every view built here is added to: the list, the date
            // button and the no-data view.
            tn = FindViewById<RelativeLayout>(Resource.Id.myDynamicContent);
            MainView = tn;
            topmargin = 10;
            
            //Init
            HideBottomBar();
            SetupNavigationBar(backButton: true);
            SetTitle("Kalender");

            //Handle match title
            if (Global.GetInstance().contaktPersonId != 0) {
                // Shows the contact person's name in a centred sub header and pushes the list down
                // to make room for it.
                SetupSubHeader(Global.GetInstance().contactPersonName, GravityFlags.Center);
                topmargin = 120;
            }

            // The initial window starts today with the Time helper given 0, 30, 0, 0, the same
            // components HandleStartDateSet uses as 00:30. It ends seven days from now.
            searchStartDateTime= TalreLio.Extensions.Time(DateTime.Now, 0, 30, 0, 0);
            searchEndDateTime = DateTime.Now.AddDays(7);
            reloadTaskList = false;
            // Render must run before the subscriptions, because UpdateData, called from the
            // Activities subscription, uses myActivitiesView and myActivitiesListView without null
            // checks.
            Render();

            //Trigger reload
            SetupRXValueObservables();
            // Subscribing starts the command. Its data is not read here but arrives through the
            // Activities subscription set up on the line above.
            ViewModel.GetActivities.Execute(true).Subscribe();
        }

        protected override void OnResume() {
            // Calls GATrack, which records the page view again every time the screen returns to
            // the foreground.
            base.OnResume();

            //Analytics
            GATrack();
        }

        protected override void OnPause() {
            base.OnPause();
            // Dismisses any busy HUD so it does not stay on screen while another activity is in
            // front.
            this.DismissHud();
        }

        protected override void SetupRXValueObservables() {
            // Returns early when subscriptions already exist, so a second call does not add
            // duplicate handlers.
            if (valueObservables.NotNullAndAny()) return;
            
            //Handle busy
            valueObservables.Add(this.ViewModel.WhenAnyValue(x => x.IsBusy)
                                .ObserveOn(System.Threading.SynchronizationContext.Current)
                                .Subscribe((bool busy) => {
                                // ObserveOn uses the synchronization context that is current when
                                // this runs, the UI thread during OnCreate, so the HUD is shown
                                // and dismissed there.
                                if (busy) this.ShowSpinnerHud();
                                else this.DismissHud();
                              }));

            //Handle loading data
            valueObservables.Add(this.ViewModel.WhenAnyValue(vm => vm.Activities)
                                      .SkipWhile(x => x == null)
                                      .Subscribe((List<List<JALLALIXActivityDTO>> x) => {
                                          // SkipWhile only drops the leading null values. After
                                          // the first list arrives, any later value, including
                                          // null, reaches UpdateData, which treats null like an
                                          // empty list.
                                          loadingData = false;
                                          UpdateData();
                                      }));

        }

        /// <summary>
        /// Rebuilds the adapter from scratch instead of updating it, then restores the scroll
        /// offset that a row handler saved with SaveY before its command ran.
        /// </summary>
        void UpdateData() {
        
            if (ViewModel.Activities != null && ViewModel.Activities.Count > 0) {
                if (noDataView != null) noDataView.Visibility = ViewStates.Gone;
                myActivitiesView.Visible();
                myActivitiesListViewSectionHeaderTitles = ViewModel.DateSectionsText.ToList();
                // Flatten turns the sections into one list. Row positions, and so each button's
                // RowIndex, are indexes into this flattened list, and the handlers flatten again
                // to find the same item.
                myActivitiesListView.Adapter = new ListAdapter(this, ViewModel.Activities.Flatten(), this);
                myActivitiesListView.RestoreY();
            }
            else {
                if (myActivitiesView != null) myActivitiesView.Visibility = ViewStates.Gone;
                // Hides the list before showing the message, so that after a non-empty result an
                // empty search does not leave stale rows visible.
                ShowNoContentMessage();
            }
        }

        void Render() {

            //Layout list view
            myActivitiesView=SyteRo.Helper.UIHelper.ListViewFactory.CreateRoundedExtended(this,
                                                                                             new Margins(GlobalUI.Instance.BaseSideMargin, topmargin, GlobalUI.Instance.BaseSideMargin, 60.Pixels()),
                                                                                             null, null, null, null, 0f, listView:out myActivitiesListView);
            // Turns off the scrolling cache on the list view created by the factory above, whose
            // margins use topmargin and leave 60 pixels at the bottom for the date button.
            myActivitiesListView.ScrollingCacheEnabled = false;
            tn.AddView(myActivitiesView);
            
            //Layout calendar view
            SetupStartDatePicker();
        }

        void HandleActivitiesChanged() {

            if (ViewModel.Activities != null && ViewModel.Activities.Count > 0) {
                myActivitiesListViewSectionHeaderTitles = ViewModel.DateSectionsText.ToList();
                (myActivitiesListView.Adapter as ListAdapter).Items = ViewModel.Activities.Flatten();
                (myActivitiesListView.Adapter as ListAdapter).NotifyDataSetChanged();
            }
            else {
                ShowNoContentMessage();
            }
        }

        void SetupStartDatePicker() {

            // The button label is built from searchStartDateTime, so OnCreate must set that field
            // before Render calls this method.
            startDatePickerCombo = new ComboButton(this,
                                                   "Fra: " + TalreLio.Utils.DateHelper.GetMatchProgramStartDateString(searchStartDateTime),
                                                   15);
            // Id 201 lets other views in the relative layout place themselves against this button.
            // It is pinned to the bottom with side and bottom margins.
            startDatePickerCombo.Id = 201;
            startDatePickerCombo.LayoutParameters = new RelativeLayout.LayoutParams(Classes.LP.MatchParent, 40.ToPixels());
            (startDatePickerCombo.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentBottom);
            (startDatePickerCombo.LayoutParameters as RelativeLayout.MarginLayoutParams).SetMargins(GlobalUI.Instance.BaseSideMargin, 0, GlobalUI.Instance.BaseSideMargin, GlobalUI.Instance.BaseSideMargin);
            tn.AddView(startDatePickerCombo);

            startDatePickerCombo.Click += (a, b) => {
               // Android's date picker counts months from 0, so the month is passed minus 1. For
               // example, March (Month 3) opens the dialog on index 2.
               var picker=new DatePickerDialog(this, 
                                              new DatePickerDialogListener(this), 
                                              searchStartDateTime.Year, 
                                              searchStartDateTime.Month-1, 
                                              searchStartDateTime.Day);
               picker.Show();
            };
        }

        void HandleStartDateSet(int year, int monthOfYear, int dayOfMonth) {

            // Converts the picker's zero-based month back by adding 1 and fixes the time at 00:30,
            // the start time OnCreate also uses.
            searchStartDateTime = new DateTime(year, monthOfYear+1, dayOfMonth, 0, 30, 0);
            startDatePickerCombo.SetText("Fra: " + TalreLio.Utils.DateHelper.GetMatchProgramStartDateString(searchStartDateTime));
            
            //Load
            searchCount = 0;
            // Runs on a Handler tied to the current thread's looper, the UI thread here, after 500
            // ms. The search then starts after the picker callback has returned.
            new Handler().PostDelayed(() => {
                didUseTimePeriod = true;
                LoadData();
            }, 500);
        }

        void LoadData() {
            // Guards against overlapping requests; the flag is cleared when the view model
            // publishes a new Activities value, or when the search ends without one.
            if (loadingData) return;

            loadingData = true;
            // The start stays fixed while the end moves out. With a start of 10 March, the first
            // call ends on 17 March and the second on 24 March, each given the time components
            // 23,59,59,0 by Time.
            searchCount++;
            searchEndDateTime = new DateTime(searchStartDateTime.Year, 
                                             searchStartDateTime.Month, 
                                             searchStartDateTime.Day)
                                             .AddDays(7 * searchCount)
                                             .Time(23,59,59,0);

            //Trigger reload
            ViewModel.GetActivityTasksByPeriod.Execute(new Tuple<string, string, bool>(searchStartDateTime.Ticks.ToString(), 
                                                                                       searchEndDateTime.Ticks.ToString(), 
                                                                                       true)).Finally(() => loadingData = false).Subscribe();
        }

        void ShowNoContentMessage() {
            // The message depends on didUseTimePeriod. It names the searched window only after a
            // date has been picked, using the window that LoadData last set.
            string msg = "";
            if (didUseTimePeriod) {
                msg = "Der blev ikke fundet nogle aktiviteter fra " + searchStartDateTime.ToShortDateString() + " til " + searchEndDateTime.ToShortDateString();
            }
            else {
                msg = "Der blev ikke fundet nogle aktiviteter";
            }

            // The no-data view and its button are built on the first empty result only; later
            // empty results show it again with the message for the period just searched.
            if (noDataView == null) {
                noDataView = new RelativeLayout(this);
                noDataView.LayoutParameters = new RelativeLayout.LayoutParams(LP.MatchParent, LP.MatchParent);
                tn.AddView(noDataView);

                if (NoResultMessageText == null) {
                    NoResultMessageText = UIHelper.TextViewFactory.Create(this, msg, 0, 0, -1, Color.White, 16, true, GravityFlags.Center, true);
                    (NoResultMessageText.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterVertical);
                    // Id 50002 is the anchor the search button uses for its Below rule, so both
                    // must keep the same value.
                    NoResultMessageText.Id = 50002;
                    noDataView.AddView(NoResultMessageText);
                }

                // The button stands at 28 dips below the message, centred horizontally. Each tap
                // calls LoadData, which widens the window by another seven days from the same
                // start.
                reSearchButton = new ShinyButton(this, "Søg 7 dage længere frem", 14) {
                    LayoutParameters = new RelativeLayout.LayoutParams(200.GetPixelsFromDips(),
                                                                       45.GetPixelsFromDips())
                };
                (reSearchButton.LayoutParameters as RelativeLayout.MarginLayoutParams).TopMargin = 28.GetPixelsFromDips();
                (reSearchButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
                (reSearchButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50002);
                noDataView.AddView(reSearchButton);

                reSearchButton.Click += (sender, e) => {
                    LoadData();
                };
            
            }
            else {
                // A view built earlier is reused: only its text changes and it is made visible
                // again, because UpdateData hides it after a non-empty result.
                NoResultMessageText.Text = msg;
                noDataView.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Called by the participants button of a row. It saves the scroll offset, stores the
        /// tapped item as ViewModel.Activity and opens ParticipantListActivity.
        /// </summary>
        void HandlePlaceButtonClick(int rowIndex) {
            myActivitiesListView.SaveY();
            var activityDTO = ViewModel.Activities.Flatten()[rowIndex];
            ViewModel.Activity = activityDTO;
            StartActivity(new Intent(this, typeof(ParticipantListActivity)));
        }

        void HandleTaskButtonClick(int rowIndex) {
            // Saving the scroll offset before leaving lets UpdateData's RestoreY return to this
            // row when the list is rebuilt.
            myActivitiesListView.SaveY();

            var activityDTO = ViewModel.Activities.Flatten()[rowIndex];
			ViewModel.Activity = activityDTO;
		    
            var newActivity = new Intent(this, typeof(TaskListActivity));
            // Passes whether an unregister happened since the task list was last opened, then
            // clears the flag so only the first open after that change gets true.
            newActivity.PutExtra("ReloadList", reloadTaskList);
            StartActivity(newActivity);

            reloadTaskList = false;
        }

        void HandlePlaceButtonClicked(int rowIndex) {
            myActivitiesListView.SaveY();
            var activityDTO = ViewModel.Activities.Flatten()[rowIndex];

            // Opens the venue screen with the row's stadium fields as extras and ShowMap set to
            // true. Rows without a stadium hide this button in GetView.
            var newActivity = new Intent(this, typeof(SyteRo.Activities.VenueInfo.StadiumActivity));
            newActivity.PutExtra("Address", activityDTO.StadiumAddress);
            newActivity.PutExtra("City", activityDTO.StadiumCity);
            newActivity.PutExtra("Id", activityDTO.StadiumId);
            newActivity.PutExtra("LocalCity", activityDTO.StadiumLocalCity);
            newActivity.PutExtra("Name", activityDTO.StadiumName);
            newActivity.PutExtra("Number", activityDTO.StadiumNumber);
            newActivity.PutExtra("Zip", activityDTO.StadiumZip);
            newActivity.PutExtra("Latitude", activityDTO.StadiumLatitude);
            newActivity.PutExtra("Longitude", activityDTO.StadiumLongitude);
            newActivity.PutExtra("ShowMap", true);

            StartActivity(newActivity);
        }

        void HandleRegisterButtonClicked(int rowIndex) {
            var activityDTO = ViewModel.Activities.Flatten()[rowIndex];
            myActivitiesListView.SaveY();

            // The status command receives the activity id, the status code, the person and user
            // ids from UserAccount, and the nullable ActivityPersonId of the row.
            int personId = UserAccount.GetPersonId();
            int userId = UserAccount.GetUserId();
            // Status code 1 is sent, except when SignupType is 3, in which case status 3 is sent.
            int registerStatusCode = 1;
            if (activityDTO.SignupType == 3)
                registerStatusCode = 3;
            ViewModel.UpdateActivityStatus.Execute(new Tuple<int, int, int, int, int?>(activityDTO.Id, registerStatusCode, personId, userId, activityDTO.ActivityPersonId)).Subscribe();

        }

        void HandleUnregisterButtonClicked(int rowIndex) {
            myActivitiesListView.SaveY();
            var activityDTO = ViewModel.Activities.Flatten()[rowIndex];

            int personId = UserAccount.GetPersonId();
            int userId = UserAccount.GetUserId();
            // Status code 2 is sent for an unregister.
            int noRegisterStatusCode = 2;
            ViewModel.UpdateActivityStatus.Execute(new Tuple<int, int, int, int, int?>(activityDTO.Id, noRegisterStatusCode, personId, userId, activityDTO.ActivityPersonId)).Subscribe();

            // Marks the task list for reload the next time it is opened from a row, through
            // HandleTaskButtonClick.
            reloadTaskList = true;
        }

        void HandleFilesClicked(int rowIndex) {
            var activity = ViewModel.Activities.Flatten()[rowIndex];
            // With more than one file a picker list is shown. A single file opens straight in the
            // browser through First().
            if (activity.Files.Count > 1) {


                //##### Create adapter #####
                extSpinner = FindViewById<ExtendedSpinner>(50010);

                //Open Spinner
                if (extSpinner != null) {
                    extSpinner.Visible();
                    // Index 0 is the "Annuller" entry added below, so selected index i maps to
                    // Files[i - 1]. With two files, index 1 opens Files[0], index 2 opens
                    // Files[1], and 0 does nothing.
                    extSpinner.ItemSelectedAction = (int selectedIndex) => {

                        if (selectedIndex > 0) {
                            IntentHelper.StartBrowser(this, activity.Files[selectedIndex - 1].DownloadUrl);
                        }
                    };
                }

                //Configure
                var spinnerAdapter = UIHelper.ComboButtonFactory.CreateAdapter(this);
                List<UIHelper.ComboButtonFactory.SpinnerItemData> profileSpinnerItems = new List<UIHelper.ComboButtonFactory.SpinnerItemData>();
                // The cancel entry must stay first, or the i - 1 mapping in ItemSelectedAction
                // would open the wrong file.
                profileSpinnerItems.Add(new UIHelper.ComboButtonFactory.SpinnerItemData("0", "Annuller", "", 0));
                activity.Files.ForEach((ActivityFile item) => {
                    profileSpinnerItems.Add(new UIHelper.ComboButtonFactory.SpinnerItemData("2", item.Name, "", 0));
                });

                //Options
                foreach (var p in profileSpinnerItems) {
                    spinnerAdapter.Add(p.DisplayText);
                }

                extSpinner.IgnoreItemSelectCount = true;
                extSpinner.Prompt = "";
                extSpinner.Adapter = spinnerAdapter;
                // Clears the selection and opens the list at once, so the user sees the choices as
                // soon as the file button is tapped.
                extSpinner.SetSelection(-1);
                extSpinner.PerformClick();

            }
            else IntentHelper.StartBrowser(this, activity.Files.First().DownloadUrl);
        }

        /// <summary>
        /// Any exception from the tracker is caught and dropped, so a tracking failure cannot stop
        /// OnResume.
        /// </summary>
        static void GATrack() {
            try {
                AppAnalyticsTracker.TrackPageView("Activity/ActivityList");
            }
            catch (Exception) {
                
            }
            
        }
        /// <summary>
        /// Items holds the flattened list that GetView reads. Its row buttons store their position
        /// and call back into the activity, reached by casting context.
        /// </summary>
        public class ListAdapter : ArrayAdapter<JALLALIXActivityDTO> {

            readonly Context context;
            JALLALIXActivityListActivity parentController;
            public List<JALLALIXActivityDTO> Items { get; set; }

            public ListAdapter(Context context, List<JALLALIXActivityDTO> items, JALLALIXActivityListActivity parent) : base(context, Resource.Layout.activityActivityListViewListRow, items) {
                parentController = parent;
                this.context = context;
                Items = items;
            }

            /// <summary>
            /// convertView is not reused. Every call inflates a new row, so click handlers go onto
            /// fresh buttons and never stack on a recycled view.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent) {

                var content = Items[position];

                View itemView = null;
                var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

                if (content.IsReloadItem) {
                    // A reload row uses its own layout. Tapping anywhere on it calls LoadData to
                    // search seven more days.
                    itemView = inflater.Inflate(Resource.Layout.activityActivityListViewRowLoader, parent, false);
                    itemView.Click += (sender, e) => {
                        parentController.LoadData();
                    };
                }
                else {
                    itemView = inflater.Inflate(Resource.Layout.activityActivityListViewListRow, parent, false);

                    //Configure custom controls
                    var items = itemView.FindViewById<ActivityButton>(Resource.Id.listButton1);
                    // Each button is rendered before it is configured and gets a handler that
                    // forwards its RowIndex. The file button's handler is only attached further
                    // down, when the row has files.
                    var activityTaskButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton2);
                    var placeButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton3);
                    var acceptButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton4);
                    var unsubscribeButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton5);
                    var fileButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton6);
                    items.Render();
                    items.Click += HandleParticipantButtonClicked;
                    activityTaskButton.Render();
                    activityTaskButton.Click += HandleTaskButtonClicked;
                    placeButton.Render();
                    placeButton.Click += HandlePlaceButtonClicked;
                    acceptButton.Render();
                    acceptButton.Click += HandleRegisterButtonClicked;
                    unsubscribeButton.Render();
                    unsubscribeButton.Click += HandleUnregisterButtonClicked;
                    fileButton.Render();
                }

                //##### Content conditions #####
                //Activity list content
                if (!content.IsReloadItem) {

                    //Hide content loader
                    itemView.FindViewById<RelativeLayout>(Resource.Id.listContentLoader).Gone();

                    // Only the first row of a section shows the header. A SectionIndex outside the
                    // titles list is caught and written to the console, leaving that header's text
                    // unset.
                    if (content.IsFirstInSection) {
                        try {
                            itemView.FindViewById<RelativeLayout>(Resource.Id.listHeader).Visibility = ViewStates.Visible;
                            itemView.FindViewById<TextView>(Resource.Id.listSectionHeaderTextViewMain).Text =
                                (context as JALLALIXActivityListActivity).myActivitiesListViewSectionHeaderTitles[content.SectionIndex];
                        }
                        catch (Exception exception) {
                            Console.Write(exception);
                        }
                    }

                    // The top and bottom text show the day of the month and the short day name.
                    // Start and end times are shown as 24-hour HH:mm.
                    itemView.FindViewById<TextView>(Resource.Id.listTextTop).Text = content.StartTime.Day.ToString();
                    itemView.FindViewById<TextView>(Resource.Id.listTextBottom).Text = DateHelper.GetShortDayName(content.StartTime);
                    itemView.FindViewById<TextView>(Resource.Id.listText3).Text = content.StartTime.ToString("HH:mm");
                    itemView.FindViewById<TextView>(Resource.Id.listText4).Text = content.EndTime.ToString("HH:mm");
                    itemView.FindViewById<TextView>(Resource.Id.listText2).Text = content.Name;
                    
                    //Set activity buttons
                    var participantsButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton1);
                    // The same buttons are looked up again by id for content, labels and row
                    // indexes.
                    var activityTaskButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton2);
                    var placeButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton3);
                    var signupButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton4);
                    var unsubscribeButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton5);
                    var fileButton = itemView.FindViewById<ActivityButton>(Resource.Id.listButton6);
                    participantsButton.SetLabelText("Deltagere".ToUpper(), Color.Black);
                    participantsButton.SetBtnText(content.SignupCount.ToString());
                    activityTaskButton.SetLabelText("Opgaver".ToUpper(), Color.Black);
                    activityTaskButton.SetBtnText(content.TaskCount.ToString());
                    placeButton.SetLabelText("Find vej".ToUpper(), Color.Black);
                    placeButton.SetIcon(Resource.Drawable.iconFeather_03_location);
                    // RowIndex equals the position in the flattened list, which is what the
                    // activity's handlers index with.
                    participantsButton.RowIndex = position;
                    activityTaskButton.RowIndex = position;
                    placeButton.RowIndex = position;
                    signupButton.RowIndex = position;
                    unsubscribeButton.RowIndex = position;
                    fileButton.RowIndex = position;

                    // Both buttons start enabled and visible. The rules below then disable or hide
                    // them, and the closed-status check depends on which of them are still
                    // enabled.
                    signupButton.Enable();
                    signupButton.Visible();
                    unsubscribeButton.Enable();
                    unsubscribeButton.Visible();

                    //BTN stadium - No stadium = hide button
                    if (content.StadiumId > 0) {
                        // Only rows with a positive StadiumId show venue name and address.
                        // Otherwise the texts and the directions button become invisible, which
                        // keeps their layout space.
                        itemView.FindViewById<TextView>(Resource.Id.listText5).Text = content.StadiumName;
                        itemView.FindViewById<TextView>(Resource.Id.listText6).Text = content.GetAddressText();
                    }
                    else {
                        itemView.FindViewById<TextView>(Resource.Id.listText5).Invisible();
                        itemView.FindViewById<TextView>(Resource.Id.listText6).Invisible();
                        placeButton.Invisible();
                    }

                    //BTN file - No file = hide button
                    if (content.Files != null && content.Files.Count > 0) {
                        // ComboButtonFactory.Configure sets the button up in dialog spinner mode,
                        // and its click goes to HandleFilesClicked.
                        fileButton.SetLabelText("Fil", Color.Black);

                        fileButton.SetIcon(Resource.Drawable.iconFeather_12_file);
                        fileButton.Visible();
                        UIHelper.ComboButtonFactory.Configure(Context, fileButton, SpinnerMode.Dialog);
                        fileButton.Click += HandleFileClicked;
                    }
                    else
                        fileButton.Invisible();

                    // There are three sign-up states. When signed up, the sign-up button is
                    // disabled. When unregistered, the unsubscribe button is disabled. Otherwise
                    // both stay enabled.
                    if (content.PersonIsSignedup) {
                        //Hide activity register button (should not be able to register again. Therefore we only disable - but do not make this button invisible for layout reasons)
                        signupButton.SetIcon(Resource.Drawable.iconFeather_31_arrow_down_in_box_black);
                        unsubscribeButton.SetLabelText(content.PersonUnRegisterText.ToUpper(), color: new Color(167, 167, 167));
                        unsubscribeButton.SetIcon(Resource.Drawable.iconFeather_33_arrow_up_from_box_serie);

                        signupButton.Disable(1f);
                    }
                    else if (content.PersonIsUnRegistered) {
                        signupButton.SetLabelText(content.PersonSignedupText.ToUpper(), color: new Color(167, 167, 167));
                        signupButton.SetIcon(Resource.Drawable.iconFeather_29_accept);

                        unsubscribeButton.SetLabelText(content.PersonUnRegisterText.ToUpper(), new Color(251, 46, 46));
                        unsubscribeButton.SetIcon(Resource.Drawable.iconFeather_30_cancel_remove_delete);

                        unsubscribeButton.Disable(1f);
                    }
                    else {
                        signupButton.SetLabelText(content.PersonSignedupText.ToUpper(), color: new Color(167, 167, 167));
                        signupButton.SetIcon(Resource.Drawable.iconFeather_29_accept);
                        unsubscribeButton.SetLabelText(content.PersonUnRegisterText.ToUpper(), color: new Color(167, 167, 167));
                        unsubscribeButton.SetIcon(Resource.Drawable.iconFeather_31_arrow_down_in_box_black);
                    }

                    ////Hide activities where activity is closed - unless we are already registered (and can unregister)
                    if (!content.IsChangeStatusOpen) {
                        // When status changes are closed, every button that is still enabled is
                        // removed. A signed-up person keeps the disabled sign-up button, and the
                        // enabled unsubscribe button is hidden.
                        if (signupButton.Enabled) signupButton.Gone();
                        if (unsubscribeButton.Enabled) unsubscribeButton.Gone();
                    }
                    //Hide register button when max participant has been reached
                    if (content.MaxParticipants.HasValue) {
                        // Only an exact match hides the button. With MaxParticipants 20 and
                        // SignupCount 20, an enabled, visible sign-up button becomes invisible,
                        // and a count of 21 leaves it shown.
                        if (content.MaxParticipants.Value == content.SignupCount) {
                            if (signupButton.Enabled && signupButton.Visibility == ViewStates.Visible)
                            {
                                signupButton.Invisible();
                            }
                        }

                    }

                }
                //Activity list loader
                else {
                    // For the reload row, the content area is shown with text naming the window
                    // last searched plus the prompt to search seven more days.
                    itemView.FindViewById<RelativeLayout>(Resource.Id.listContent).Visibility = ViewStates.Visible;

                    // Reads the activity's current search bounds, so the text shows the window set
                    // by the most recent LoadData or by OnCreate.
                    itemView.FindViewById<TextView>(Resource.Id.listLoadText).Text = String.Format("Søgt fra {0} til {1}\n", parentController.searchStartDateTime.ToShortDateString(), parentController.searchEndDateTime.ToShortDateString()) + "Søg 7 dage længere frem";
                }

                return itemView;
            }

            #region HANDLERS
            /// <summary>
            /// The participants button goes to HandlePlaceButtonClick, which opens the participant
            /// list. The directions button goes through HandlePlaceButtonClicked below.
            /// </summary>
            void HandleParticipantButtonClicked(object sender, EventArgs e) {
                (context as JALLALIXActivityListActivity).HandlePlaceButtonClick((sender as ActivityButton).RowIndex);
            }

            void HandleTaskButtonClicked(object sender, EventArgs e) {
                (context as JALLALIXActivityListActivity).HandleTaskButtonClick((sender as ActivityButton).RowIndex);
            }

            void HandlePlaceButtonClicked(object sender, EventArgs e) {
                (context as JALLALIXActivityListActivity).HandlePlaceButtonClicked((sender as ActivityButton).RowIndex);
            }

            void HandleRegisterButtonClicked(object sender, EventArgs e) {
                (context as JALLALIXActivityListActivity).HandleRegisterButtonClicked((sender as ActivityButton).RowIndex);
            }

            void HandleUnregisterButtonClicked(object sender, EventArgs e) {
                (context as JALLALIXActivityListActivity).HandleUnregisterButtonClicked((sender as ActivityButton).RowIndex);
            }

            void HandleFileClicked(object sender, EventArgs e) {
                (context as JALLALIXActivityListActivity).HandleFilesClicked((sender as ActivityButton).RowIndex);
            }

            void OnClickLoad(object sender, EventArgs e) {
                parentController.LoadData();
            }

            #endregion

        }

        /// <summary>
        /// Derives from Java.Lang.Object because DatePickerDialog takes a Java listener interface.
        /// It passes the zero-based month on unchanged, and HandleStartDateSet adds 1.
        /// </summary>
        class DatePickerDialogListener : Java.Lang.Object, DatePickerDialog.IOnDateSetListener {

            private JALLALIXActivityListActivity parent;
            public DatePickerDialogListener(JALLALIXActivityListActivity parent) {
                this.parent = parent;
            }

            public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth) {
                parent.HandleStartDateSet(year, monthOfYear, dayOfMonth);
            }
        }
    }
}
