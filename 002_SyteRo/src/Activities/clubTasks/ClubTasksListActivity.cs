/*
 * Lists the user's club tasks in sections and lets the user sign up for a task, withdraw from it,
 * open it, or view its participants. Each resume subscribes to IsBusy, which drives the HUD, and
 * to ClubTasksActivities, then runs GetClubTasks. Arriving tasks either build the list or refill
 * it with a new adapter. Rows map to tasks by position in ClubTasksActivities.Flatten(), and the
 * adapter's buttons call back into the activity with that position. Sign-up and withdraw save the
 * scroll offset before running UpdateClubTasks, and the next refill restores that offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using TalreLio.ViewModel.Base;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using ReactiveUI;

namespace SyteRo.Activities.clubTasks
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    [Activity(Label = "ClubTasksListActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ClubTasksListActivity : BaseReactiveActivity, IViewFor<JALLALIXActivityViewModel>
    {
        private RelativeLayout myActivitiesView;
        private ExtendedListView myActivitiesListView;
        /// <summary>
        /// The adapter reads this field through its context while binding rows, so it is replaced
        /// before each new adapter is assigned; SectionIndex on a task is an index into it.
        /// </summary>
        private List<string> myActivitiesListViewSectionHeaderTitles;
        private bool reloadTaskList;

        public JALLALIXActivityViewModel ViewModel { get; set; }
        /// <summary>
        /// Non-generic IViewFor access to the same property; the setter casts, so any other view
        /// model type throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel { get { return ViewModel; } set { ViewModel = (JALLALIXActivityViewModel)value; } }

        public ClubTasksListActivity()
        {
            ViewModel = Global.GetJALLALIXActivityViewModel();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState); 
            SetContentView(Resource.Layout.ViewTemplate5);

            //Fix logo
            FindViewById<ImageView>(Resource.Id.logo).LoadImageResource(this, Resource.Drawable.logo_playwithpassion);

            // The list and the no-content message are added inside the pageContentContainer of
            // ViewTemplate5.
            tn = FindViewById<RelativeLayout>(Resource.Id.pageContentContainer);
            HideBottomBar();

            //Top menu navigation bar
            SetupNavigationBar();

            SetTitle("Foreningsopgaver");
            reloadTaskList = false;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Runs on every resume because OnPause unsubscribes; SetupRXValueObservables returns
            // early while valueObservables already holds subscriptions, so no duplicates are
            // added.
            SetupRXValueObservables();
            RemoveNoResultMessage();

            // The previous list stays hidden until new tasks arrive; HandleActivitiesChanged then
            // either makes it visible or shows the no-content message.
            if (myActivitiesView != null)
                myActivitiesView.Gone();

            // Subscribe() starts the command; the loaded tasks reach the screen through the
            // ClubTasksActivities subscription, not through the result of this call.
            ViewModel.GetClubTasks.Execute(false).Subscribe(); //Kan loades af forskellige årsager

            GATrack();
        }
        private static void GATrack()
        {
            try
            {
                AppAnalyticsTracker.TrackPageView($"ClubTasks/ClubTasks");
            }
            catch (Exception)
            {
            }
        }
        protected override void OnPause()
        {
            base.OnPause();
            this.DismissHud(); //Hvis aktiviteten sluttes før Hud skjules 
            // Paired with SetupRXValueObservables in OnResume, which only subscribes again when
            // valueObservables is empty.
            UnsubscribeValueObservables();
        }
        protected override void SetupRXValueObservables()
        {
            if (valueObservables.NotNullAndAny())
                return; //allerede subscribed

            // WhenAnyValue emits the current IsBusy at once and then every change; ObserveOn the
            // context captured during OnResume keeps ShowHUD on the UI thread.
            valueObservables.Add(ViewModel
                           .WhenAnyValue(x => x.IsBusy)
                           .ObserveOn(SynchronizationContext.Current)
                           .Subscribe(busy => busy.ShowHUD(this)));

            // SkipWhile drops only the leading nulls emitted before the first load; a later null
            // still reaches HandleActivitiesChanged, which then shows the no-content message.
            valueObservables.Add(ViewModel
                           .WhenAnyValue(vm => vm.ClubTasksActivities)
                           .SkipWhile(x => x == null)
                           .Subscribe(x => HandleActivitiesChanged()));
        }
        /// <summary>
        /// The first non-empty load builds the list view; later loads show it again, assign a fresh
        /// adapter over a new flattening, and restore the saved offset. For example, an empty first
        /// load shows the message and leaves myActivitiesView null, so the next non-empty load
        /// builds the view.
        /// </summary>
        private void HandleActivitiesChanged()
        {
            if (ViewModel.ClubTasksActivities != null && ViewModel.ClubTasksActivities.Count > 0)
            {
                if (myActivitiesView == null)
                {
                    // Unlike the participant list, no column titles, gravities, paddings or
                    // weights are passed, and the weight sum is 0.
                    myActivitiesView = UIHelper.ListViewFactory.CreateRoundedExtended(this, GlobalUI.Instance.BaseSideMargin, null, null, null, null, 0, out myActivitiesListView);
                    myActivitiesListView.ScrollingCacheEnabled = false;
                    tn.AddView(myActivitiesView);

                    // Attached once, when the view is built; e.Position is a position in the
                    // flattened task list.
                    myActivitiesListView.ItemClick += (sender, e) => HandleListRowSelected(e.Position, my: true);

                    // The section titles are captured when the list is first built and again on
                    // each reload. SectionIndex on each task indexes into this list.
                    myActivitiesListViewSectionHeaderTitles = ViewModel.CategorySections.ToList();
                    myActivitiesListView.Adapter = new ListAdapter(this, ViewModel.ClubTasksActivities.Flatten());
                }
                else
                {
                    myActivitiesView.Visible();
                    myActivitiesListViewSectionHeaderTitles = ViewModel.CategorySections.ToList();

                    myActivitiesListView.Adapter = new ListAdapter(this, ViewModel.ClubTasksActivities.Flatten());
                    // Moves the list back to the offset that SaveY stored before the sign-up,
                    // withdraw or participants action.
                    myActivitiesListView.RestoreY();
                }
            }
            else
                ShowNoContentMessage();
        }
        /// <summary>
        /// The row index is looked up in a fresh Flatten() of the current tasks, so it relies on
        /// that list having the same order as the one the adapter was built from.
        /// </summary>
        private void HandleListRowSelected(int rowIndex, bool my)
        {
            List<ClubTaskDTO> activities = ViewModel.ClubTasksActivities.Flatten();
            var selectedClubTask = activities[rowIndex];

            // The task is passed as a JSON string extra under the key ClubTask.
            StartActivity(new Intent(this, typeof(ClubTasksActivity)).PutExtra("ClubTask", selectedClubTask.ToJson()));
        }

        private void ShowNoContentMessage()
        {
            ShowNoResultMessage(Android.Graphics.Color.White, TXT.Get("no_activities_available"));
        }
        //Metoder der kaldes fra ListAdapter 
        private void HandleUnregisterButtonClicked(int rowIndex)
        {
            var selectedClubTask = ViewModel.ClubTasksActivities.Flatten()[rowIndex];

            // The offset is saved before the update so that HandleActivitiesChanged can restore it
            // on the next refill.
            myActivitiesListView.SaveY();

            int personId = UserAccount.GetPersonId();
            int userId = UserAccount.GetUserId();
            // The tuple holds the task id, action 2 (HandleRegisterButtonClicked passes 1), the
            // ClubTaskPersonId, the person id and the user id.
            ViewModel.UpdateClubTasks.Execute(new Tuple<int, int, int, int, int>(selectedClubTask.Id, 2, selectedClubTask.ClubTaskPersonId, personId, userId)).Subscribe();
        }
        private void HandlePlaceButtonClick(int rowIndex)
        {
            myActivitiesListView.SaveY();
            var selectedClubTask = ViewModel.ClubTasksActivities.Flatten()[rowIndex];
            // Setting ClubTask on the view model is the only way the participant screen receives
            // the task; no extra is put on the intent.
            ViewModel.ClubTask = selectedClubTask;

            StartActivity(new Intent(this, typeof(ClubTaskParticipantList)));
        }

        private void HandleRegisterButtonClicked(int rowIndex)
        {
            var selectedClubTask = ViewModel.ClubTasksActivities.Flatten()[rowIndex];

            myActivitiesListView.SaveY();

            int personId = UserAccount.GetPersonId();
            int userId = UserAccount.GetUserId();
            // Same call as in HandleUnregisterButtonClicked, but with action 1.
            ViewModel.UpdateClubTasks.Execute(new Tuple<int, int, int, int, int>(selectedClubTask.Id, 1, selectedClubTask.ClubTaskPersonId, personId, userId)).Subscribe();
        }

        public void UpdateAndRestore(int rowIndex)
        {
            // rowIndex must be within the flattened task list, or the indexer throws before the
            // offset is restored.
            var selectedActivity = ViewModel.ClubTasksActivities.Flatten()[rowIndex];

            myActivitiesListView.RestoreY();
        }

        /// <summary>
        /// Labels and enables the sign-up and withdraw buttons by the person's status on the task; used by the
        /// list rows and by the task's own screen.
        /// </summary>
        internal static void ShowSignUpState(ClubTaskDTO activity, ActivityButton registerButton, ActivityButton unregisterButton)
        {
            // Signed up: the sign-up text is shown in green and the register button is disabled,
            // so withdrawing is the remaining action.
            if (activity.PersonIsSignedUp)
            {
                registerButton.SetLabelText(activity.PersonSignUpText.ToUpper(), Android.Graphics.Color.ParseColor("#69D230"));
                registerButton.SetIcon(Resource.Drawable.activity_registered_icon);
                unregisterButton.SetLabelText(activity.PersonUnRegisterText.ToUpper(), Android.Graphics.Color.ParseColor("#A7A7A7"));
                unregisterButton.SetIcon(Resource.Drawable.activity_unregister_icon);
                registerButton.Disable();
            }
            else if (activity.PersonIsUnRegistered)
            {
                // Withdrawn: the withdraw label turns red and the withdraw button is disabled, so
                // signing up again is the remaining action.
                registerButton.SetLabelText(activity.PersonSignUpText.ToUpper(), Android.Graphics.Color.ParseColor("#A7A7A7"));
                registerButton.SetIcon(Resource.Drawable.club_task_accepted_dark_24889x);
                unregisterButton.SetLabelText(activity.PersonUnRegisterText.ToUpper(), Android.Graphics.Color.ParseColor("#FB2E2E"));
                unregisterButton.SetIcon(Resource.Drawable.activity_registered_icon);
                unregisterButton.Disable();
            }
            else
            {
                // Neither state: both buttons stay as the caller left them, and the register label
                // is a fixed Sign Up instead of PersonSignUpText.
                registerButton.SetLabelText("Sign Up", Android.Graphics.Color.ParseColor("#A7A7A7"));
                registerButton.SetIcon(Resource.Drawable.club_task_accepted_dark_24889x);
                unregisterButton.SetLabelText(activity.PersonUnRegisterText.ToUpper(), Android.Graphics.Color.ParseColor("#A7A7A7"));
                unregisterButton.SetIcon(Resource.Drawable.activity_unregister_icon);
            }

            // When status changes are closed, only the still-enabled buttons are hidden, and a
            // disabled button stays visible to show the current state. For example, signed up and
            // closed keeps the green disabled register button and hides withdraw, while neither
            // state hides both.
            if (!activity.IsChangeStatusOpen)
            {
                if (registerButton.Enabled)
                    registerButton.Gone();

                if (unregisterButton.Enabled)
                    unregisterButton.Gone();
            }
        }

        /// <summary>
        /// Binds each task to clubTasksListView_item and forwards button clicks to the activity;
        /// the context must be a ClubTasksListActivity, since it is cast to one for control ids,
        /// section titles and callbacks.
        /// </summary>
        public class ListAdapter : ArrayAdapter<ClubTaskDTO>
        {
            private readonly Context context;

            public List<ClubTaskDTO> Items { get; set; }

            public ListAdapter(Context context, List<ClubTaskDTO> items) : base(context, Android.Resource.Layout.SimpleListItem1, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View itemView = null;
                ActivityButton participantsButton, registerButton, unregisterButton;

                // Click handlers, the logo and its label are added only when a row is inflated, so
                // a recycled row never gains a second handler or logo; RowIndex, set on every
                // bind, tells the shared handlers which row was tapped.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    itemView = inflater.Inflate(Resource.Layout.clubTasksListView_item, parent, false);

                    #region Cell setups
                    participantsButton = itemView.FindViewById<ActivityButton>(Resource.Id.position_button);
                    registerButton = itemView.FindViewById<ActivityButton>(Resource.Id.register_button);
                    unregisterButton = itemView.FindViewById<ActivityButton>(Resource.Id.unregister_button);
                    LinearLayout logoLayout = itemView.FindViewById<LinearLayout>(Resource.Id.logoLayout);


                    participantsButton.Render();
                    participantsButton.Click += HandleParticipantButtonClicked;
                    registerButton.Render();
                    registerButton.Click += HandleRegisterButtonClicked;
                    unregisterButton.Render();
                    unregisterButton.Click += HandleUnregisterButtonClicked;

                    //Add logo
                    var img = new ImageView(context);
                    // A generated id lets the label below be positioned under this image with the
                    // Below rule.
                    img.Id = ((ClubTasksListActivity)context).NextControlId();
                    img.LayoutParameters = new RelativeLayout.LayoutParams(28.Pixels(), 28.Pixels());
                    var lp = img.LayoutParameters as RelativeLayout.LayoutParams;
                    lp.AddRule(LayoutRules.CenterHorizontal);
                    img.SetImageResource(Resource.Drawable.club_tasks_black_5_38379x);
                    img.SetScaleType(ImageView.ScaleType.CenterInside);
                    img.Alpha = 0.34f;
                    logoLayout.AddView(img);

                    //Add label
                    var txtView = new TextView(Context);
                    txtView.Gravity = GravityFlags.CenterHorizontal;
                    txtView.SetTextColor(new Android.Graphics.Color(167, 167, 167));
                    txtView.SetTextSize(Android.Util.ComplexUnitType.Sp, 8);
                    txtView.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

                    txtView.SetPadding(0, 1.ToPixels(), 0, 0);
                    var params2 = txtView.LayoutParameters as RelativeLayout.LayoutParams;
                    params2.AddRule(LayoutRules.CenterHorizontal);
                    params2.AddRule(LayoutRules.Below, img.Id);
                    txtView.Text = "Ansvarlig".ToUpper();
                    logoLayout.AddView(txtView);

                    #endregion
                }
                else
                    itemView = convertView;

                ClubTaskDTO activity = Items[position];

                #region Setup cells

                //ListViewSectionHeader
                itemView.FindViewById<RelativeLayout>(Resource.Id.listViewSectionHeaderTitleContainer).Gone();

                if (activity.IsFirstInSection)
                {
                    itemView.FindViewById<RelativeLayout>(Resource.Id.listViewSectionHeaderTitleContainer).Visibility = ViewStates.Visible;
                    // SectionIndex must be a valid index into the titles captured with this
                    // adapter; HeaderColor is parsed as a colour string for the header background.
                    itemView.FindViewById<TextView>(Resource.Id.listViewSectionHeaderTitle).Text = ((ClubTasksListActivity)context).myActivitiesListViewSectionHeaderTitles[activity.SectionIndex];
                    itemView.FindViewById<RelativeLayout>(Resource.Id.listViewSectionHeaderTitleContainer).SetBackgroundColor(new Android.Graphics.Color((int)Android.Graphics.Color.ParseColor(activity.HeaderColor)));
                }

                itemView.FindViewById<TextView>(Resource.Id.clubTask_title).Text = activity.Name;
                itemView.FindViewById<TextView>(Resource.Id.clubTask_club).Text = activity.ClubName;
                // The volunteer line is shown only when its text has visible characters; otherwise
                // it is removed from the layout with Gone.
                if (activity.PersonsWantedText.HasVisibleCharacters())
                {
                    itemView.FindViewById<TextView>(Resource.Id.clubTask_numberOfVolunteers).Text = activity.PersonsWantedText;
                    itemView.FindViewById<TextView>(Resource.Id.clubTask_numberOfVolunteers).Visible();
                }
                else
                    itemView.FindViewById<TextView>(Resource.Id.clubTask_numberOfVolunteers).Gone();

                itemView.FindViewById<TextView>(Resource.Id.clubTask_periode).Text = activity.HoursText;
                itemView.FindViewById<TextView>(Resource.Id.clubTask_addess).Text = activity.ShortDescription;

                participantsButton = itemView.FindViewById<ActivityButton>(Resource.Id.position_button);
                registerButton = itemView.FindViewById<ActivityButton>(Resource.Id.register_button);
                unregisterButton = itemView.FindViewById<ActivityButton>(Resource.Id.unregister_button);
                participantsButton.SetLabelText("Deltagere", Android.Graphics.Color.Black);
                participantsButton.SetBtnText(activity.SignUpCount.ToString());
                // Both buttons are reset to enabled and visible before ShowSignUpState, because
                // that method only disables or hides them and a recycled row may carry an earlier
                // row's state.
                registerButton.Enable();
                unregisterButton.Enable();
                registerButton.Visible();
                unregisterButton.Visible();
                participantsButton.RowIndex = position;
                registerButton.RowIndex = position;
                unregisterButton.RowIndex = position;

                var participantsLayout = itemView.FindViewById<LinearLayout>(Resource.Id.logoLayout);
                // The logo and its Ansvarlig label appear only for tasks with IsResponsible set.
                participantsLayout.Visibility = !activity.IsResponsible ? ViewStates.Gone : ViewStates.Visible;

                ShowSignUpState(activity, registerButton, unregisterButton);

                #endregion

                return itemView;
            }

            /// <summary>
            /// Each handler takes the row from the sender's RowIndex and calls the matching
            /// activity method, reaching the activity through the adapter's Context.
            /// </summary>
            private void HandleParticipantButtonClicked(object sender, EventArgs e)
            {
                var ctl = Context as ClubTasksListActivity;

                var btn = (ActivityButton)sender;
                ctl.HandlePlaceButtonClick(btn.RowIndex);
            }

            private void HandleRegisterButtonClicked(object sender, EventArgs e)
            {
                var ctx = Context as ClubTasksListActivity;
                var activityButton = (ActivityButton)sender;
                ctx.HandleRegisterButtonClicked(activityButton.RowIndex);
            }

            private void HandleUnregisterButtonClicked(object sender, EventArgs e)
            {
                var ctx = Context as ClubTasksListActivity;
                var activityButton = (ActivityButton)sender;
                ctx.HandleUnregisterButtonClicked(activityButton.RowIndex);
            }
        }
    }
}
