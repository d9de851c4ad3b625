/*
 * Lists one club's teams, opens a team's pool screen on tap and lets the user add or remove each
 * team as a favorite. OnCreate reads the club id and name from the intent, and OnResume reloads
 * the stored favorites before it creates and loads the view model, renders, or only refreshes the
 * adapter's stars. The model's events come back through handlers that do nothing while the
 * activity is paused, which the `active` flag tracks. Each row's star carries a tag dictionary of
 * that row's values, and its touch handler calls one of two activity overloads: one deletes a
 * stored favorite, the other fetches pools for the row before saving a new one.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using SyteRo.Activities.Pool;
using SyteRo.Helper;
using static SyteRo.Helper.UIHelper;
using static TalreLio.Extensions;
using Global = TalreLio.Global;

namespace SyteRo.Activities.Club.TabBarSubViews
{
    [Activity(Label = "ClubTeamsActivity")]			
    public class ClubTeamsActivity : BaseActivity
    {
        /// <summary>
        /// Stays null until the first OnResume creates it; a non-null model whose Items is still
        /// null has not delivered data yet.
        /// </summary>
        private ClubTeamsViewModel model;
        private string clubId;
		private string clubName;
        private ListView listView;
        /// <summary>
        /// Set only once Render attaches an adapter, so OnResume can tell a full render apart from
        /// a favorites refresh.
        /// </summary>
        private bool rendered;
        /// <summary>
        /// True between OnResume and OnPause; the model handlers check it so no view is touched
        /// while the screen is paused.
        /// </summary>
        private bool active;
        /// <summary>
        /// Reloaded on every resume and after each add or remove, then handed to the adapter by
        /// reference.
        /// </summary>
        private List<FavoriteTeam> favorites;
                
		protected override void OnCreate(Bundle bundle)
        {
			base.OnCreate(bundle);
			SetContentView (Resource.Layout.Screen_Club);

			contentLayout = FindViewById<RelativeLayout>(SyteRo.Resource.Id.rlContent);
            // Both extras must be present; if Extras is null the call throws
            // NullReferenceException.
            clubId = Intent.Extras.GetString("club_id");
            clubName = Intent.Extras.GetString("club_name");
            SetupSubHeader(clubName, GravityFlags.Center);
        }

        protected override void OnPause()
        {
            base.OnPause();

            HideProgress();
            // Cleared after hiding progress, so a model callback that arrives late returns early.
            active = false;
        }

		protected override void OnResume()
		{
			base.OnResume ();

            active = true;
            // Refreshed before the branch below, so every path renders with the currently stored
            // favorites.
            GetFavorites();

            // Four cases: no model means create and load; a model without Items means load again;
            // Items present but never rendered (data arrived while paused) means Render; otherwise
            // only the adapter's stars are refreshed.
            if (model == null)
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
                if (rendered == false)
                {
                    Render();
                }
                else
                {
                    (listView.Adapter as ClubTeamsListAdapter).Favorites = favorites;
                    (listView.Adapter as ClubTeamsListAdapter).NotifyDataSetChanged();
                }
            }
		}

        private void CreateModel()
        {
            // Detaches the old model's handlers first, so a replaced model can no longer reach
            // this activity.
            if (model != null)
            {
                UnwireModel();
            }

            model = new ClubTeamsViewModel(clubId);

            WireModel();
        }

        private void WireModel()
        {
            model.OnDataReady += HandleModelOnDataReady;
            model.OnFailure += HandleModelOnFailure;
            // The generic failure and the service load failure share one handler and one message.
            model.OnServiceDataLoadFailure += HandleModelOnFailure;
        }

        private void UnwireModel()
        {
            model.OnDataReady -= HandleModelOnDataReady;
            model.OnFailure -= HandleModelOnFailure;
            model.OnServiceDataLoadFailure -= HandleModelOnFailure;
        }

        private void HandleModelOnDataReady(object sender, ViewModelEventArgs e)
        {
            // Data that arrives while paused is dropped here and `rendered` stays false, so the
            // next OnResume renders from model.Items.
            if (active == false)
            {
                return;
            }

            // View work goes through RunOnUiThread because the event may be raised on another
            // thread.
            RunOnUiThread(() =>
            {
                HideProgress();
                Render();
            });
        }

        private void HandleModelOnFailure(object sender, ViewModelEventArgs e)
        {
            if (active == false)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                ShowNoResultMessage("Holdliste kunne ikke hentes");
            });
        }

        public void Load()
        {
            // The progress indicator is hidden again by the data-ready handler or by OnPause.
            ShowProgress(false);
            model.LoadServiceData();
        }

        private void GetFavorites()
        {
            try
            {
                // If reading the store throws, an empty list is used instead, so the adapter never
                // gets null and every star shows off.
                favorites = FavoriteTeam.GetAll();
            }
            catch (Exception exception)
            {
                favorites = new List<FavoriteTeam>();
            }
        }

        /// <summary>
        /// Fetches the pools of a row, and only on success saves the new favorite with its
        /// SinglePooledRow flag; if the request fails, nothing is saved.
        /// </summary>
        private void GetPools(string rowId, FavoriteTeam favoriteRecord)
        {
            ShowProgress(false);

            TalreLio.DAL.WebService.AppService.DTO.Pool dto = new TalreLio.DAL.WebService.AppService.DTO.Pool();
            dto.AddRequestParameter("RowId", rowId);
            dto.AddRequestParameter("ClubName", "0");

            dto.OnComplete += delegate(object sender, DtoEventArgs e)
            {
                RunOnUiThread(() =>
                {
                    HideProgress();
                    // The flag is 1 only when the row has exactly one pool: a count of 1 gives 1,
                    // while a count of 0 or 3 gives 0.
                    favoriteRecord.SinglePooledRow = (dto.Output.Count == 1) ? 1 : 0;
                    favoriteRecord.Save();
                    DialogHelper.ShowAlertDialog(this, "Holdet blev føjet til Favoritter.");

                    // Reloading from the store picks up the record just saved, so its row's star
                    // turns on.
                    GetFavorites();
                    (listView.Adapter as ClubTeamsListAdapter).Favorites = favorites;
                    (listView.Adapter as ClubTeamsListAdapter).NotifyDataSetChanged();
                });
            };

            dto.OnFailure += (object sender, DtoEventArgs e) =>
            {
                // Both details go only to the console; the user sees the generic alert below.
                if (e.Exception != null)
                {
                    Console.WriteLine("OnFailure Exception > {0}", e.Exception.Message);
                }

                if (e.ErrorDescription.HasVisibleCharacters())
                {
                    Console.WriteLine("OnFailure Error > {0}", e.ErrorDescription);
                }

                RunOnUiThread(() =>
                {
                    HideProgress();
                    var message = "Puljerne kunne ikke hentes";
                    DialogHelper.ShowAlertDialog(this, message);
                });
            };

            dto.Fetch();
        }

        private void Render()
        {
            // An empty list shows the no-result message and returns before `rendered` is set, so
            // the next resume tries again.
            if (model.Items.Count == 0)
            {
                ShowNoResultMessage("Ingen holdliste tilgængelig");
                return;
            }

			// The list layout is built once; later calls only swap the adapter.
			if (listView == null)
            {
                GravityFlags[] alignments = new GravityFlags[] { GravityFlags.Left | GravityFlags.CenterVertical }; // column 1: name
                int[] paddingLeft = new int[] { DisplayHelper.GetPixelsFromDips(10) };

                RelativeLayout rl = UIHelper.ListViewFactory.CreateRounded(this, GlobalUI.Instance.BaseSideMargin, new string[] { "Hold navn" }, alignments, paddingLeft, new float[] { 100 }, 100, out listView, 11);
                (rl.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50000);
                (rl.LayoutParameters as RelativeLayout.LayoutParams).TopMargin = 0;
                listView.ScrollingCacheEnabled = false;
                contentLayout.AddView(rl);

                // A tap stores the team's pool, row and team id in the shared Global and GlobalUI
                // singletons, then starts PoolActivity without extras.
                listView.ItemClick += (sender, e) =>
			    {
					var chosenTeam = (sender as ListView).Adapter as ClubTeamsListAdapter;

              		ClubTeam team = chosenTeam.Items[e.Position];

                    Global.Instance.Pool = new TalreLio.DAL.WebService.AppService.DTO.Pool() { ID = team.PoolId, Name = team.PoolName };
                    Global.Instance.Row = new Row() { ID = team.RowId, Name = team.RowName };
                    GlobalUI.Instance.TeamId = team.ID;

                    Intent intent = new Intent(this, typeof(PoolActivity));
					StartActivity(intent);
              };
			}

            // A new adapter is built each time, with the current model items and favorites.
            listView.Adapter = new ClubTeamsListAdapter(this, model.Items, favorites);
            rendered = true;
        }

        /// <summary>
        /// Adds a favorite. Load looks for a stored record matching these values, and an Id of 0
        /// means none was found. A new record is then built and passed to GetPools, which saves it
        /// asynchronously, while an existing match is left as it is. Exceptions are rethrown.
        /// </summary>
        private bool HandleTeamListRowFavoriteClicked(string teamId, string teamName, string rowId, string rowName, string poolId, string poolName, string tourYear)
        {
            bool handled = false;
            try
            {
                // see if already exists in db:
                FavoriteTeam favorite = new FavoriteTeam();
                favorite.Load(teamId, teamName, rowId, rowName, poolId, poolName);
                if (favorite.Id == 0)
                {
                    // new favorite:
                    favorite = new FavoriteTeam()
                    {
                        TeamId = teamId,
                        TeamName = teamName,
                        RowId = rowId,
                        RowName = rowName,
                        PoolId = poolId,
                        PoolName = poolName,
                        TourYear = tourYear
                    };
                    GetPools(rowId, favorite);
                }

                handled = true;
            }
            catch (Exception exception)
            {
                throw;
            }

            return handled;
        }

        /// <summary>
        /// Removes the favorite with the given id. A non-numeric id makes int.Parse throw, and that
        /// exception, like any from the delete or the refresh, is caught here and not rethrown.
        /// </summary>
        private bool HandleTeamListRowFavoriteClicked(string favoriteId)
        {
            bool handled = false;
            try
            {
                // delete favorite:
                FavoriteTeam favorite = new FavoriteTeam(int.Parse(favoriteId));
                favorite.Delete();
                DialogHelper.ShowAlertDialog(this, "Holdet blev fjernet fra Favoritter.");

                GetFavorites();
                (listView.Adapter as ClubTeamsListAdapter).Favorites = favorites;
                (listView.Adapter as ClubTeamsListAdapter).NotifyDataSetChanged();
            }
            catch (Exception exception)
            {
                handled = false;
            }

            return handled;
        }

        /// <summary>
        /// Binds ClubTeam rows and marks as favorite each row whose team, row and pool ids all
        /// match a stored FavoriteTeam.
        /// </summary>
        public class ClubTeamsListAdapter : ArrayAdapter<ClubTeam>
        {
            public List<ClubTeam> Items { get; set; }
            public List<FavoriteTeam> Favorites;
            private Context context;

            public ClubTeamsListAdapter(Context context, List<ClubTeam> items, List<FavoriteTeam> favorites)
                : base(context, Resource.Layout.SimpleListItem1, items)
            {
                this.context = context;
                Items = items;
                Favorites = favorites;
            }

            /// <summary>
            /// Each call inflates a fresh row, fills the three texts, sets the star state and packs
            /// the row's data into the star's tag for the shared touch handler.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var service = context.GetSystemService(Context.LayoutInflaterService);
                var layout = (LayoutInflater)service;
                var view = layout.Inflate(Resource.Layout.ClubTeamsListRow, parent, false);

                var item = Items[position];

                var nameView = view.FindViewById<TextView>(Resource.Id.teamName);
                nameView.Text = item.Name;

                var rowView = view.FindViewById<TextView>(Resource.Id.rowName);
                rowView.Text = item.RowName;

                var poolView = view.FindViewById<TextView>(Resource.Id.poolName);
                poolView.Text = item.PoolName;
                
                var myTeamIconView = view.FindViewById<ImageView>(Resource.Id.myTeamsIconView);
                myTeamIconView.Touch += myTeamIconView_Touch;

                bool isFavorite = false;
                string favoriteId = "0";
                
                // A linear scan where the first match wins; all three ids must match, so the same
                // team in another pool is a separate favorite.
                foreach (FavoriteTeam fav in Favorites)
                {
                    if (fav.TeamId == item.ID && fav.RowId == item.RowId && fav.PoolId == item.PoolId)
                    {
                        isFavorite = true;
                        favoriteId = fav.Id.ToString();
                        break; 
                    }
                }

                int drawable;
                if (isFavorite)
			    {
                    drawable = Resource.Drawable.star_small_on;
                    ImageView imgView = view.FindViewById<ImageView>(Resource.Id.myTeamsIconView);
                    imgView.SetImageResource(drawable);
                    // A favorite's star is drawn fully opaque; a non-favorite's (below) is dimmed
                    // to 0.35 alpha.
                    imgView.SetAlpha(1f);
			    }
                else
                {
                    drawable = Resource.Drawable.star_small_off;
                    ImageView imgView = view.FindViewById<ImageView>(Resource.Id.myTeamsIconView);
                    imgView.SetImageResource(drawable);
                    imgView.SetAlpha((float)0.35);
                }

                // The touch handler only receives the sender, so every value it needs to add or
                // remove the favorite travels in this tag.
                JavaDictionary<string, string> tag = new JavaDictionary<string, string>();
                tag["IsFavorite"] = (isFavorite) ? "1" : "0";
                tag["FavoriteId"] = favoriteId;
                tag["TeamId"] = item.ID;
                tag["TeamName"] = item.Name;
                tag["RowId"] = item.RowId;
                tag["RowName"] = item.RowName;
                tag["PoolId"] = item.PoolId;
                tag["PoolName"] = item.PoolName;
                tag["TourYear"] = item.TourYear;
                myTeamIconView.Tag = tag;

                return view;
            }

            private void myTeamIconView_Touch(object sender, View.TouchEventArgs e)
            {
                // Only the finger-up event acts, so a tap toggles once and the down and move
                // events are ignored.
                if (e.Event.Action == MotionEventActions.Up)
                {
                    JavaDictionary<string, string> myTag = (JavaDictionary<string, string>)(sender as ImageView).Tag;
                    bool isFavorite = myTag["IsFavorite"] == "1";
                    string favoriteId = myTag["FavoriteId"];
                    string teamId = myTag["TeamId"];
                    string teamName = myTag["TeamName"];
                    string rowId = myTag["RowId"];
                    string rowName = myTag["RowName"];
                    string poolId = myTag["PoolId"];
                    string poolName = myTag["PoolName"];
                    string tourYear = myTag["TourYear"];

                    // The adapter must have been built with a ClubTeamsActivity as its context.
                    // "1" in IsFavorite deletes by FavoriteId; any other value adds the team with
                    // its row and pool.
                    if (isFavorite)
                    {
                        (context as ClubTeamsActivity).HandleTeamListRowFavoriteClicked(favoriteId);
                    }
                    else
                    {
                        (context as ClubTeamsActivity).HandleTeamListRowFavoriteClicked(teamId, teamName, rowId, rowName, poolId, poolName, tourYear);
                    }
                }
            }
        }
    }
}
