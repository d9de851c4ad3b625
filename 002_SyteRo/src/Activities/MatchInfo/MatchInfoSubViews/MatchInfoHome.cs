/*
 * Shows the home team's card for one match as a list: players first, then the team's officials.
 * OnCreate reads the match id, takes the shared view model for the current user and subscribes to
 * its busy flag and match object. Every non-null match object is stored as the globally selected
 * match and triggers Update. Update either shows the card's message (plus a login button when
 * login is required and no one is logged in) or builds the list once with Render and later only
 * refills its adapter through FillListView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using TalreLio.ViewModel;
using TalreLio.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using Android.Graphics;
using TalreLio.DAL.WebService.AppService;
using AndroidHUD;
using Square.Picasso;
using TalreLio.DAL;
using SyteRo.Activities.UserAccount.Login;
using TalreLio.DAL.SQLite.Entity;
using SyteRo.Activities.Menu;
using SyteRo.CustomUIControl;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using SyteRo.Classes;
using ReactiveUI;
using System.Reactive.Linq;

namespace SyteRo.Activities.MatchInfo.MatchInfoSubViews
{
    using UserAccount = TalreLio.DAL.SQLite.Entity.UserAccount;
    /// <summary>
    /// Activity for the home team card, locked to portrait. It is driven by the ReactiveUI bindings
    /// set up in OnCreate.
    /// </summary>
    [Activity(Label = "MatchInfoHome", ScreenOrientation = ScreenOrientation.Portrait)]            
    public class MatchInfoHome : BaseActivity, IViewFor<MatchInfoViewModel>
    {
        public RelativeLayout layout;
        private string matchId = "";
        public int cellHeight = 50;
        /// <summary>
        /// Gates the two handlers that take view model event arguments: while false, they return
        /// without touching the UI.
        /// </summary>
        bool active = false;
        public MatchInfoViewModel ViewModel { get; set; }
        private RelativeLayout listViewContainer;
        private ExtendedListView listView = null;
        /// <summary>
        /// Holds every Rx subscription made by this activity so OnDestroy can dispose them
        /// together.
        /// </summary>
        private List<IDisposable> valueObservables = new List<IDisposable>();
        public Match match = null;
        RelativeLayout loginBtn = null;

        /// <summary>
        /// Untyped view model property required by ReactiveUI's IViewFor. The setter casts, so
        /// assigning anything other than a MatchInfoViewModel throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get
            {
                return ViewModel;
            }
            set
            {
                ViewModel = (MatchInfoViewModel)value;
            }
        }

        /// <summary>
        /// Order matters here: contentLayout must be found before any message, list or button is
        /// added to it, and the subscriptions need the view model before they are created.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.RelativeLayoutContainerScrollableChanged);
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.containerRL);

            // Without a match id, no view model or subscription is created, so Update returns at
            // its null check and only the error message stays on screen.
            if (Intent.HasExtra("matchId"))
            {
                matchId = base.Intent.Extras.GetString("matchId");
                ViewModel = MatchInfoViewModel.GetInstance(UserAccount.GetUserId().ToString());
                SetupRXValueObservables();
            }
            else
            {
                this.ShowNoResultMessage(Color.DarkGray, "Holdkort kan ikke vises");
            }

            // Draws whatever match data the view model already holds. Later changes arrive through
            // the MatchObj subscription.
            Update(); 
            this.Title = "Hjemmehold";
        }


        /// <summary>
        /// Subscribes on the current synchronization context, captured here on the UI thread from
        /// OnCreate, so progress and list changes run on that thread.
        /// </summary>
        protected void SetupRXValueObservables()
        {
            // Both subscriptions are disposed in OnDestroy.
            valueObservables.Add(this.WhenAnyValue(x => x.ViewModel.IsBusy)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(busy =>
                {
                    if (busy) ShowProgress(true);
                    else HideProgress();
                }));

            // SkipWhile drops the leading null values until the first match object arrives. A
            // later null still passes, which is why the handler checks for null again.
            valueObservables.Add(this.WhenAnyValue(x => x.ViewModel.MatchObj)
                .ObserveOn(SynchronizationContext.Current)
                .SkipWhile(x => x == null)
                .Subscribe(x =>
                {
                    if (ViewModel.MatchObj != null)
                    {
                        Global.GetInstance().currentlySelectedMatch = ViewModel.MatchObj;
                        Update();
                    }
                }));
        }

        protected override void OnDestroy()
        {
            // Disposing stops callbacks into a destroyed activity. Clearing lets the list be
            // reused without disposing twice.
            valueObservables.ForEach(x => x.Dispose());
            valueObservables.Clear();
            base.OnDestroy();
        }

        private void InitModel()
        {
        }

        /// <summary>
        /// Hides any spinner and shows a fixed load-failure text. It marshals to the UI thread
        /// because the caller's thread is unknown.
        /// </summary>
        private void HandleOnServiceDataLoadFailure(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                this.ShowNoResultMessage(Color.DarkGray, "Holdkort kunne ikke hentes");
            });
        }

        /// <summary>
        /// Same UI result as HandleOnServiceDataLoadFailure: hides the spinner and shows the same
        /// failure text on the UI thread.
        /// </summary>
        private void HandleOnFailure(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                this.ShowNoResultMessage(Color.DarkGray, "Holdkort kunne ikke hentes");
            });
        }

        /// <summary>
        /// Updates the UI.
        /// </summary>
        private void Update()
        {
            // Always hides progress first, so a finished load never leaves the spinner up, even
            // when it returns early.
            RunOnUiThread(() =>
            {
                HideProgress();

                if (ViewModel == null)
                {
                    return;
                }

                // An empty card shows the server-supplied message in place of a list. For example,
                // a card with zero players and isLoginRequired true shows that message and, for a
                // logged-out user, a login button below it.
                if (ViewModel.MatchObj.homeTeamCard.Count == 0)
                {
                    this.ShowNoResultMessage(Color.DarkGray, ViewModel.MatchObj.homeTeamCardMessage);

                    if (ViewModel.MatchObj.isLoginRequired)
                    {
                        if (!UserAccount.IsLoggedIn())
                            AddLoginBtn();
                    }
                }
                else
                {
                    if (ViewModel.MatchObj.homeTeamCard.NullOrEmpty())
                    {
                        this.ShowNoResultMessage(Color.DarkGray, ViewModel.MatchObj.homeTeamCardMessage);
                    }
                    else
                    {
                        RemoveNoResultMessage();
                        RemoveLoginBtn();

                        // The list is built once through Render; later updates only swap the
                        // adapter, so the container is not added twice.
                        if (listViewContainer == null)
                        {
                            this.Render();
                        }
                        else
                        {
                            this.FillListView(ViewModel.MatchObj.homeTeamCard);
                        }
                    }
                }
            });
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (this.ViewModel == null)
            {
                this.InitModel();
            }
        }

        /// <summary>
        /// Handles the model on data ready and is responsible for updating the UI.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            // Unlike Update, this reads the card from ViewModel.homeTeamCard rather than from
            // MatchObj, and it adds the login button whenever login is required, whatever the
            // login state.
            if (!this.active)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                if (ViewModel.homeTeamCard.Count == 0)
                {
                    this.ShowNoResultMessage(Color.DarkGray, ViewModel.MatchObj.homeTeamCardMessage);
                }
                else
                {
                    if (ViewModel.homeTeamCard.NullOrEmpty())
                    {
                        this.ShowNoResultMessage(Color.DarkGray, ViewModel.MatchObj.homeTeamCardMessage);
                    }
                    else
                    {
                        RemoveNoResultMessage();
                        RemoveLoginBtn();

                        if (listViewContainer == null)
                        {
                            this.Render();
                        }
                        else
                        {
                            this.FillListView(ViewModel.homeTeamCard);
                        }
                    }
                }

                // Runs after the list branch, so the button can be added even when rows were
                // shown.
                if (ViewModel.MatchObj.isLoginRequired)
                {
                    AddLoginBtn();
                }
            });
        }

        /// <summary>
        /// Handles the model on failure.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleModelOnFailure(object sender, ViewModelEventArgs e)
        {
            // Ignored while inactive. Otherwise it replaces the screen's message with a fixed "not
            // available" text.
            if (!this.active)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                this.ShowNoResultMessage(Color.DarkGray, "Holdkort ikke tilgængelig");
            });
        }

        /// <summary>
        /// Builds the rounded list with three left-aligned, vertically centred column headers for
        /// number, player name and birth date, then adds it to contentLayout. It must run only
        /// once, because a second call would add another container. Update and
        /// HandleModelOnDataReady guard this with the listViewContainer null check.
        /// </summary>
        public void Render()
        {
            var data = ViewModel.MatchObj.homeTeamCard;

            listViewContainer = UIHelper.ListViewFactory.CreateRoundedExtended(this,
                        GlobalUI.Instance.BaseSideMargin,
                        new string[] { TXT.Get("number_short"), TXT.Get("playername"), TXT.Get("born") },
                        new GravityFlags[]{
                            GravityFlags.Left | GravityFlags.CenterVertical,
                            GravityFlags.Left | GravityFlags.CenterVertical,
                            GravityFlags.Left | GravityFlags.CenterVertical
                        },
                        new[] { 10.Pixels(), 10.Pixels(), 10.Pixels() },
                        new float[] { 8, 41, 18 },
                        100,
                        out listView,
                        11f
                        );

            listView.ScrollingCacheEnabled = false;

            contentLayout.AddView(listViewContainer);

            listView.ItemClick += (sender, e) =>
            {
            };

            // The container is created even without data. Rows are filled only when the card list
            // exists.
            if (ViewModel.MatchObj.homeTeamCard != null)
            {
                FillListView(data);
            }
        }

        /// <summary>
        /// Fills the list view.
        /// </summary>
        private void FillListView(List<TeamCardPlayerDTO> data)
        {
            // The officials are appended to a copy of the players, so the player list and the
            // officials share one adapter, and every fill, also after a reload, shows them once.
            data = new List<TeamCardPlayerDTO>(data);
            // Missing official name parts and types become empty strings, so the adapter never
            // writes null into a TextView. For example, 11 players and 2 officials give an adapter
            // of 13 rows, and the officials are the last two.
            ViewModel.MatchObj.homeTeamOfficials.ForEach(x => data.Add(new TeamCardPlayerDTO { FirstName = (x.FirstName != null) ? x.FirstName : "",
            MiddleName = (x.MiddleName != null) ? x.MiddleName : "",
            LastName = (x.LastName != null) ? x.LastName : "",
            OfficialType = (x.Type != null) ? x.Type : "",
            IsOfficial = true}));

            // A new adapter is set on every fill, replacing the rows rather than merging with
            // them.
            listView.Adapter = new ListAdapter(this, data);
        }

        /// <summary>
        /// Safe to call repeatedly: it does nothing once the button is gone, and nulling the field
        /// lets AddLoginBtn create a fresh one.
        /// </summary>
        private void RemoveLoginBtn()
        {
            if (loginBtn != null)
            {
                contentLayout.RemoveView(loginBtn);
                loginBtn.Dispose();
                loginBtn = null;
            }
        }

        /// <summary>
        /// Creates a new button on each call, positioned centred under noResultMessageText with a
        /// 20 px top gap. So noResultMessageText must already exist, which is why callers show the
        /// message first.
        /// </summary>
        private void AddLoginBtn()
        {
            loginBtn = UIHelper.ButtonFactory.CreateJALLALIXButton(this,
                            "Login",
                            200.Pixels(),
                            40.Pixels(),
                            18f);

            ((loginBtn.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.Below, noResultMessageText.Id);
            ((loginBtn.LayoutParameters as RelativeLayout.LayoutParams)).AddRule(LayoutRules.CenterHorizontal);

            (loginBtn.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();

            contentLayout.AddView(loginBtn);

            loginBtn.Click += (sender, e) =>
            {
                // After a successful login, the match screen is reopened with the same match id
                // and result flag so it reloads as the logged-in user. ClearTop drops the old
                // activities above it, and this activity finishes after the dialog closes.
                LoginPresenter.Present(this, () =>
                        {
                            Intent intent = new Intent(this, typeof(MatchInfoTabViews));
                            intent.PutExtra("matchId", matchId);
                            intent.PutExtra("hasMatchResult", ViewModel.MatchObj.IsMatchResult);

                            intent.AddFlags(ActivityFlags.ClearTop);
                            this.StartActivity(intent);

                            LoginPresenter.Dialog.Dismiss();
                            this.Finish();
                        });
            };
        }

        private void HandleListRowSelected(int rowIndex)
        {
        }

        /// <summary>
        /// Sends a page view tagged with the selected match's ID. Any exception, including one from
        /// a missing selected match, is swallowed, so tracking never breaks the screen.
        /// </summary>
        private void GATrack()
        {
            try
            {
                AppAnalyticsTracker.TrackPageView("MatchInfo/MatchInfoHome"
                                                  , new AlreTor.Analytics.Core.AnalyticsTrackingParameter("MatchId", Global.GetInstance().currentlySelectedMatch.ID));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// List adapter.
        /// </summary>

        public class ListAdapter : ArrayAdapter<TeamCardPlayerDTO>
        {
            /// <summary>
            /// Keeps its own reference to the rows, because GetView indexes Items directly instead
            /// of using the base adapter's storage.
            /// </summary>
            Context context;
            public List<TeamCardPlayerDTO> Items { get; set; }
            public ListAdapter(Context context, List<TeamCardPlayerDTO> items) : base(context, Resource.Layout.CustomListRowModel, items)
            {
                this.context = context;
                this.Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Each call inflates a new row and does not reuse convertView. Officials and
                // players use different layouts.
                var item = this.Items[position];

                View view;

                if(item.IsOfficial)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.RosterClubOfficialListItem, parent, false);
                    // Official rows fill only the name column and the type column. Number and
                    // birth date stay empty.
                    view.FindViewById<TextView>(Resource.Id.column4TV).Text = item.OfficialType;
                    view.FindViewById<TextView>(Resource.Id.column2TV).Text = item.FullName;
                }
                else
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
                    view = inflater.Inflate(Resource.Layout.HomeTeamCardModelListItem, parent, false);

                    // A number of zero or less shows as "-". For example, 7 shows "7" and 0 shows
                    // "-".
                    view.FindViewById<TextView>(Resource.Id.column1TV).Text = item.Number.Value > 0 ? item.Number.Value.ToString() : "-";
                    view.FindViewById<TextView>(Resource.Id.column2TV).Text = item.FullName;
                    // Only month and two-digit year are shown. For example, a birth date of 14
                    // March 2008 becomes "03/08".
                    view.FindViewById<TextView>(Resource.Id.column3TV).Text = item.BirthDate.ToString("MM/yy");

                    // Each flag icon is fully opaque when its flag is true and faded to 0.075
                    // alpha otherwise. Icons missing from the inflated layout are skipped.
                    var eCertIV = view.FindViewById<ImageView>(Resource.Id.eCertIV);
                    if (eCertIV != null)
                        eCertIV.SetAlpha(item.IsECertificate ? 1.0f : 0.075f);

                    var uSpillerIV = view.FindViewById<ImageView>(Resource.Id.uSpillerIV);
                    if (uSpillerIV != null)
                        uSpillerIV.SetAlpha(item.IsUPlayer ? 1.0f : 0.075f);

                    var isDispensationIV = view.FindViewById<ImageView>(Resource.Id.isDispensationIV);
                    if (isDispensationIV != null)
                        isDispensationIV.SetAlpha(item.HasDispensation ? 1.0f : 0.075f);

                    var isFictitiousPlayerIV = view.FindViewById<ImageView>(Resource.Id.isFictitiousPlayerIV);
                    if (isFictitiousPlayerIV != null)
                        isFictitiousPlayerIV.SetAlpha(item.IsFictitiousPlayer ? 1.0f : 0.075f);
                }

                

                // The returned view is always freshly inflated, so no earlier row's values carry
                // over.
                return view;
            }
        }
    }
}
