/*
 * Shows the standings table for one pool as a tab inside the pool screen, and opens a new pool
 * screen for a team when its row is tapped. The pool id comes from Global.Instance.Pool on first
 * creation, or from saved state after recreation, and a PositionViewModel for it is loaded
 * asynchronously. OnResume creates and loads the model, loads again while it has no items, or
 * renders items that arrived while paused. Model events are ignored outside OnResume to OnPause.
 * Render builds the list once and afterwards only swaps its adapter.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL;
using TalreLio.DAL.WebService.AppService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using System;
using System.Collections.Generic;

namespace SyteRo.Activities.Pool.TabBarSubViews
{
    [Activity(Label = "PositionActivity")]
    public class PositionActivity : BaseActivity
    {
        private PositionViewModel model;
        /// <summary>
        /// True only between OnResume and OnPause; model callbacks that arrive outside that window
        /// are dropped and picked up by the next OnResume.
        /// </summary>
        private bool active;
        private ListView listView;
        /// <summary>
        /// Set once Render has shown data; it stays false when the list is empty, so every resume
        /// retries Render.
        /// </summary>
        private bool rendered = false;
        private string poolId;

        protected override void OnCreate(Bundle bundle)
        {
            base.recoverFromSavedInstanceState = true;

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.TabPosition_Layout);

            this.contentLayout = FindViewById<RelativeLayout>(Resource.Id.contentLayout);
            
            // With a saved bundle, poolId is instead restored by RestoreSavedInstanceState.
            if (bundle == null)
            {
                this.poolId = Global.Instance.Pool.ID;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            HideProgress();

            this.active = false;
        }

        protected override void OnResume()
        {
            base.OnResume();

            this.active = true;

            // First resume: nothing exists yet, so create the model for poolId and start loading.
            if (this.model == null)
            {
                this.CreateModel();
                this.Load();
                return;
            }

            // The model has no items yet, so start a load.
            if (this.model.Items == null)
            {
                this.Load();
                return;
            }

            // Data arrived while paused, when HandleModelOnDataReady ignored it, so render it now.
            if (!this.rendered)
            {
                this.Render();
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // poolId is wrapped in SaveableData and stored as JSON under "saved_poolId", the key
            // RestoreSavedInstanceState reads.
            outState.PutString("saved_poolId", new SaveableData { poolId = this.poolId }.ToJson());
            base.OnSaveInstanceState(outState);
        }

        protected override void RestoreSavedInstanceState(Bundle savedInstanceState)
        {
            base.RestoreSavedInstanceState(savedInstanceState);
            // Reads back the pool id and creates a new model for it; the load itself starts from
            // OnResume.
            this.poolId = savedInstanceState.GetObjectFromJson<SaveableData>("saved_poolId").poolId;
            this.CreateModel();
        }

        /// <summary>
        /// Unwires the previous model first, so its late events no longer reach this activity. Any
        /// exception is swallowed, which leaves model as it was, possibly null.
        /// </summary>
        private void CreateModel()
        {
            try
            {
                if (this.model != null)
                {
                    this.UnwireModel();
                }

                this.model = new PositionViewModel(this.poolId);

                this.WireModel();
            }
            catch (Exception ) { }
        }

        private void WireModel()
        {
            this.model.OnDataReady += this.HandleModelOnDataReady;
            this.model.OnFailure += this.HandleModelOnFailure;
            // Both failure events share one handler, which shows the same message.
            this.model.OnServiceDataLoadFailure += this.HandleModelOnFailure;
        }

        private void UnwireModel()
        {
            this.model.OnDataReady -= this.HandleModelOnDataReady;
            this.model.OnFailure -= this.HandleModelOnFailure;
            this.model.OnServiceDataLoadFailure -= this.HandleModelOnFailure;
        }

        private void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            if (!this.active)
            {
                return;
            }

            // Render touches views, so it runs on the UI thread, after the progress indicator is
            // hidden.
            this.RunOnUiThread(() =>
            {
                this.HideProgress();
                this.Render();
            });
        }

        private void HandleModelOnFailure(object sender, ViewModelEventArgs e)
        {
            if (!this.active)
            {
                return;
            }

            this.RunOnUiThread(() =>
            {
                this.ShowNoResultMessage(Color.DarkGray, "Stilling kunne ikke hentes");
            });
        }

        /// <summary>
        /// Requires model to be set by CreateModel. Progress stays visible until
        /// HandleModelOnDataReady or OnPause hides it.
        /// </summary>
        public void Load()
        {
            this.ShowProgress(false);

            this.model.LoadServiceData();
        }

        private void Render()
        {
            // Empty standings show a message and return before rendered is set.
            if (this.model.Items.Count == 0)
            {
                this.ShowNoResultMessage(Color.DarkGray, "Stillling ikke tilgængelig");
                return;
            }

            // With a single pooled row, the sub header shows only the row name; otherwise it shows
            // the row and pool names.
            if (Global.Instance.SinglePooledRow)
            {
                this.SetupSubHeader(Global.Instance.Row.Name, Android.Views.GravityFlags.Left | Android.Views.GravityFlags.CenterVertical, 0, 0);
            }
            else
            {
                this.SetupSubHeader(Global.Instance.Row.Name, Global.Instance.Pool.Name, Android.Views.GravityFlags.Left | Android.Views.GravityFlags.CenterVertical, 0, 0);
            }
           
            // The list is built once; later renders only replace the adapter.
            if (this.listView == null)
            {
                string[] titles = new string[] { "", "Hold", "Kampe", "Mål", "Pts." };
                GravityFlags[] gravities = new GravityFlags[] { GravityFlags.Center, GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Center, GravityFlags.Center, GravityFlags.Center };
                int[] paddings = new int[] { 0, DisplayHelper.GetPixelsFromDips(15), DisplayHelper.GetPixelsFromDips(5), DisplayHelper.GetPixelsFromDips(5), DisplayHelper.GetPixelsFromDips(5) };
                // The column weights 8+47+15+15+15 sum to 100, the same total passed to
                // CreateRounded below.
                float[] weights = new float[] { 8f, 47f, 15f, 15f, 15f };

                RelativeLayout listLayout = UIHelper.ListViewFactory.CreateRounded(this, GlobalUI.Instance.BaseSideMargin, titles, gravities, paddings, weights, 100f, out this.listView, 11f);

                ((listLayout.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, 50000);

                ((listLayout.LayoutParameters as RelativeLayout.LayoutParams).TopMargin) = 0;

                this.listView.ScrollingCacheEnabled = false;

                this.contentLayout.AddView(listLayout);
            }

            this.listView.Adapter = new PositionListAdapter(this, this.model.Items, this);

            rendered = true;
        }

        /// <summary>
        /// Stores the tapped team in GlobalUI.Instance.TeamId and opens a new PoolActivity. That
        /// activity reads the id to choose team tracking names and to add the TeamId analytics
        /// parameter.
        /// </summary>
        public void HandleClick(string Id)
        {
            GlobalUI.Instance.TeamId = Id;

            var poolActivity = new Android.Content.Intent(this, typeof(PoolActivity));
            this.StartActivity(poolActivity);
        }

        private class SaveableData
        {
            public string poolId;
        }

        public class PositionListAdapter : ArrayAdapter<Position>
        {
            Context context;
            PositionActivity parentActivity;
            /// <summary>
            /// Maps each inflated row view to the Position it currently shows. Entries are
            /// overwritten when a view is reused, so it holds one entry per view.
            /// </summary>
            Dictionary<View, Position> boundItems = new Dictionary<View, Position>();

            public List<Position> Items { get; set; }

            public PositionListAdapter(Context context, List<Position> items, PositionActivity parentActivity) : base(context, Resource.Layout.ListViewPosition_Row, items)
            {
                this.context = context;
                this.Items = items;
                this.parentActivity = parentActivity;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;

                if (convertView == null)
                {
                    var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.ListViewPosition_Row, parent, false);
                    view.Click += delegate
                    {
                        this.parentActivity.HandleClick(this.boundItems[view].TeamID.ToString());
                    };
                }
                else
                {
                    view = convertView;
                }
                var pos = this.Items[position];

                // The click handler is added once per inflated row and reads the team bound to
                // that row here.
                this.boundItems[view] = pos;

                view.FindViewById<TextView>(Resource.Id.Position_ID).Text = pos.Priority;
                view.FindViewById<TextView>(Resource.Id.Position_Team_Name).Text = pos.SelectTeamName();
                view.FindViewById<TextView>(Resource.Id.Position_Match).Text = pos.GetMatchesPlayed().ToString();
                view.FindViewById<TextView>(Resource.Id.Position_Goal_Difference).Text = pos.GetGoalDiffText();
                view.FindViewById<TextView>(Resource.Id.Position_Point).Text = pos.Point;

                if (pos.LineAfter)
                {
                    // LineType must be a numeric string, or Int32.Parse throws. Only 1 (color
                    // line) and 2 (dash line) show a marker. Any other value leaves both markers
                    // hidden, including on a recycled row.
                    view.FindViewById<ImageView>(Resource.Id.Position_Line_After_Color).Visibility = ViewStates.Invisible;
                    view.FindViewById<ImageView>(Resource.Id.Position_Line_After_Dash).Visibility = ViewStates.Invisible;
                    switch (Int32.Parse(pos.LineType))
                    {
                        case 1:
                            view.FindViewById<ImageView>(Resource.Id.Position_Line_After_Color).Visibility = ViewStates.Visible;
                            break;

                        case 2:
                            view.FindViewById<ImageView>(Resource.Id.Position_Line_After_Dash).Visibility = ViewStates.Visible;
                            break;
                    }
                }
                else
                {
                    // With no line after this row, both markers are hidden, which clears any
                    // marker a reused view still shows.
                    view.FindViewById<ImageView>(Resource.Id.Position_Line_After_Color).Visibility = ViewStates.Invisible;
                    view.FindViewById<ImageView>(Resource.Id.Position_Line_After_Dash).Visibility = ViewStates.Invisible;
                }

                return view;
            }
        }
    }
}
