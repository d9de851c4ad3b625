/*
 * Shows the list of users a training is shared with and lets rows be removed through the
 * TrainingViewModel. OnCreate reads the training id and ownership flag from the intent, builds the
 * layout with Render and only then wires the Rx subscriptions, because UpdateView needs
 * sharesListView to exist. OnResume reloads the shares, and the IsBusy and TrainingShares
 * subscriptions turn the view model's state into a spinner and a refreshed list. Remove taps in a
 * row travel from the nested adapter back to the activity, which deletes using the share id stored
 * in the row's tag.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.Base;
using TalreLio.ViewModel;
using SyteRo;
using SyteRo.Classes;
using System;
using System.Reactive.Linq;
using System.Threading;
using ReactiveUI;
using Square.Picasso;
using System.Collections.Generic;
using ObservableExtensions = System.ObservableExtensions;
using TalreLio.DAL.WebService.AppService.DTO;
using SyteRo.Helper;
using SyteRo.CustomUIControl;
using TalreLio.DAL.SQLite.Entity;
using Android.Runtime;
using TalreLio;
using Android.Content;

namespace SyteRo.Activities.Planner.PlannerTrainingSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    [Activity(Label = "TraningSharedActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class TraningSharedActivity : BaseReactiveActivity, IViewFor<TrainingViewModel>
    {


        public TrainingViewModel ViewModel { get; set; }
        /// <summary>
        /// Explicit interface member so ReactiveUI can get or set the view model as an object; the
        /// setter's cast throws if any other type is assigned.
        /// </summary>
        object IViewFor.ViewModel
        {
            get
            {
                return ViewModel;
            }

            set
            {
                ViewModel = (TrainingViewModel)value;
            }
        }

        ListView sharesListView;
        RelativeLayout container;

        /// <summary>
        /// Stays 0 when the intent carries no TrainingId extra, and that 0 is then sent to both the
        /// fetch and the delete commands.
        /// </summary>
        int trainingId = 0;
        /// <summary>
        /// Controls whether the bar button that opens TrainingShareActivity is added; it is false
        /// unless the intent sets IsMine.
        /// </summary>
        bool isMine = false;

        private void SetUpRX()
        {

            // SynchronizationContext.Current is captured here, while OnCreate runs on the UI
            // thread, so the spinner and list updates run where views may be touched.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.IsBusy).ObserveOn(SynchronizationContext.Current)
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
                })
            );

            // SkipWhile drops only the leading nulls; once a non-null list has arrived, later
            // nulls pass through and UpdateView shows the empty message for them.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.TrainingShares).ObserveOn(SynchronizationContext.Current).SkipWhile(x => x == null).Subscribe(busy =>
            {
                UpdateView();

            })
            );

        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);


            SetContentView(Resource.Layout.Planner_Training_Shared_With);

            tn = FindViewById<RelativeLayout>(Resource.Id.topNav);

            FindViewById<ImageView>(Resource.Id.logoImage).LoadImageResource(this, Resource.Drawable.JALLALIXLogo);
            SetupNavigationBar(true);
            HideBottomBar();

            ViewModel = new TrainingViewModel()
            {
                UserId = UserAccount.GetUserId().ToString()
            };

            // Both extras are optional, so the fields keep their defaults when the caller omits
            // them.
            if (Intent.HasExtra("TrainingId"))
                trainingId = Intent.Extras.GetInt("TrainingId");
            if (Intent.HasExtra("IsMine"))
                isMine = Intent.Extras.GetBoolean("IsMine");

            if (isMine)
            {
                var globalUI = GlobalUI.Instance;
                var rightButton = new GradientButton(this, globalUI.NavigationBarButtonWidth, globalUI.NavigationBarButtonHeight, "Del", GradientButton.ButtonType.BarButton, GradientButton.ColorProfile.BarDarkGrayOrangeBorder, globalUI.BarButtonIconMargin, globalUI.BarButtonCornerRadius, true, new int[] { globalUI.NavigationBarButtonPaddingH, globalUI.NavigationBarButtonPaddingV, globalUI.NavigationBarButtonPaddingH, globalUI.NavigationBarButtonPaddingV });
                var lpRightButton = (rightButton.LayoutParameters as RelativeLayout.LayoutParams);
                lpRightButton.AddRule(LayoutRules.CenterVertical);
                lpRightButton.AddRule(LayoutRules.AlignParentRight);
                // The button only navigates to TrainingShareActivity; the new shares show up here
                // because OnResume reloads the list when this screen returns.
                rightButton.Click += (sender, e) =>
                {
                    this.HandleTrainingClicked();
                };
                var topBarContent = FindViewById<RelativeLayout>(Resource.Id.topbarContent);
                topBarContent.AddView(rightButton);
            }


            // Render must run before SetUpRX, since a TrainingShares value delivered during
            // subscription calls UpdateView, which uses sharesListView.
            Render();
            SetUpRX();


        }


        protected override void OnResume()
        {
            base.OnResume();
            // ReactiveUI command execution starts only when subscribed, so the bare Subscribe is
            // what triggers the fetch, and it runs again on every return to this screen.
            ViewModel.GetTrainingShares.Execute(trainingId).Subscribe();

        }

        public void HandleTrainingClicked()
        {
            Intent i = new Intent(this, typeof(TrainingShareActivity));
            i.PutExtra("TrainingId", trainingId);
            StartActivity(i);
        }

        public void Render()
        {

            // Size is the screen converted from dips to pixels, less Pixels(10); e.g. if the width
            // converts to 720 and Pixels(10) returns 20, the container is 700 wide, with
            // Pixels(10) margins on each side.
            var screenHeight = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Height) - AndroidViewExtensions.Pixels(10);
            var screenWidth = DisplayHelper.GetPixelsFromDips((int)DisplayHelper.ScreenSizeDips().Width) - AndroidViewExtensions.Pixels(10);

            container = new RelativeLayout(this);
            var lp = new RelativeLayout.LayoutParams(screenWidth, screenHeight);
            lp.LeftMargin = AndroidViewExtensions.Pixels(10);
            lp.RightMargin = AndroidViewExtensions.Pixels(10);
            lp.TopMargin = AndroidViewExtensions.Pixels(10);
            lp.BottomMargin = AndroidViewExtensions.Pixels(10);
            container.LayoutParameters = lp;
            container.SetMinimumHeight(screenHeight - AndroidViewExtensions.Pixels(150));
            container.Background = AndroidX.Core.Content.ContextCompat.GetDrawable(this, Resource.Drawable.round_corners_top_border);
            container.SetPadding(AndroidViewExtensions.Pixels(5), AndroidViewExtensions.Pixels(5), AndroidViewExtensions.Pixels(5), AndroidViewExtensions.Pixels(5));

            container.Id = NextControlId();
            // The container is placed in tn, the layout found by the topNav id in OnCreate.
            tn.AddView(container);

            RenderTable();
        }

        public void RenderTable()
        {

            // An adapter is attached only if shares are already loaded; otherwise the list stays
            // empty until UpdateView attaches one.
            sharesListView = UIHelper.ListViewFactory.Create(this);

            if (ViewModel.TrainingShares != null && ViewModel.TrainingShares.Count > 0)
                sharesListView.Adapter = new ListTrainingSharesAdapter(this, ViewModel.TrainingShares);

            container.AddView(sharesListView);
        }

        void UpdateView()
        {
            // Any earlier no-result message is removed first, so both branches below start from a
            // clean state.
            RemoveNoResultMessage();

            if (ViewModel.TrainingShares != null && ViewModel.TrainingShares.Count > 0)
            {
                sharesListView.Visibility = ViewStates.Visible;
                // A fresh adapter is built for each non-empty update instead of changing the items
                // of the old one.
                sharesListView.Adapter = new ListTrainingSharesAdapter(this, ViewModel.TrainingShares);
                return;
            }

            if (sharesListView != null)
            {
                sharesListView.Visibility = ViewStates.Gone;
                // A null or empty list hides the ListView and shows the fixed message in its
                // place.
                ShowNoResultMessage("Der er ingen hold tilgængelige");
            }

        }


        public class ListTrainingSharesAdapter : ArrayAdapter<TrainingShares>
        {
            readonly Context context;
            public List<TrainingShares> Items { get; set; }

            public ListTrainingSharesAdapter(Context context, List<TrainingShares> items)
                : base(context, Resource.Layout.Planner_Training_Shared_Row, items)
            {


                this.context = context;
                this.Items = items;

            }

            /// <summary>
            /// Recycled rows keep their click handler, because it is attached only when a row is
            /// inflated, but their name and tag are rewritten on every call so a reused view never
            /// keeps the previous position's share id.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;
                var item = Items[position];


                if (convertView == null)
                {
                    var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.Team_Details_AddPlayers_Row, parent, false);
                    view.FindViewById<TextView>(Resource.Id.removeField).Click += HandleRemoveFieldClick;
                }
                else
                {
                    view = convertView;
                }

                view.FindViewById<TextView>(Resource.Id.name).Text = item.FullName;

                // The tag is a Java dictionary because View.Tag holds Java objects; the delete
                // handler reads shareId back from it.
                var viewTag = new JavaDictionary<string, int>();
                viewTag["index"] = position;
                viewTag["shareId"] = item.Id.ToInt();
                view.Tag = viewTag;


                return view;

            }

            private void HandleRemoveFieldClick(object sender, EventArgs e)
            {
                // The removeField view's grandparent is taken as the row whose tag holds the share
                // id, so this depends on the row layout's nesting depth.
                var parent = ((sender as View).Parent.Parent as IViewParent);
                (context as TraningSharedActivity).HandleTableRowRemoveButtonClick(parent as View);
            }
        }

        private void HandleTableRowRemoveButtonClick(View rowView)
        {
            try
            {
                JavaDictionary<string, int> viewTag = (JavaDictionary<string, int>)rowView.Tag;
                // A share id of 0 is treated as having nothing to delete.
                if (viewTag["shareId"] == 0)
                    return;

                int shareId = viewTag["shareId"];

                // The command gets the share id as a string and the training id as an int.
                Tuple<string, int> tuple = new Tuple<string, int>(shareId.ToString(), trainingId);

                ViewModel.DeleteTrainingShare.Execute(tuple).Subscribe();
            }
            catch (Exception)
            {
                return;
            }

        }


        private void GATrack()
        {
            // Analytics errors are swallowed so page tracking cannot affect the screen.
            try
            {
                AppAnalyticsTracker.TrackPageView("Planner/Training/SharedWith", null);
            }
            catch (Exception)
            {
            }

        }
    }
}
