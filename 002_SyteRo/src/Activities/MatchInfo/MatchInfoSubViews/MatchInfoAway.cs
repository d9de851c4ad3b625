/*
 * Shows one match's away team card as a list: players first, then team officials. OnCreate reads
 * the match id from the intent, gets the view model and subscribes to its IsBusy and MatchObj
 * values. Each non-null MatchObj is stored as the globally selected match and triggers Update.
 * Update either shows a message, plus a login button when login is required and the user is not
 * logged in, or builds the list once with Render and later only refills it. ListAdapter draws each
 * row, and OnDestroy disposes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Content;
using Android.Widget;
using Android.Graphics;
using ReactiveUI;
using TalreLio;

namespace SyteRo.Activities.MatchInfo.MatchInfoSubViews
{
    [Activity (Label = "MatchInfoAway",  ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MatchInfoAway : BaseActivity, ReactiveUI.IViewFor<TalreLio.ViewModel.MatchInfoViewModel>
    {
        public RelativeLayout layout;
        /// <summary>
        /// Read from the intent extra and passed on to MatchInfoTabViews when the activity reopens
        /// after login.
        /// </summary>
        string matchId;
        public int cellHeight = 50;

        TalreLio.ViewModel.MatchInfoViewModel model;
        bool active;

        RelativeLayout listViewContainer;
        CustomUIControl.ExtendedListView listView;
        public TalreLio.DAL.WebService.AppService.DTO.Match match;
        private RelativeLayout loginBtn;
        /// <summary>
        /// Holds each Rx subscription so that OnDestroy can dispose them and stop view model
        /// callbacks once the activity is gone.
        /// </summary>
        List<IDisposable> valueObservables = new List<IDisposable>();

        public TalreLio.ViewModel.MatchInfoViewModel ViewModel { get; set; }

        /// <summary>
        /// The untyped IViewFor property forwards to the typed one. A set with any other type
        /// throws InvalidCastException from the cast.
        /// </summary>
        object ReactiveUI.IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (TalreLio.ViewModel.MatchInfoViewModel)value; }
        }

        protected void SetupRXValueObservables()
        {
            // Skip(1) drops the value the subscription gets at once, so only later changes of
            // IsBusy show or hide the progress indicator. Both subscriptions are disposed in
            // OnDestroy.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.IsBusy).Skip(1).ObserveOn(SynchronizationContext.Current).Subscribe(busy =>
            {
                if (busy)
                {
                    ShowProgress(true);
                }
                else
                {
                    HideProgress();
                }
            }));

            // SkipWhile drops only the leading nulls, so a later null still comes through and the
            // check below filters it out. ObserveOn uses the context captured in OnCreate, so the
            // callback runs on the UI thread.
            valueObservables.Add(ViewModel.WhenAnyValue(x => x.MatchObj).SkipWhile(x => x == null).ObserveOn(SynchronizationContext.Current).Subscribe(x =>
            {
                if (ViewModel.MatchObj != null)
                {
                    // Stored before Update because GATrack reads currentlySelectedMatch.ID for the
                    // page view.
                    TalreLio.Global.GetInstance().currentlySelectedMatch = ViewModel.MatchObj;
                    Update();
                }
            }));

            
        }

        protected override void OnDestroy()
        {
            // Clearing after disposing leaves no dead subscriptions in the list.
            valueObservables.ForEach(x => x.Dispose());
            valueObservables.Clear();
            base.OnDestroy();
        }

        protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
            SetContentView(Resource.Layout.MatchInfoAway);
            // contentLayout is the container that the message, the login button and the list are
            // added to further down.
            contentLayout = FindViewById<RelativeLayout>(Resource.Id.container);

            // The view model is only set up when the intent carries a matchId; without it a
            // message is shown, and Update, which runs next, returns early.
            if (Intent.HasExtra("matchId"))
            {
                matchId = Intent.Extras.GetString("matchId");
                // The view model is fetched by the current user's id, converted to a string.
                ViewModel = TalreLio.ViewModel.MatchInfoViewModel.GetInstance(TalreLio.DAL.SQLite.Entity.UserAccount.GetUserId().ToString());
                SetupRXValueObservables();
            }
            else
            {
                ShowNoResultMessage(Color.DarkGray, "Kampinfo kan ikke vises");
            }
            // Runs in both branches; with no view model, the posted body returns at once.
            Update();
            Title = "Udehold"; 
       }

        void HandleOnServiceDataLoadFailure (object sender, TalreLio.ViewModel.ViewModelEventArgs e)
        {
            // RunOnUiThread lets this handler be raised from any thread while the view changes
            // still happen on the UI thread.
            RunOnUiThread(() =>
            {
                HideProgress();
                ShowNoResultMessage(Color.DarkGray, "Kampinfo kunne ikke hentes");
            });
        }

        void HandleOnFailure (object sender, TalreLio.ViewModel.ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                ShowNoResultMessage(Color.DarkGray, "Holdkort kunne ikke hentes");
            });
        }

        /// <summary>
        /// Works through the cases in order: an empty card shows the match's message; if login is
        /// required and the user is logged out, only the login button is added; otherwise the
        /// message and button are removed and the list is built or refilled.
        /// </summary>
        void HandleOnDataReady (object sender, TalreLio.ViewModel.ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {

                HideProgress();
                GATrack();
                if ((ViewModel.awayTeamCard.Count == 0))
                {
                    ShowNoResultMessage(Color.DarkGray, ViewModel.MatchObj.awayTeamCardMessage);
                }
                else
                {
                    if (ViewModel.awayTeamCard.NullOrEmpty())
                    {
                        ShowNoResultMessage(Color.DarkGray, ViewModel.MatchObj.awayTeamCardMessage);
                    }
                    else if (ViewModel.MatchObj.isLoginRequired && !TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
                    {
                        AddLoginBtn();
                    }
                    else
                    {
                        RemoveNoResultMessage();
                        RemoveLoginBtn();
                        if (listViewContainer == null)
                        {
                            Render();
                        }
                        else
                        {
                            FillListView(ViewModel.awayTeamCard);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// HideProgress and GATrack run on the calling thread, and the rest is posted to the UI
        /// thread. For example, an empty card with isLoginRequired set and no logged-in user shows
        /// awayTeamCardMessage with the login button below it. A card with 14 players clears both
        /// and shows the list.
        /// </summary>
        void Update ()
		{
            HideProgress();
            GATrack();
            RunOnUiThread(() =>
            {
                if (ViewModel == null)
                {
                    return;
                }

                if ((ViewModel.MatchObj.awayTeamCard.Count == 0))
                {
                    ShowNoResultMessage(Color.DarkGray, ViewModel.MatchObj.awayTeamCardMessage);
                    // The button must come after the message, since AddLoginBtn anchors it below
                    // noResultMessageText.
                    if (ViewModel.MatchObj.isLoginRequired && !TalreLio.DAL.SQLite.Entity.UserAccount.IsLoggedIn())
                    {
                        AddLoginBtn();
                    }
                }
                else
                {
                    if (ViewModel.MatchObj.awayTeamCard.NullOrEmpty())
                    {
                        ShowNoResultMessage(Color.DarkGray, ViewModel.MatchObj.awayTeamCardMessage);
                    }
                    else
                    {
                        RemoveNoResultMessage();
                        RemoveLoginBtn();
                        // listViewContainer stays set after the first Render, so later updates
                        // only replace the adapter and never add a second list.
                        if (listViewContainer == null)
                        {
                            Render();
                        }
                        else
                        {
                            FillListView(ViewModel.MatchObj.awayTeamCard);
                        }
                    }
                }
            });
 
		}

		protected override void OnPause ()
		{
			base.OnPause ();
		}

        protected override void OnResume ()
		{
			base.OnResume ();
		}

		void HandleModelOnFailure (object sender, TalreLio.ViewModel.ViewModelEventArgs e)
        {
            if (!active)
			{
				return;
			}
            RunOnUiThread (() => {
                ShowNoResultMessage(Color.DarkGray, "Holdkort ikke tilgængelig");
			});
		}

        /// <summary>
        /// Nulling the field makes repeated calls do nothing.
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

        private void AddLoginBtn()
        {
            loginBtn = Helper.UIHelper.ButtonFactory.CreateJALLALIXButton(this, "Login", 200.Pixels(), 40.Pixels(), 18);
            (loginBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, noResultMessageText.Id);
            (loginBtn.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.CenterHorizontal);
            (loginBtn.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 20.Pixels();

            contentLayout.AddView(loginBtn);

            loginBtn.Click += (sender, e) =>
            {
                // Once login succeeds, MatchInfoTabViews is reopened with the same matchId and the
                // hasMatchResult flag. The dialog is dismissed and this activity is finished, so
                // the screen is rebuilt with the user logged in. NoHistory keeps the new activity
                // out of the back stack once the user leaves it.
                UserAccount.Login.LoginPresenter.Present(this, () => {
                    Intent intent = new Intent(this, typeof(MatchInfoTabViews));
                    intent.PutExtra("matchId", matchId);
                    intent.PutExtra("hasMatchResult", ViewModel.MatchObj.IsMatchResult);
                    intent.AddFlags(ActivityFlags.NoHistory);
                    this.StartActivity(intent);
                    UserAccount.Login.LoginPresenter.Dialog.Dismiss();
                    this.Finish();
                });
            };
        }
        

        public void Render()
        {
            // The three header labels come from TXT keys. The parallel arrays give each column a
            // gravity, a value of 10.Pixels() and a weight of 8, 41 or 18. The inner list comes
            // back through out listView, which FillListView uses afterwards.
            listViewContainer = Helper.UIHelper.ListViewFactory.CreateRoundedExtended(this, GlobalUI.Instance.BaseSideMargin, new string[] { TXT.Get("number_short"), TXT.Get("playername"), TXT.Get("born") }, new GravityFlags[] { GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Left | GravityFlags.CenterVertical, GravityFlags.Left | GravityFlags.CenterVertical }, new int[] { 10.Pixels(), 10.Pixels(), 10.Pixels() }, new float[] { 8, 41, 18 }, 100f, out listView, 11.0f, null);
            listView.ScrollingCacheEnabled = false;

            contentLayout.AddView(listViewContainer);

            listView.ItemClick += (sender, e) =>
            {
            };
            // The first fill happens here; later updates call FillListView directly.
            FillListView(ViewModel.MatchObj.awayTeamCard);
        }

        void FillListView(List<TalreLio.DAL.WebService.AppService.DTO.TeamCardPlayerDTO> data)
        {
            try
            {
                // Copying keeps the appended officials out of the view model's own card list. For
                // example, 14 players and 2 officials give 16 rows, with the officials last and
                // their null name parts turned into empty strings.
                var rows = new List<TalreLio.DAL.WebService.AppService.DTO.TeamCardPlayerDTO>(data);
                foreach(var official in ViewModel.MatchObj.awayTeamOfficials)
                {
                    rows.Add(new TalreLio.DAL.WebService.AppService.DTO.TeamCardPlayerDTO() {
                        FirstName = official.FirstName != null ? official.FirstName : "",
                        MiddleName = official.MiddleName != null ? official.MiddleName : "",
                        LastName = official.LastName != null ? official.LastName : "",
                        OfficialType = official.Type != null ? official.Type : "",
                        IsOfficial = true
                    });
                }

                // A new adapter is set on every call, replacing all rows at once.
                listView.Adapter = new ListAdapter(this, rows);
            }
            catch (Exception){
                Console.WriteLine("ERROR IN MATCHINFO_AWAY");
            }
        }

        public class ListAdapter : ArrayAdapter<TalreLio.DAL.WebService.AppService.DTO.TeamCardPlayerDTO>
        {
            Context context;
            public List<TalreLio.DAL.WebService.AppService.DTO.TeamCardPlayerDTO> Items { get; set; }

            public ListAdapter(Context context, List<TalreLio.DAL.WebService.AppService.DTO.TeamCardPlayerDTO> items)
                : base(context, Resource.Layout.MatchInfoHomeRow, items)
            {
                this.context = context;
                this.Items = items;
            }

            /// <summary>
            /// A fresh row is inflated for every position. The layout is chosen by IsOfficial: an
            /// official row shows its type and name, and a player row shows number, name, birth
            /// month and flag icons.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var row = Items[position];
                View view;

                if (row.IsOfficial)
                {
                    LayoutInflater layoutInflater = (LayoutInflater)context.GetSystemService("layout_inflater");
                    view = layoutInflater.Inflate(Resource.Layout.MatchInfoHomeOfficalRow, parent, false);


                    view.FindViewById<TextView>(Resource.Id.txt_official_type).Text = row.OfficialType;
                    view.FindViewById<TextView>(Resource.Id.txt_name).Text = row.FullName;

                }
                else
                {
                    LayoutInflater layoutInflater = (LayoutInflater)context.GetSystemService("layout_inflater");
                    view = layoutInflater.Inflate(Resource.Layout.MatchInfoHomeRow, parent, false);

                    // A number of zero or below is shown as a dash. The birth date shows the month
                    // and a two-digit year, separated by a slash.
                    view.FindViewById<TextView>(Resource.Id.txt_number).Text = row.Number > 0 ? row.Number.ToString() : "-";
                    view.FindViewById<TextView>(Resource.Id.txt_name).Text = row.FullName;
                    view.FindViewById<TextView>(Resource.Id.txt_year).Text = row.BirthDate.ToString("MM/yy");

                    // Each flag image may be absent from the layout, hence the null checks. A set
                    // flag is drawn fully opaque and an unset one at 0.075 alpha, so every icon
                    // keeps its place in the row.
                    var eCert = view.FindViewById<ImageView>(Resource.Id.img_e_cert);

                    if (eCert != null)
                    {
                        eCert.SetAlpha(row.IsECertificate ? 1.0f : 0.075f);
                    }

                    var uPlayer = view.FindViewById<ImageView>(Resource.Id.img_e_uplayer);

                    if (uPlayer != null)
                    {
                        uPlayer.SetAlpha(row.IsUPlayer ? 1.0f : 0.075f);
                    }

                    var dispensation = view.FindViewById<ImageView>(Resource.Id.img_e_dispensation);

                    if (dispensation != null)
                    {
                        dispensation.SetAlpha(row.HasDispensation ? 1.0f : 0.075f);
                    }

                    var fictitious = view.FindViewById<ImageView>(Resource.Id.img_e_fictitiousplayer);

                    if (fictitious != null)
                    {
                        fictitious.SetAlpha(row.IsFictitiousPlayer ? 1.0f : 0.075f);
                    }
                }

                return view;
            }
        }

        /// <summary>
        /// Logs a page view tagged with the selected match's ID. Any exception, including one from
        /// no match having been selected yet, is swallowed so tracking never interrupts the screen.
        /// </summary>
        private void GATrack()
        {
            try
            {
                Classes.AppAnalyticsTracker.TrackPageView("MatchInfo/MatchInfoAway", new AlreTor.Analytics.Core.AnalyticsTrackingParameter("MatchId", TalreLio.Global.GetInstance().currentlySelectedMatch.ID));
            }
            catch (Exception) { }
        }
    }
}
