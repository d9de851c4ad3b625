/*
 * Shows the match program for either a pool or a single team as a scrolling list, and opens a
 * match's detail screen when a row is tapped. OnCreate reads the team and pool ids from global
 * singletons, and OnResume creates a MatchProgramViewModel and starts a load. The model's ready
 * and failure events come back through handlers that act only while the activity is active, then
 * render the list or show a message on the UI thread. In team mode a subheader button switches
 * between the team and pool programs by rebuilding the model and reloading. Loaded items are
 * stored as JSON in the saved state so a recreated activity can render without loading again.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.Utils;
using TalreLio.ViewModel;
using Newtonsoft.Json;
using ReactiveUI;

namespace SyteRo.Activities.Pool.TabBarSubViews
{
    using MatchProgram = TalreLio.DAL.WebService.AppService.DTO.MatchProgram;
    [Activity(Label = "PoolMatchProgramActivity")]
    public class PoolMatchProgramActivity : BaseActivity
    {
        /// <summary>
        /// Replaced on every reload by CreateModel. Its Items list is what the adapter shows and
        /// what gets saved in the instance state.
        /// </summary>
        MatchProgramViewModel model;
        MatchInfoViewModel matchModel;
        /// <summary>
        /// Stays null when reading the global pool throws in OnCreate.
        /// </summary>
        string poolId;

        /// <summary>
        /// isTeam starts true only when a non-blank team id was set globally, and the mode toggle
        /// flips it afterwards.
        /// </summary>
        string teamId;
        bool isTeam;
        /// <summary>
        /// Set in OnResume and cleared in OnPause, so model callbacks that arrive while paused are
        /// dropped.
        /// </summary>
        bool active;

        public class MatchProgramListAdapter : ArrayAdapter<MatchProgram>
        {
            Context context;
            public List<MatchProgram> Items { get; set; }

            /// <summary>
            /// GetView is overridden below, so rows are built from row_pool_match_programitem
            /// rather than the layout passed to the base constructor.
            /// </summary>
            public MatchProgramListAdapter(Context context, List<MatchProgram> items) : base(context, Resource.Layout.row_menu_item, items)
            {
                this.context = context;
                this.Items = items;
            }

            /// <summary>
            /// Reuses convertView when Android supplies a recycled row, and inflates a new row only
            /// otherwise.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = null;

                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.row_pool_match_programitem, parent, false);
                }
                else
                {
                    view = convertView;
                }
                // The adapter only copies the precomputed DisplayText1, DisplayText2 and
                // DisplayScoreText into the row; Render fills those fields.
                MatchProgram item = Items[position];
                var textMatchInfoView = view.FindViewById<TextView>(Resource.Id.textPoolMatchProgramItemTitle);
                textMatchInfoView.Text = item.DisplayText1;
                var dateTimeItem = view.FindViewById<TextView>(Resource.Id.textPoolMatchProgramItemSubTitle);
                dateTimeItem.Text = item.DisplayText2;
                var sex = view.FindViewById<TextView>(Resource.Id.textPoolMatchProgramItemSex);
                sex.Text = item.DisplayScoreText;
                return view;
            }
        }

        ListView listView;
        /// <summary>
        /// Becomes true only at the end of a Render that had items, and OnResume uses it to avoid
        /// rendering twice.
        /// </summary>
        bool rendered;
        GradientButton matchProgramModeToggleButton;
        string matchID;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.PoolTabBarSubView_MatchProgram);
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.rootLayout);

            this.teamId = GlobalUI.Instance.TeamId;
            this.isTeam = !teamId.IsNullEmptyOrWhiteSpace();
            // If the global pool is missing, the exception is swallowed and poolId stays null.
            try { this.poolId = Global.Instance.Pool.ID; } catch(Exception ex) { }

        }

        protected override void OnPause()
        {
            base.OnPause();

            HideProgress();
            active = false;
        }

        /// <summary>
        /// There are three cases: no model (first start) creates one and loads; a model without
        /// items loads again; a model with items, as after a restore, only renders if it has not
        /// rendered yet.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            active = true;

            if (this.model == null)
            {
                CreateModel();
                Load();
            }
            else if (model.Items == null)
            {
                Load();
            }
            else
            {
                if (!rendered)
                    Render();
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Saves the items as JSON under "saved_Items", and RestoreSavedInstanceState reads
            // them back into a fresh model.
            outState.PutString("saved_Items", model.Items.ToJson());
            base.OnSaveInstanceState(outState);
        }

        protected override void RestoreSavedInstanceState(Bundle savedInstanceState)
        {
            base.RestoreSavedInstanceState(savedInstanceState);

            CreateModel();

            // With Items already set here, the next OnResume skips the network load and goes
            // straight to Render.
            model.Items = savedInstanceState.GetObjectFromJson<List<MatchProgram>>("saved_Items");
        }

        protected void SetupRXValueObservables()
        {
            matchModel.WhenAnyValue(x => x.IsBusy)
              .ObserveOn(SynchronizationContext.Current)
              .Subscribe(busy =>
              {
              });

            // SkipWhile drops the initial null value, so navigation starts only once a match
            // object has actually arrived.
            matchModel.WhenAnyValue(x => x.MatchObj).ObserveOn(SynchronizationContext.Current).SkipWhile(x => x == null).Subscribe(x =>
            {
                try
                {
                    var intent = new Intent(this, typeof(SyteRo.Activities.MatchInfo.MatchInfoTabViews));
                    intent.PutExtra("matchId", matchModel.MatchObj.ID);
                    intent.PutExtra("hasMatchResult", matchModel.MatchObj.IsMatchResult);
                    // isBeach is added to the intent only when the match object carries a value
                    // for it.
                    if (matchModel.MatchObj.isbeach.IsNotNull())
                        intent.PutExtra("isBeach", matchModel.MatchObj.isbeach);
                    StartActivity(intent);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Der skete en fejl i : Pool.PoolMatchProgramActivity rx: " + ex);
                }
            });
        }

        #region Model

        /// <summary>
        /// Unwiring the old model first means a late event from a replaced model cannot reach this
        /// activity's handlers.
        /// </summary>
        void CreateModel()
        {
            if (model != null)
                UnwireModel();

            model = new MatchProgramViewModel();

            WireModel();
        }

        void WireModel()
        {
            this.model.OnDataReady += HandleModelOnDataReady;
            this.model.OnFailure += HandleModelOnFailure;
            this.model.OnServiceDataLoadFailure += HandleModelOnFailure;
        }

        void UnwireModel()
        {
            this.model.OnDataReady -= HandleModelOnDataReady;
            this.model.OnFailure -= HandleModelOnFailure;
            this.model.OnServiceDataLoadFailure -= HandleModelOnFailure;
        }

        /// <summary>
        /// Ignores the event while paused; otherwise it hides the spinner and renders on the UI
        /// thread, since the model may raise events from another thread.
        /// </summary>
        void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            if (!active)
                return;

            RunOnUiThread(() =>
            {
                HideProgress();
                Render();
            });
        }

        /// <summary>
        /// Shows the failure text and re-enables the mode toggle, so the user can try the other
        /// mode or reload.
        /// </summary>
        void HandleModelOnFailure(object sender, ViewModelEventArgs e)
        {
            if (!active)
                return;

            RunOnUiThread(() =>
            {
                ShowNoResultMessage(Color.DarkGray, "Kampprogram kunne ikke hentes");
                ReenableModeToggle();
            });
        }

        /// <summary>
        /// Which program is requested depends on isTeam at call time, so after the toggle flips it,
        /// the same method loads the other program.
        /// </summary>
        public void Load()
        {
            ShowProgress(false);
            if (isTeam)
            {
                model.LoadTeamProgram(teamId);
            }
            else
            {
                model.LoadPoolProgram(poolId);
            }
        }

        void Render()
        {
            // With no items, a message is shown and rendered stays false, so a later resume tries
            // to render again.
            if (model.Items.Count == 0)
            {
                ShowNoResultMessage(Color.DarkGray, "Intet kampprogram tilgængeligt");
                ReenableModeToggle();
                return;
            }
            // The subheader and list container are built only once, and later renders just swap
            // the adapter.
            if (subHeaderBar == null)
            {
                SetupSubHeader();
            }

            if (listView == null)
            {
                // There are two columns whose weights 82 and 18 add up to the total weight of 100.
                // The list itself is returned through the out parameter.
                var container = Helper.UIHelper.ListViewFactory.CreateRounded(
                    this,
                    GlobalUI.Instance.BaseSideMargin,
                    new String[] { "Hold / Tidspunkt", "Mål" },
                    new GravityFlags[] { GravityFlags.CenterVertical | GravityFlags.Left, GravityFlags.Center },
                    new int[] { DisplayHelper.GetPixelsFromDips(10), 0 },
                    new float[] { 82f, 18f },
                    100f,
                    out listView,
                    11.0f
                );

                (container.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50000);
                (container.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 0;
                listView.ScrollingCacheEnabled = false;
                listView.DividerHeight = 0;
                contentLayout.AddView(container);

                // This handler is attached once but reads from whatever adapter is current, so
                // after a reload a tap resolves against the new items.
                listView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
                {
                    var lv = (ListView)sender;
                    var item = (lv.Adapter as MatchProgramListAdapter).Items[e.Position];
                    LaunchMatchActivity(item);
                };
            }

            // Either way a fresh adapter wraps the current model.Items.
            if (listView.Adapter == null)
                listView.Adapter = new MatchProgramListAdapter(this, model.Items);
            else
                listView.Adapter = new MatchProgramListAdapter(this, model.Items);

            // Scrolls only for an index above 0. For example, a return of 3 puts row 3 at the top,
            // while 0 or an exception leaves the list at its start.
            var nextUnplayedMatchIndex = 0;
            try { nextUnplayedMatchIndex = model.GetNextUnplayedMatchIndex(); } catch (Exception ex) { }
            if (nextUnplayedMatchIndex > 0)
                listView.SetSelection(nextUnplayedMatchIndex);

            foreach (var item in model.Items)
            {
                // Example: a match with a non-blank Time "19:30" gets DisplayText2 as the long
                // date string followed by ", 19:30". With a blank Time it gets the date alone.
                item.DisplayText1 = string.Format("{0} - {1}", item.SelectHomeTeamName(), item.SelectAwayTeamName());
                item.DisplayText2 = item.Date.GetLongDateString();
                if (!item.Time.IsNullEmptyOrWhiteSpace()) item.DisplayText2 += String.Format(", {0}", item.Time);
                item.DisplayScoreText = item.GetMatchResult();
            }

            // Re-enables the toggle that ReloadListView disabled, now that the load has finished.
            rendered = true;
            ReenableModeToggle();
        }

        void ReenableModeToggle()
        {
            if (this.matchProgramModeToggleButton != null)
            {
                // The button is enabled only while it is visible.
                matchProgramModeToggleButton.Enabled = matchProgramModeToggleButton.Visibility == ViewStates.Visible;
            }
        }
        #endregion
        void SetupSubHeader()
        {
            try
            {
                // A single-pooled row shows only the row name, otherwise the row and pool names.
                // In team mode 100 dp are kept free on the right for the toggle button.
                if (Global.Instance.SinglePooledRow)
                {
                    base.SetupSubHeader(
                       Global.Instance.Row.Name,
                       GravityFlags.CenterVertical | GravityFlags.Left,
                       0,
                       isTeam ? DisplayHelper.GetPixelsFromDips(100) : 0
                       );
                }
                else
                {
                    base.SetupSubHeader(
                       Global.Instance.Row.Name,
                       Global.Instance.Pool.Name,
                       GravityFlags.CenterVertical | GravityFlags.Left,
                       0,
                       isTeam ? DisplayHelper.GetPixelsFromDips(100) : 0
                       );
                }

                // The toggle button exists only if the screen was in team mode when the subheader
                // was first built.
                if (this.isTeam)
                {
                    // The toggle sits in a right-aligned container inside the subheader, with
                    // small dp margins.
                    var buttonContainer = new RelativeLayout(this);
                    buttonContainer.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.FillParent);
                    (buttonContainer.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                    var marginVertical = (int)(DisplayHelper.GetPixelsFromDips(2));
                    (buttonContainer.LayoutParameters as RelativeLayout.LayoutParams).SetMargins(0, marginVertical, marginVertical, DisplayHelper.GetPixelsFromDips(1));

                    subHeaderBar.AddView(buttonContainer);

                    // The first label comes from the current mode, and each click updates it.
                    this.matchProgramModeToggleButton = Helper.UIHelper.ButtonFactory.CreateSubHeaderBarButton(this, GetMatchProgramModeToggleButtonText());
                    (this.matchProgramModeToggleButton.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.AlignParentRight);
                    this.matchProgramModeToggleButton.Click += HandleMatchProgramModeToggleButtonClick;
                    buttonContainer.AddView(this.matchProgramModeToggleButton);
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Flips the mode, relabels the button and reloads, and Load then picks the team or pool
        /// program from the new isTeam.
        /// </summary>
        void HandleMatchProgramModeToggleButtonClick(object sender, EventArgs e)
        {
            isTeam = !isTeam;
            (sender as GradientButton).Title = GetMatchProgramModeToggleButtonText();
            ReloadListView();
        }

        string GetMatchProgramModeToggleButtonText()
        {
            // The label names the mode the button switches to, not the one being shown.
            return this.isTeam ? "Vis pulje" : "Vis hold";
        }

        public void ReloadListView()
        {
            if (this.matchProgramModeToggleButton != null && this.matchProgramModeToggleButton.Visibility == ViewStates.Visible)
            {
                matchProgramModeToggleButton.Title = GetMatchProgramModeToggleButtonText();
            }
            // Stays disabled until the load ends, so repeated taps cannot start overlapping
            // loads.
            if (this.matchProgramModeToggleButton != null)
                this.matchProgramModeToggleButton.Enabled = false;
            // Clears the old rows before a new model is created and loaded, so stale matches don't
            // stay on screen during the load.
            ClearListView();
            CreateModel();
            Load();
        }

        /// <summary>
        /// Lets a caller switch to a given team. Writing it to GlobalUI means later instances start
        /// in that team's mode too.
        /// </summary>
        public void ReloadListView(string teamId)
        {
            GlobalUI.Instance.TeamId = teamId;
            this.teamId = teamId;
            this.isTeam = true;
            ReloadListView();
        }

        /// <summary>
        /// Any exception, such as no list or adapter existing yet, is swallowed, so the reload
        /// proceeds either way.
        /// </summary>
        void ClearListView()
        {
            try
            {
                (listView.Adapter as MatchProgramListAdapter).Clear();
                (listView.Adapter as MatchProgramListAdapter).NotifyDataSetChanged();
            }
            catch (Exception ex) { }
        }
        #region tap on item/match

        /// <summary>
        /// Starts the match detail screen with the match id, result flag and beach flag taken
        /// straight from the tapped item.
        /// </summary>
        void LaunchMatchActivity(MatchProgram match)
        {
            var intent = new Intent(this, typeof(SyteRo.Activities.MatchInfo.MatchInfoTabViews));
            intent.PutExtra("matchId", match.ID);
            intent.PutExtra("hasMatchResult", match.IsMatchResult);
            intent.PutExtra("isBeach", match.IsBeach);
            StartActivity(intent);
        }

        /// <summary>
        /// Only while active, shows an alert on the UI thread saying the match could not be found.
        /// </summary>
        void HandleMatchModelOnFailure(object sender, ViewModelEventArgs e)
        {
            if (!active)
                return;
            RunOnUiThread(() =>
            {
                Helper.DialogHelper.ShowAlertDialog(
                    this,
                    "Kampen kunne ikke findes", ""
                );
            });
        }

        /// <summary>
        /// Only while active, hides the spinner and starts the match detail screen with matchID and
        /// the fetched match's result and beach flags. Exceptions are swallowed.
        /// </summary>
        void HandleMatchModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            try
            {
                if (!active)
                    return;

                RunOnUiThread(() =>
                {
                    HideProgress();
                    var intent = new Intent(this, typeof(SyteRo.Activities.MatchInfo.MatchInfoTabViews));
                    intent.PutExtra("matchId", matchID);
                    intent.PutExtra("hasMatchResult", matchModel.MatchObj.IsMatchResult);
                    if (matchModel.MatchObj.isbeach.IsNotNull())
                        intent.PutExtra("isBeach", matchModel.MatchObj.isbeach);
                    StartActivity(intent);
                });
            }
            catch (Exception ex) { }
        }
        #endregion
    }
}
