/*
 * Lists the tasks of the activity in the shared view model, grouped under section headers, and
 * lets the user sign up or change status through a dialog. OnCreate registers two view-model
 * observers: IsBusy drives the spinner HUD, and ActivityTasks redraws the list. It also reads a
 * ReloadList flag from the intent. Each OnResume hides the current list and runs GetActivityTasks
 * with the activity id and that flag, and a new ActivityTasks value then flows through
 * HandleActivitiesChanged into ShowTasks. Row buttons report their position back to the activity,
 * and ShowDialog turns the dialog's answer into an UpdateActivityTaskStatus call.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using SyteRo.Activities.Base;
using SyteRo.Activities.JALLALIXActivity.DialogContent;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;

namespace SyteRo.Activities.JALLALIXActivity
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    [Activity(Label = "TaskListActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TaskListActivity : BaseReactiveActivity, IViewFor<JALLALIXActivityViewModel>
    {
        public JALLALIXActivityViewModel ViewModel { get; set; }
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (JALLALIXActivityViewModel)value; }
        }
        Android.Widget.RelativeLayout taskView;
        ExtendedListView taskListView;

        JALLALIXActivityDialog<TaskStatusDialog> taskStatusDialog;
        /// <summary>
        /// Taken from the optional "ReloadList" intent extra in OnCreate (false when absent) and
        /// passed as the second tuple item on every load.
        /// </summary>
        bool reloadList;
        // The page container of the base layout.
        RelativeLayout backgroundRelativeLayout => MainView;

        public TaskListActivity()
        {
            ViewModel = Global.GetJALLALIXActivityViewModel();
        }

        protected override void SetupRXValueObservables()
        {
            // Returns early when subscriptions are already held, so repeated calls do not add a
            // second set.
            if (valueObservables.NotNullAndAny()) return;

            // SynchronizationContext.Current is captured when this method runs, so the HUD calls
            // run on that context (the UI thread when called from OnCreate).
            valueObservables.Add(ViewModel
                                .WhenAnyValue(x => x.IsBusy)
                                .ObserveOn(SynchronizationContext.Current)
                                .Subscribe(busy =>
                                {
                                    if (busy)
                                    {
                                        this.ShowSpinnerHud();
                                    }
                                    else
                                    {
                                        this.DismissHud();
                                    }
                                }));

            // SkipWhile drops only leading nulls. A null that arrives after a list still reaches
            // HandleActivitiesChanged, which then shows the no-tasks message.
            valueObservables.Add(ViewModel
                                .WhenAnyValue(vm => vm.ActivityTasks)
                                .SkipWhile(x => x == null)
                                .Subscribe(x =>
                                {
                                    HandleActivitiesChanged();
                                }));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HideBottomBar();
            SetupNavigationBar(true, true, false);
            SetTitle("Opgaver");

            SetupRXValueObservables();

            // GetBoolean is read only when the extra exists; otherwise the load does not force a
            // reload.
            if (Intent.HasExtra("ReloadList"))
            {
                reloadList = Intent.Extras.GetBoolean("ReloadList");
            }
            else
            {
                reloadList = false;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The old message and list are cleared before loading; HandleActivitiesChanged shows
            // one of them again once tasks arrive.
            RemoveNoResultMessage();
            taskView?.Gone();
            // Requires ViewModel.Activity to be set. Execute returns an observable that is
            // subscribed here so the command runs; the screen is redrawn from the ActivityTasks
            // observer, not from this call.
            ViewModel.GetActivityTasks.Execute(new Tuple<int, bool>(ViewModel.Activity.Id, reloadList)).Subscribe();
            GATrack();
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.DismissHud();
            UnsubscribeValueObservables();
        }

        void HandleActivitiesChanged()
        {
            if (ViewModel.Activity == null)
            {
                ShowNoResultMessage(TXT.Get("activities_notasks"));
                return;
            }
            else if (ViewModel.ActivityTasks.NullOrEmpty())
            {
                ShowNoResultMessage(TXT.Get("activities_notasks"));
                return;
            }

            ShowTasks();
        }

        /// <summary>
        /// Created once with no column headers, gravities, paddings or weights. Later calls make
        /// the list visible again, since OnResume hides it, and bind a fresh adapter.
        /// </summary>
        void ShowTasks()
        {
            if (taskListView == null)
            {
                taskView = UIHelper.ListViewFactory.CreateRoundedExtended(this,
                                                                          GlobalUI.Instance.BaseSideMargin,
                                                                          null,
                                                                          null,
                                                                          null,
                                                                          null,
                                                                          0,
                                                                          out taskListView);
                taskListView.ScrollingCacheEnabled = false;

                backgroundRelativeLayout.AddView(taskView);

                taskListView.Adapter = new ListAdapter(this, ViewModel.ActivityTasks.Flatten());
            }
            else
            {
                taskView.Visible();
                taskListView.Adapter = new ListAdapter(this, ViewModel.ActivityTasks.Flatten());
            }
        }

        /// <summary>
        /// The row index is the adapter position. It matches Flatten() only while ActivityTasks is
        /// unchanged since the adapter was bound.
        /// </summary>
        void HandleChangeStatusButtonClick(int rowIndex)
        {
            var selectedRow = ViewModel.ActivityTasks.Flatten()[rowIndex];
            ShowDialog(selectedRow);
        }
        /// <summary>
        /// Same flow as a status change: both buttons open the same dialog for the row.
        /// </summary>
        void HandleSignupButtonClick(int rowIndex)
        {
            var selectedRow = ViewModel.ActivityTasks.Flatten()[rowIndex];
            ShowDialog(selectedRow);
        }

        /// <summary>
        /// The dialog callback gives register, unregister and comment. Both true shows an error
        /// alert. Exactly one true maps to status 1 for register or 2 for unregister. Neither true
        /// does nothing.
        /// </summary>
        void ShowDialog(JALLALIXActivityTaskPersonDTO tp)
        {
            taskStatusDialog = new JALLALIXActivityDialog<TaskStatusDialog>(this, "Opgave", new TaskStatusDialog(this, tp, (register, unregister, comment) =>
            {
                taskStatusDialog.Dismiss();

                // On bools, & and | give the same results as && and ||; both sides are simply
                // always evaluated.
                if (register & unregister)
                {
                    this.ShowAlertDialog("Der opstod desværre en fejl under tilføjelse af opgaven. Prøv venligst igen.", "Fejl");
                }
                else if (register | unregister)
                {
                    // Example: register=true and unregister=false gives statusId 1; register=false
                    // and unregister=true gives 2.
                    var statusId = register ? 1 : 2;
                    var personId = UserAccount.GetPersonId();
                    var userId = UserAccount.GetUserId();
                    int? personStatusId = null;
                    // The row's ActivityTaskPersonId is passed only when the row belongs to the
                    // signed-in person. For another person's row or an empty row it stays null.
                    if (tp.PersonId != null && tp.PersonId == personId)
                    {
                        personStatusId = tp.ActivityTaskPersonId;
                    }

                    // An update is sent only when the status or the comment differs. A row with no
                    // status differs from any status picked.
                    if (tp == null || tp.StatusId != statusId || (tp.Comment != comment))
                    {
                        // Tuple order: task id, activity id, status id, person id, user id,
                        // comment, and the optional row id from above.
                        ViewModel.UpdateActivityTaskStatus.Execute(new Tuple<int, int, int, int, int, string, int?>(tp.ActivityTaskId, ViewModel.Activity.Id, statusId, personId, userId, comment, personStatusId)).Subscribe();
                    }
                }
            }));
            taskStatusDialog.Show();
        }

        public class ListAdapter : ArrayAdapter<JALLALIXActivityTaskPersonDTO>
        {
            /// <summary>
            /// The list this adapter indexes by position in GetView.
            /// </summary>
            public List<JALLALIXActivityTaskPersonDTO> Items;
            readonly Context context;

            public ListAdapter(Context context, List<JALLALIXActivityTaskPersonDTO> items) : base(context, Resource.Drawable.rounded_extended_listview_background, items)
            {
                this.context = context;
                Items = items;
            }

            /// <summary>
            /// Touch handlers are attached only when a row is inflated, so each view gets exactly
            /// one pair. They read the row from Tag at touch time, and Tag is rewritten on every
            /// bind, so a reused view reports its current position.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.activitytask_list_item, parent, false);
                    var btnSignup = view.FindViewById<TextView>(Resource.Id.btnSignupRow);
                    btnSignup.Touch += (object sender, View.TouchEventArgs e) =>
                    {
                        switch (e.Event.Action)
                        {
                            // Down dims the button to 0.45 alpha as press feedback; Up restores
                            // full alpha and then triggers the action.
                            case MotionEventActions.Down:
                                btnSignup.SetAlpha(0.45f);
                                break;
                            case MotionEventActions.Up:
                                btnSignup.SetAlpha(1.0f);
                                (Context as TaskListActivity).HandleSignupButtonClick((int)btnSignup.Tag);
                                break;
                        }
                    };

                    var btnChangeStatus = view.FindViewById<TextView>(Resource.Id.btnChangeStatus);
                    btnChangeStatus.Touch += (object sender, View.TouchEventArgs e) =>
                    {
                        switch (e.Event.Action)
                        {
                            // Same press feedback as the signup button, routed to the
                            // change-status handler.
                            case MotionEventActions.Down:
                                btnChangeStatus.SetAlpha(0.45f);
                                break;
                            case MotionEventActions.Up:
                                btnChangeStatus.SetAlpha(1.0f);
                                (Context as TaskListActivity).HandleChangeStatusButtonClick((int)btnChangeStatus.Tag);
                                break;
                        }
                    };
                }
                else
                {
                    view = convertView;
                }

                // All later steps set visibility in both branches wherever they can, so a reused
                // row is fully redrawn for this item.
                var dto = Items[position];
                view.FindViewById<TextView>(Resource.Id.btnSignupRow).Tag = position;
                view.FindViewById<TextView>(Resource.Id.btnChangeStatus).Tag = position;

                var topLine = view.FindViewById<LinearLayout>(Resource.Id.activityviewTaskPersonContainer);
                var bottomLine = view.FindViewById<LinearLayout>(Resource.Id.bottomline);

                // Header and button visibility are set on every bind, so recycled views do not
                // keep state from an earlier row.
                if (dto.IsFirstInSection)
                {
                    view.FindViewById<LinearLayout>(Resource.Id.taskHeaderContainer).Visibility = ViewStates.Visible;
                    view.FindViewById<TextView>(Resource.Id.taskHeading).Text = dto.Name;

                    if (!dto.Description.IsNullEmptyOrWhiteSpace())
                    {
                        view.FindViewById<TextView>(Resource.Id.taskSubHeading).Text = dto.Description;
                        view.FindViewById<LinearLayout>(Resource.Id.taskSubHeadingContainer).Visibility = ViewStates.Visible;
                        view.FindViewById<LinearLayout>(Resource.Id.taskTextContainer).LayoutParameters.Height = 22.Pixels();
                    }
                    else
                    {
                        view.FindViewById<LinearLayout>(Resource.Id.taskSubHeadingContainer).Visibility = ViewStates.Gone;
                    }

                    // The signup button shows only when the section allows signup in its header
                    // and the current person is signed up to the activity itself.
                    if (!dto.ShowSignupInHeader || !(context as TaskListActivity).ViewModel.Activity.PersonIsSignedup)
                    {
                        view.FindViewById<TextView>(Resource.Id.btnSignupRow).Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        view.FindViewById<TextView>(Resource.Id.btnSignupRow).Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    view.FindViewById<LinearLayout>(Resource.Id.taskHeaderContainer).Visibility = ViewStates.Gone;
                }

                // A row with a person id above zero shows that person's details and both divider
                // lines. An empty row shows only the top line.
                if (dto.PersonId != null && dto.PersonId > 0)
                {
                    var statusIcon = view.FindViewById<ImageView>(Resource.Id.activityviewTaskPersonStatusIcon);
                    topLine.Visibility = ViewStates.Visible;
                    bottomLine.Visibility = ViewStates.Visible;

                    view.FindViewById<TextView>(Resource.Id.activityviewTaskPersonName).Text = dto.FullName;
                    // Rows with a person must carry a SignupTime, since Value is read without a
                    // check.
                    view.FindViewById<TextView>(Resource.Id.activityviewTaskPersonLastUpdate).Text = dto.SignupTime.Value.ToRelativeFuzzyTime(true);
                    if (!dto.Comment.IsNullEmptyOrWhiteSpace())
                    {
                        view.FindViewById<TextView>(Resource.Id.activityviewTaskPersonComment).Text = dto.Comment;
                        view.FindViewById<LinearLayout>(Resource.Id.statusCommentLayout).Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        view.FindViewById<LinearLayout>(Resource.Id.statusCommentLayout).Visibility = ViewStates.Gone;
                    }

                    // The status icon is chosen from the two flags: signed up or unregistered.
                    if (dto.PersonIsSignedup)
                    {
                        statusIcon.SetImageResource(Resource.Drawable.activitytask_status_signedup);
                    }
                    else if (dto.PersonIsUnRegistered)
                    {
                        statusIcon.SetImageResource(Resource.Drawable.activitytask_status_unregistered);
                    }

                    // Change-status needs all three: the task is open for changes, this person may
                    // change it, and the person is signed up to the activity.
                    if (!dto.IsChangeStatusOpen || !dto.PersonCanChangeStatus || !(context as TaskListActivity).ViewModel.Activity.PersonIsSignedup)
                    {
                        view.FindViewById<TextView>(Resource.Id.btnChangeStatus).Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        view.FindViewById<TextView>(Resource.Id.btnChangeStatus).Visibility = ViewStates.Visible;
                    }
                }
                else
                {
                    topLine.Visibility = ViewStates.Visible;
                    bottomLine.Visibility = ViewStates.Gone;
                }

                return view;
            }
        }

        /// <summary>
        /// Any exception, including a null Activity, is swallowed so tracking never breaks
        /// OnResume.
        /// </summary>
        void GATrack()
        {
            try
            {
                string screenWithName = "Activity/Tasks";
                AppAnalyticsTracker.TrackPageView(screenWithName, new AlreTor.Analytics.Core.AnalyticsTrackingParameter("ActivityId", ViewModel.Activity.Id));
            }
            catch (Exception)
            {
            }
        }
    }
}
