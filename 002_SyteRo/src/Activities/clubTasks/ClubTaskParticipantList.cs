/*
 * Shows who has signed up for one club task as a rounded two-column list of name and status, with
 * an optional comment under each row. The task is read from ClubTask on the view model that Global
 * hands out when the screen is constructed. The list screen sets that property before starting
 * this one, and no intent extra carries it. Each resume reads the task again. With no task or no
 * persons a status text is added; otherwise the list is built once, its adapter is replaced on
 * later resumes, and a page view is tracked.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using TalreLio;
using TalreLio.ViewModel;
using SyteRo.Activities.Base;
using SyteRo.CustomUIControl;
using SyteRo.Classes;
using TalreLio.DAL.WebService.AppService.DTO;
using Android.Widget;
using SyteRo.Helper;
using Java.Text;
using Android.Views;
using AlreTor.Analytics.Core;

namespace SyteRo.Activities.clubTasks
{
    [Activity(Label = "ClubTaskParticipantList", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ClubTaskParticipantList : BaseReactiveActivity
    {
        /// <summary>
        /// Assigned once in the constructor; OnResume reads ClubTask from it every time, so a task
        /// set while this screen was paused shows on return.
        /// </summary>
        private readonly JALLALIXActivityViewModel viewModel;
        private ExtendedListView personsListView;
        private RelativeLayout personsView;

        public ClubTaskParticipantList()
        {
            viewModel = Global.GetJALLALIXActivityViewModel();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // UpdateView adds every message and list into tn, so it has to be set here before
            // OnResume runs.
            tn = MainView;

            HideBottomBar();
            SetupNavigationBar();

            SetTitle("Deltagere");

        }

        protected override void OnResume()
        {
            base.OnResume();

            UpdateView();

            GATrack();
        }

        /// <summary>
        /// Any exception is swallowed, including the NullReferenceException from reading ClubId
        /// when ClubTask is null, so tracking cannot stop the resume.
        /// </summary>
        private void GATrack()
        {
            try
            {
                string caseName = "ClubTasks/Participants";

                AppAnalyticsTracker.TrackPageView(caseName,
                    new AnalyticsTrackingParameter("ClubTasksID", viewModel.ClubTask.ClubId));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A null task and an empty person list give the same message; Persons is only read once
        /// ClubTask is known to be non-null.
        /// </summary>
        public void UpdateView()
        {
            if (viewModel.ClubTask == null)
                ShowMessage(TXT.Get("activities_nopersons"));
            else if (viewModel.ClubTask.Persons.NullOrEmpty())
                ShowMessage(TXT.Get("activities_nopersons"));
            else
                ShowPersons();
        }

        private void ShowMessage(string text)
        {
            tn.AddView(UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, text));
        }

        private void ShowPersons()
        {
            if (personsListView == null)
            {
                // Weights 2 and 1 over a sum of 3 give the name column two thirds of the width and
                // the status column one third; both labels get 10 dp of padding converted to
                // pixels.
                personsView = UIHelper.ListViewFactory.CreateRoundedExtended(this, GlobalUI.Instance.BaseSideMargin, new[] { "Deltager", "Status" }, new[] { GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Left | GravityFlags.CenterVertical }, new[] { DisplayHelper.GetPixelsFromDips(10), DisplayHelper.GetPixelsFromDips(10) }, new[] { 2f, 1f }, labelContainerWeightSum: 3, listView: out personsListView);
                personsListView.ScrollingCacheEnabled = false; //Prevent double scrolling 
                tn.AddView(personsView);

                //Assign the adapter to the ListView
                personsListView.Adapter = new ListAdapter(this, viewModel.ClubTask.Persons);
            }
            else
            {
                // On later resumes the view already sits in tn, so only a new adapter over the
                // current Persons list is assigned.
                personsListView.Adapter = new ListAdapter(this, viewModel.ClubTask.Persons);
            }
        }

        /// <summary>
        /// Binds each ClubTaskPersonDTO to the clubTasksParticipant_item layout; SimpleListItem1
        /// goes to the base constructor, but GetView inflates its own layout.
        /// </summary>
        public class ListAdapter : ArrayAdapter<ClubTaskPersonDTO>
        {
            private readonly Context context;

            public System.Collections.Generic.List<ClubTaskPersonDTO> Items { get; set; }

            public ListAdapter(Context context, System.Collections.Generic.List<ClubTaskPersonDTO> items) : base(context, Android.Resource.Layout.SimpleListItem1, items)
            {
                this.context = context;
                Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View itemView = null;

                // A recycled row is reused as it is; the name, status and comment fields below are
                // all rewritten, so nothing from its previous person stays.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    itemView = inflater.Inflate(Resource.Layout.clubTasksParticipant_item, parent, false);
                }
                else
                    itemView = convertView;

                ClubTaskPersonDTO item = Items[position];

                itemView.FindViewById<TextView>(Resource.Id.person).Text = Items[position].FullName;
                itemView.FindViewById<TextView>(Resource.Id.status).Text = Items[position].StatusName;

                // The comment block is set to Gone for a null, empty or whitespace comment, so a
                // recycled row that showed a comment does not keep showing it.
                if (!item.Comment.IsNullEmptyOrWhiteSpace())
                {
                    itemView.FindViewById<TextView>(Resource.Id.notice).Text = item.Comment;
                    itemView.FindViewById<LinearLayout>(Resource.Id.commentLayout).Visibility = ViewStates.Visible;
                }
                else 
                    itemView.FindViewById<LinearLayout>(Resource.Id.commentLayout).Visibility = ViewStates.Gone;
                
                return itemView;
            }
        }
    }
}
