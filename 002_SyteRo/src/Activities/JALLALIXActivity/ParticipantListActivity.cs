/*
 * Shows the participants of the activity held in the shared view model as a two-column list, or a
 * status message when there is nothing to show. The view model is fetched from Global once, in the
 * constructor. Each OnResume calls UpdateView and then sends a page view. UpdateView chooses
 * between ShowMessage and ShowPersons, which take turns placing a message view or the list in the
 * page container. The nested adapter binds each participant's name, status and optional comment
 * into a reused row layout.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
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
using System;
using System.Collections.Generic;

namespace SyteRo.Activities.JALLALIXActivity
{
    [Activity(Label = "ParticipantListActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ParticipantListActivity : BaseReactiveActivity
    {
        /// <summary>
        /// Read again on every resume, so changes made to its Activity before the screen comes back
        /// are shown.
        /// </summary>
        readonly JALLALIXActivityViewModel viewModel;
        ExtendedListView personsListView;
        RelativeLayout personsView;
        /// <summary>
        /// Null while the list is showing, because ShowPersons removes it and clears it.
        /// </summary>
        View messageView;
        // The page container of the base layout.
        RelativeLayout backgroundRelativeLayout => MainView;

        public ParticipantListActivity()
        {
            viewModel = Global.GetJALLALIXActivityViewModel();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            HideBottomBar();
            SetupNavigationBar(true, true, false);
            SetTitle("Deltagere");
        }

        protected override void OnResume()
        {
            base.OnResume();
            // GATrack reads viewModel.Activity.Id, so when Activity is null the tracking call
            // throws inside its own try and is ignored.
            UpdateView();
            GATrack();
        }

        public void UpdateView()
        {
            if (viewModel.Activity == null)
            {
                ShowMessage(TXT.Get("activities_nopersons"));
                return;
            }

            // Same message as for a missing activity, so both cases look alike to the user.
            if (viewModel.Activity.Persons.NullOrEmpty())
            {
                ShowMessage(TXT.Get("activities_nopersons"));
                return;
            }

            ShowPersons();
        }

        void ShowMessage(string text)
        {
            // Any earlier message view is removed first, so only one message view is shown at a time.
            if (messageView != null)
                backgroundRelativeLayout.RemoveView(messageView);
            messageView = UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, text);
            backgroundRelativeLayout.AddView(messageView);
        }

        void ShowPersons()
        {
            if (messageView != null)
            {
                backgroundRelativeLayout.RemoveView(messageView);
                messageView = null;
            }
            // The list is built and added to the container only once; later calls only bind a new
            // adapter.
            if (personsListView == null)
            {
                // Two header columns with weights 2 and 1, so the name column gets two thirds of
                // the width; both columns are left-aligned with 10 dp padding.
                personsView = UIHelper.ListViewFactory.CreateRoundedExtended(this,
                                                                             GlobalUI.Instance.BaseSideMargin,
                                                                             new string[] { "Deltager", "Status" },
                                                                             new[] { GravityFlags.CenterVertical | GravityFlags.Left, GravityFlags.CenterVertical | GravityFlags.Left },
                                                                             new int[] { DisplayHelper.GetPixelsFromDips(10), DisplayHelper.GetPixelsFromDips(10) },
                                                                             new float[] { 2, 1 },
                                                                             3,
                                                                             out personsListView);
                personsListView.ScrollingCacheEnabled = false;

                backgroundRelativeLayout.AddView(personsView);

                personsListView.Adapter = new ListAdapter(this, viewModel.Activity.Persons);
            }
            else
            {
                // A fresh adapter is bound on each call so the list reflects the current Persons
                // list.
                personsListView.Adapter = new ListAdapter(this, viewModel.Activity.Persons);
            }
        }

        public class ListAdapter : ArrayAdapter<JALLALIXActivityPersonDTO>
        {
            readonly Context context;

            public List<JALLALIXActivityPersonDTO> Items { get; set; }

            public ListAdapter(Context context, List<JALLALIXActivityPersonDTO> items) : base(context, Resource.Drawable.rounded_extended_listview_background, items)
            {
                this.context = context;
                Items = items;
            }

            /// <summary>
            /// Inflates a row only when no view is offered for reuse. Name and status are set on
            /// every bind, so a reused view never keeps an earlier row's text.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.participant_list_item, parent, false);
                }
                else
                {
                    view = convertView;
                }

                var dto = Items[position];
                view.FindViewById<TextView>(Resource.Id.ParticipantName).Text = Items[position].FullName;
                view.FindViewById<TextView>(Resource.Id.ParticipantStatus).Text = Items[position].StatusName;
                // The comment block appears only when the comment has non-whitespace text.
                if (!dto.Comment.IsNullEmptyOrWhiteSpace())
                {
                    view.FindViewById<TextView>(Resource.Id.ParticipantComment).Text = dto.Comment;
                    view.FindViewById<LinearLayout>(Resource.Id.statusCommentLayout).Visibility = ViewStates.Visible;
                }
                else
                {
                    // A row whose item has a comment sets this layout back to Visible.
                    view.FindViewById<LinearLayout>(Resource.Id.statusCommentLayout).Visibility = ViewStates.Gone;
                }

                return view;
            }
        }

        /// <summary>
        /// Any exception is swallowed, so tracking can never break OnResume.
        /// </summary>
        void GATrack()
        {
            try
            {
                string screenWithName = "Activity/Participants";
                AppAnalyticsTracker.TrackPageView(screenWithName, new AlreTor.Analytics.Core.AnalyticsTrackingParameter("ActivityId", viewModel.Activity.Id));
            }
            catch (Exception)
            {
            }
        }
    }
}
