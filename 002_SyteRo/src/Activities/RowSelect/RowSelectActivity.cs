/*
 * Shows the rows for the union, club, gender and division ids passed in the intent, and moves on
 * to the pools of the row the user picks. OnCreate reads the four ids, builds the row view model
 * and subscribes to its IsBusy and Rows values. OnResume fetches rows only while Rows is still
 * null, and each new Rows value renders either a list or a "no rows" text. A click stores the
 * picked row in the global instance, then GetPools loads its pools and the pool count chooses the
 * next screen. The ids are saved and restored as one JSON string with the instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AlreTor.Analytics.Firebase.Droid;
using SyteRo.Activities.Base;
using SyteRo.Activities.Club;
using SyteRo.Activities.Pool;
using SyteRo.Activities.PoolSelect;
using SyteRo.Classes;
using SyteRo.Helper;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;

using ReactiveUI;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive;
using Newtonsoft.Json;
namespace SyteRo.Activities.RowSelect
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "Rækker")]
    public class RowSelectActivity : BaseReactiveActivity
    {
        /// <summary>
        /// Created once in OnCreate from the four ids; its Rows value drives all rendering on this
        /// screen.
        /// </summary>
        private RoolAndRowSelectionViewModel rowModel;
        /// <summary>
        /// Replaced by a new instance on every item click in GetPools.
        /// </summary>
        private PoolSelectViewModel poolModel;

        /// <summary>
        /// Holds the four ids so they can be stored together as one JSON string under "saved_Data"
        /// and read back in RestoreSavedInstanceState.
        /// </summary>
        private class saveableData {
            public string unionId = "0";
            public string clubName = "0";
            public string genderId = "0";
            public string divisionId = "0";

        }

        /// <summary>
        /// Each id starts as "0" and keeps that value when the intent does not supply it.
        /// </summary>
        private string unionId = "0";
        private string clubName = "0";
        private string genderId = "0";
        private string divisionId = "0";

        ListView listView;
        TextView noRowsText;

        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate so the base activity sees it while it handles the bundle.
            recoverFromSavedInstanceState = true;

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.RowsListLayout1);

            FindViewById<ImageView>(Resource.Id.logo_BLOCK).LoadImageResource( this, Resource.Drawable.topLogo);

            tn = FindViewById<RelativeLayout>(Resource.Id.tn);

            SetTitle("Rækker");
            SetupNavigationBar(true, true, false);

            HideBottomBar();
            // If Extras is null, the first read throws, the error is logged and the ids keep their
            // current values.
            try {
                unionId = (string)Intent.Extras.GetString("unionId");
                clubName = (string)Intent.Extras.GetString("clubName");
                genderId = (string)Intent.Extras.GetString("genderId");
                divisionId = (string)Intent.Extras.GetString("divisionId");
            } catch (Exception e) {
                 Console.WriteLine("Error reading intent extras > {0}", e.Message);
            }
            // Built after the ids are read, so the model is created with the intent values or with
            // the ids' current values.
            rowModel = new RoolAndRowSelectionViewModel((string)unionId, (string)clubName, (string)genderId, (string)divisionId);
            SetupRXValueObservables();
        }

        /// <summary>
        /// ObserveOn uses the context captured here in OnCreate, so both callbacks run on the UI
        /// thread even when the model changes a value from another thread.
        /// </summary>
        protected override void SetupRXValueObservables() {
            valueObservables.Add(

                rowModel.WhenAnyValue(x => x.IsBusy)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(
                    busy => {
                        if (busy) {
                            this.ShowSpinnerHud();
                        }
                        else {
                            this.DismissHud();
                        }
                    })
                    );
            valueObservables.Add(
            rowModel.WhenAnyValue(x => x.Rows)
            .ObserveOn(SynchronizationContext.Current)
            .Subscribe(
            busy =>
            {
                // WhenAnyValue also emits the current value on subscribe, so the first call sees
                // the still-null Rows and shows the "no rows" text.
                if (rowModel.Rows != null && rowModel.Rows.Any())
                {
                    Render();
                }
                else
                {
                    RenderNoRows();
                }
            })
            );
        }



        protected override void OnResume()
        {
            base.OnResume();

            try {
                // Fetching only while Rows is null means that coming back from the pool screens
                // keeps the loaded list instead of asking the service again.
                if (rowModel.Rows == null)
                {
                    // Execute returns an observable that does not run the command until something
                    // subscribes, so the empty Subscribe is what starts the fetch; any exception
                    // it throws here is swallowed.
                    rowModel.GetRowSeletion.Execute().Subscribe();
                }
               
            } catch (Exception e) { }
            GATrack();
        }
        protected override void OnPause() {
            base.OnPause();
        }

        protected override void OnSaveInstanceState(Bundle outState) {
            // The rows are stored as JSON under "saved_Items" next to the ids.
            outState.PutString("saved_Items", rowModel.Rows.ToJson());
            saveableData sd = new saveableData();
            sd.unionId = (string)unionId;
            sd.clubName = (string)clubName;
            sd.genderId = (string)genderId;
            sd.divisionId = (string)divisionId;
            outState.PutString("saved_Data", sd.ToJson());
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// Reads back the ids written by OnSaveInstanceState.
        /// </summary>
        protected override void RestoreSavedInstanceState(Bundle savedInstanceState) {
            base.RestoreSavedInstanceState(savedInstanceState);
            saveableData sd = savedInstanceState.GetObjectFromJson<saveableData>("saved_Data");
            unionId = sd.unionId;
            clubName = sd.clubName;
            genderId = sd.genderId;
            divisionId = sd.divisionId;
        }

        private void GATrack() {
            try {
                // Records the page view with the four ids; analytics errors are swallowed so they
                // cannot stop OnResume.
                AppAnalyticsTracker.TrackPageView("Row/RowList", new AlreTor.Analytics.Core.AnalyticsTrackingParameter("Union", unionId),
                    new AlreTor.Analytics.Core.AnalyticsTrackingParameter("ClubName", clubName),
                    new AlreTor.Analytics.Core.AnalyticsTrackingParameter("Gender", genderId),
                    new AlreTor.Analytics.Core.AnalyticsTrackingParameter("Division", divisionId));
            } catch (Exception e) { }
        }

        /// <summary>
        /// Runs the UI work through RunOnUiThread, so the handler may be raised from any thread.
        /// </summary>
        void HandleRowModelOnFailure(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                RenderNoData();
            });
        }

        /// <summary>
        /// WirePoolModel and UnwirePoolModel must be given the same poolModel instance for the
        /// handlers to be removed.
        /// </summary>
        private void WirePoolModel()
        {
            poolModel.OnDataReady += HandlePoolModelOnDataReady;
            poolModel.OnFailure += HandlePoolModelOnFailure;
        }

        private void UnwirePoolModel()
        {
            poolModel.OnDataReady -= HandlePoolModelOnDataReady;
            poolModel.OnFailure -= HandlePoolModelOnFailure;
        }

        void HandlePoolModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            try {
                RunOnUiThread(() => {
                    HideProgress();

                    TalreLio.Global.Instance.Pools = poolModel.Pools;

                    // More than one pool opens the pool list with the "globalPools" extra set to
                    // true; zero pools shows an alert; exactly one pool is stored as Pool and
                    // opens that pool directly.
                    if (TalreLio.Global.Instance.Pools != null && TalreLio.Global.Instance.Pools.Count > 1) {
                        TalreLio.Global.Instance.SinglePooledRow = false;
                        Intent poolActivity = new Intent(this, typeof(PoolSelectActivity));
                        poolActivity.PutExtra("globalPools", true);
                        StartActivity(poolActivity);
                    }
                    else {
                        if (TalreLio.Global.Instance.Pools.Count == 0) {
                            DialogHelper.ShowAlertDialog(this, "Der findes ingen kampe på denne række", "");
                        }
                        else {
                            TalreLio.Global.Instance.SinglePooledRow = true;

                            if (TalreLio.Global.Instance.Pools.Count > 0) {
                                TalreLio.Global.Instance.Pool = TalreLio.Global.Instance.Pools[0];
                            }
                            // The team id is cleared before the single pool screen opens.
                            GlobalUI.Instance.TeamId = null;
                            Intent poolActivity = new Intent(this, typeof(PoolActivity));
                            StartActivity(poolActivity);
                        }
                    }
                });
            } catch (Exception ex) {

            }
        }

        void HandlePoolModelOnFailure(object sender, ViewModelEventArgs e)
        {
            RunOnUiThread(() =>
            {
                HideProgress();
                DialogHelper.ShowAlertDialog(this, "Puljerne kunne ikke hentes", "");
            });
        }

        /// <summary>
        /// Reads the row ID from the global instance, so the click handler must set Row before
        /// calling this.
        /// </summary>
        private void GetPools()
        {
            ShowProgress(true);
            // A new view model is created and wired on each call, then LoadServiceData starts the
            // load whose outcome arrives through OnDataReady or OnFailure.
            poolModel = new PoolSelectViewModel((String)TalreLio.Global.Instance.Row.ID, (string)rowModel.ClubName);
            WirePoolModel();
            poolModel.LoadServiceData();
        }

        private void Render()
        {

            // The single header column is left-aligned and vertically centered, with 15 dp of
            // padding converted to pixels and a weight of 1.0.
            GravityFlags flags = GravityFlags.Left | GravityFlags.CenterVertical;
            int padding = DisplayHelper.GetPixelsFromDips(15);
            // Each call to Render adds another list view to tn, so every new Rows value adds a
            // view rather than replacing the old one. The "no rows" text that the first, still
            // empty Rows value showed is taken away.
            tn.RemoveView(noRowsText);
            tn.AddView(SyteRo.Helper.UIHelper.ListViewFactory.CreateRounded(this, GlobalUI.Instance.BaseSideMargin, new string[] { "Rækkenavn" }, new GravityFlags[] { flags }, new int[] { padding } ,new float[] {1.0f }, 1.0f, out listView, 11)); 

            // The adapter reads rowModel.Rows at this moment; a later Rows value reaches the
            // screen only through another Render call.
            listView.Adapter = new RowsListAdapter(this, rowModel.Rows);
            listView.ItemClick += (object sender, AdapterView.ItemClickEventArgs e) =>
            {
                ListView senderView = (ListView)sender;

                // The row is taken from the adapter's own Items by click position, so it matches
                // the list that is shown.
                TalreLio.Global.Instance.Row = ((senderView.Adapter as RowSelectActivity.RowsListAdapter).Items[e.Position]);
                GetPools();

            };
        }

        private void RenderNoData()
        {
            tn.AddView(SyteRo.Helper.UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, "Ingen rækker tilgængelige"));
        }

        private void RenderNoRows()
        {
            // The text view is kept in noRowsText so Render can remove it once rows arrive.
            tn.AddView(noRowsText = SyteRo.Helper.UIHelper.TextViewFactory.CreateWhiteActivityStatusText(this, "Ingen rækker blev fundet"));
        }

        #region Row Adapter
        /// <summary>
        /// Adapter that shows one text line per row, using the RowsListRowLayout item layout.
        /// </summary>
        public class RowsListAdapter : ArrayAdapter<TalreLio.DAL.WebService.AppService.DTO.Row> {

            private Context context;

            /// <summary>
            /// The same list given to the base adapter; the click handler reads it by position.
            /// </summary>
            public System.Collections.Generic.List<TalreLio.DAL.WebService.AppService.DTO.Row> Items { get; set; }

            public RowsListAdapter(Context context, System.Collections.Generic.List<TalreLio.DAL.WebService.AppService.DTO.Row> items) : base(context, Resource.Layout.RowsListRowLayout, items)
            {
                this.context = context;
                this.Items = items;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View row = null;

                // A recycled view is reused as it is, and only its text is set again below.
                if (convertView == null)
                {
                    LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

                    row = inflater.Inflate(Resource.Layout.RowsListRowLayout, parent, false);
                }
                else
                {
                    row = convertView;
                }

                // Writes the row's Name, then " - (", then its MatchLenght, then ")"; a name "A"
                // with a value of 3 gives "A - (3)".
                row.FindViewById<TextView>(Resource.Id.res_name).Text = Items[position].Name+" - ("+Items[position].MatchLenght+")";
                
                return row;
            }
        }
        #endregion

    }
}
