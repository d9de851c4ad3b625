using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using SyteRo.Activities.Base;
using SyteRo.Classes;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using ReactiveUI;

namespace SyteRo.Activities.clubTasks
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;

    /// <summary>
    /// One club task, passed by ClubTasksListActivity as JSON in the "ClubTask" extra, with sign-up,
    /// withdrawal and its participants. Shares the list's view model, whose reload after a status
    /// change brings the task's new state.
    /// </summary>
    [Activity(Label = "ClubTasksActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ClubTasksActivity : BaseReactiveActivity, IViewFor<JALLALIXActivityViewModel>
    {
        private ClubTaskDTO clubTask;
        private ActivityButton participantsButton, registerButton, unregisterButton;

        public JALLALIXActivityViewModel ViewModel { get; set; }
        object IViewFor.ViewModel { get { return ViewModel; } set { ViewModel = (JALLALIXActivityViewModel)value; } }

        public ClubTasksActivity()
        {
            ViewModel = Global.GetJALLALIXActivityViewModel();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ClubTaskLayout);

            FindViewById<ImageView>(Resource.Id.logo).LoadImageResource(this, Resource.Drawable.logo_playwithpassion);
            tn = FindViewById<RelativeLayout>(Resource.Id.pageContentContainer);
            HideBottomBar();
            SetupNavigationBar();
            SetTitle(TXT.Get("clubtask"));

            clubTask = new ClubTaskDTO().FromJson<ClubTaskDTO>(Intent.GetStringExtra("ClubTask"));

            participantsButton = FindViewById<ActivityButton>(Resource.Id.position_button);
            registerButton = FindViewById<ActivityButton>(Resource.Id.register_button);
            unregisterButton = FindViewById<ActivityButton>(Resource.Id.unregister_button);
            participantsButton.Render();
            registerButton.Render();
            unregisterButton.Render();
            participantsButton.Click += (sender, e) =>
            {
                ViewModel.ClubTask = clubTask;
                StartActivity(new Intent(this, typeof(ClubTaskParticipantList)));
            };
            registerButton.Click += (sender, e) => UpdateStatus(1);
            unregisterButton.Click += (sender, e) => UpdateStatus(2);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SetupRXValueObservables();
            UpdateView();
            GATrack();
        }

        private void GATrack()
        {
            try
            {
                AppAnalyticsTracker.TrackPageView("ClubTasks/ClubTask");
            }
            catch (Exception)
            {
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.DismissHud();
            UnsubscribeValueObservables();
        }

        protected override void SetupRXValueObservables()
        {
            if (valueObservables.NotNullAndAny())
                return;

            valueObservables.Add(ViewModel
                           .WhenAnyValue(x => x.IsBusy)
                           .ObserveOn(SynchronizationContext.Current)
                           .Subscribe(busy => busy.ShowHUD(this)));

            // UpdateClubTasks reloads the list; the task is taken from it again by its id.
            valueObservables.Add(ViewModel
                           .WhenAnyValue(vm => vm.ClubTasksActivities)
                           .Where(x => x != null && clubTask != null)
                           .ObserveOn(SynchronizationContext.Current)
                           .Subscribe(x =>
                           {
                               var reloaded = x.Flatten().FirstOrDefault(t => t.Id == clubTask.Id);
                               if (reloaded != null)
                               {
                                   clubTask = reloaded;
                                   UpdateView();
                               }
                           }));
        }

        private void UpdateStatus(int status)
        {
            // Status 1 signs up and 2 withdraws, as in ClubTasksListActivity.
            ViewModel.UpdateClubTasks.Execute(new Tuple<int, int, int, int, int>(clubTask.Id, status, clubTask.ClubTaskPersonId, UserAccount.GetPersonId(), UserAccount.GetUserId())).Subscribe();
        }

        private void UpdateView()
        {
            if (clubTask == null)
            {
                participantsButton.Gone();
                registerButton.Gone();
                unregisterButton.Gone();
                if (NoResultMessageText == null)
                {
                    NoResultMessageText = UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, TXT.Get("clubtask_notavailable"));
                    tn.AddView(NoResultMessageText);
                }
                return;
            }

            FindViewById<TextView>(Resource.Id.clubTask_title).Text = clubTask.Name;
            FindViewById<TextView>(Resource.Id.clubTask_club).Text = clubTask.ClubName;
            FindViewById<TextView>(Resource.Id.clubTask_numberOfVolunteers).Text = clubTask.PersonsWantedText;
            FindViewById<TextView>(Resource.Id.clubTask_numberOfVolunteers).Visibility = clubTask.PersonsWantedText.HasVisibleCharacters() ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<TextView>(Resource.Id.clubTask_periode).Text = clubTask.HoursText;
            FindViewById<TextView>(Resource.Id.clubTask_addess).Text = clubTask.ShortDescription;

            participantsButton.SetLabelText("Deltagere", Android.Graphics.Color.Black);
            participantsButton.SetBtnText(clubTask.SignUpCount.ToString());
            participantsButton.Visibility = clubTask.IsResponsible ? ViewStates.Visible : ViewStates.Gone;

            registerButton.Enable();
            unregisterButton.Enable();
            registerButton.Visible();
            unregisterButton.Visible();

            ClubTasksListActivity.ShowSignUpState(clubTask, registerButton, unregisterButton);
        }
    }
}
