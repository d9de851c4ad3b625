/*
 * Shows one venue either as a map or just as a titled sub-header. Venue details arrive as intent
 * extras and are copied into a Stadium DTO during OnCreate. When the ShowMap extra is true, a
 * MapView is created, receives forwarded lifecycle calls, and loads its map asynchronously. Once
 * the map is ready, an address string is built and handed to the view model for geocoding. The
 * view model's StadiumGeoPoints then drives HandleGeoPointsChanged, which zooms to the first point
 * with a marker, or to the device's last known location or a fixed fallback when there is none;
 * the view model's IsBusy flag shows or hides a spinner.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ReactiveUI;
using System.Linq;
using System.Reactive.Linq;
using TalreLio.ViewModel;
using SyteRo.Classes;
using SyteRo.Activities.Base;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using SyteRo.Helper;
using TalreLio.GeoCoding;
using AlreTor.Analytics.Core;

namespace SyteRo.Activities.VenueInfo
{
	using LocationManager = Android.Locations.LocationManager;
	[Activity (Label = "StadiumActivity")]			
	public class StadiumActivity : BaseReactiveActivity, IViewFor<StadiumViewModel>
	{
		#region ApiKeys
		/// <summary>
		/// Picks the debug or deploy maps key by whether the app version is a developer build.
		/// </summary>
		static string ApiKey
		{
			get
			{
				if (Global.Instance.AppVersion.IsDeveloper)
				{
					return GlobalUI.Instance.GoogleMapsApiKeyDebug;
				}
				else
				{
					return GlobalUI.Instance.GoogleMapsApiKeyDeploy;
				}
			}
		}
		/// <summary>
		/// GetMapAsync needs a Java-side IOnMapReadyCallback, so this Java.Lang.Object subclass
		/// forwards the call to the activity's private OnMapReady.
		/// </summary>
		class MapReadyCallback : Java.Lang.Object, IOnMapReadyCallback
		{
			readonly StadiumActivity activity;

			public MapReadyCallback(StadiumActivity activity)
			{
				this.activity = activity;
			}

			public void OnMapReady(GoogleMap googleMap)
			{
				activity.OnMapReady(googleMap);
			}
		}
		#endregion
		// The page container of the base layout.
		RelativeLayout contentLayout => MainView;


        /// <summary>
        /// Used by every camera position built here, keeping north at the top.
        /// </summary>
        private const float BEARING = 0f;

		TalreLio.DAL.WebService.AppService.DTO.Stadium Stadium;
		/// <summary>
		/// Stays false unless the ShowMap extra is present.
		/// </summary>
		bool ShowMap;

		MapView mapView;
		GoogleMap map;

		/// <summary>
		/// First geocoded point; once set, GeoLocateTarget returns without geocoding again.
		/// </summary>
		GeoPoint targetLocation;

		/// <summary>
		/// Ensures GATrack(lat, lon) sends its page view at most once per activity instance.
		/// </summary>
		bool didTrackLocation;

		public StadiumViewModel ViewModel { get; set; }

		/// <summary>
		/// Non-generic IViewFor access maps onto the typed property; the setter's cast throws for
		/// any other model type.
		/// </summary>
		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (StadiumViewModel)value; }
		}

		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			HideBottomBar ();
			SetupNavigationBar(backButton: true);

			// The view model must exist before SetValueObservables subscribes to it, and
			// GetStadiumData must run before SetupSubHeader reads Stadium.Name.
			ViewModel = new StadiumViewModel();

			SetValueObservables();
			GetStadiumData();

			SetupSubHeader(Stadium.Name, GravityFlags.Center);

            if (ShowMap)
			{
				SetTitle("Kort");

				mapView = new MapView(this);
				// Fills the parent and sits below the view with id 50000.
				mapView.LayoutParameters = new RelativeLayout.LayoutParams(AbsoluteLayout.LayoutParams.MatchParent, AbsoluteLayout.LayoutParams.MatchParent);
				(mapView.LayoutParameters as RelativeLayout.LayoutParams).AddRule(LayoutRules.Below, 50000);
				contentLayout.AddView(mapView);

				// MapView needs OnCreate with the saved state before GetMapAsync; the overrides
				// below forward the remaining lifecycle calls.
				mapView.OnCreate(savedInstanceState);
				mapView.GetMapAsync(new MapReadyCallback(this));
			}
			else
			{
				SetTitle("Spillested");
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// mapView is null when ShowMap is false, hence the null checks in every lifecycle
			// override.
			if (mapView != null) mapView.OnResume();
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			if (mapView != null) mapView.OnPause();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			if (mapView != null) mapView.OnDestroy();
		}

		protected override void OnSaveInstanceState (Android.OS.Bundle outState)
		{
			base.OnSaveInstanceState (outState);
			if (mapView != null) mapView.OnSaveInstanceState(outState);
		}

		public override void OnLowMemory ()
		{
			base.OnLowMemory ();
			if (mapView != null) mapView.OnLowMemory();
		}

		//--> Bind all signals here
		private void SetValueObservables()
		{
			// ObserveOn uses the context captured here, the UI thread during OnCreate, so the HUD
			// calls run on it.
			this.valueObservables.Add(this.ViewModel.WhenAnyValue(x => x.IsBusy).ObserveOn(SynchronizationContext.Current).Subscribe((busy) =>
			{
				if (busy)
				{
					this.ShowSpinnerHud();
				}
				else
				{
					this.DismissHud();
				}
			}));
			// Null is filtered so the unset initial value triggers nothing; an empty list still
			// reaches the handler and zooms to the device location.
			this.valueObservables.Add(this.ViewModel.WhenAnyValue(vm => vm.StadiumGeoPoints).Where(x => x != null).ObserveOn(SynchronizationContext.Current).Subscribe((_) =>
			{
				this.HandleGeoPointsChanged();
			}));
		}

		/// <summary>
		/// Each extra is copied only when present, so missing ones keep the DTO's defaults;
		/// Latitude and Longitude are stored, but the map code below geocodes the address instead.
		/// </summary>
		void GetStadiumData()
		{
			Stadium = new TalreLio.DAL.WebService.AppService.DTO.Stadium();

			if (Intent.HasExtra ("Address"))
            {
				Stadium.Address = Intent.Extras.GetString ("Address");
            }
			if (Intent.HasExtra ("City"))
            {
				Stadium.City = Intent.Extras.GetString ("City");
            }
			if (Intent.HasExtra ("Id"))
            {
				Stadium.ID = Intent.Extras.GetString ("Id"); 
            }
			if (Intent.HasExtra ("LocalCity"))
            {
				Stadium.LocalCity = Intent.Extras.GetString ("LocalCity");
            }
			if (Intent.HasExtra ("Name"))
            {
				Stadium.Name = Intent.Extras.GetString ("Name");
            }
			if (Intent.HasExtra ("Number"))
            {
				Stadium.Number = Intent.Extras.GetString ("Number");
            }
			if (Intent.HasExtra ("Zip"))
            {
				Stadium.Zip = Intent.Extras.GetString ("Zip");
            }
			if (Intent.HasExtra ("Latitude"))
            {
				Stadium.Latitude = Intent.Extras.GetDouble ("Latitude");
            }
			if (Intent.HasExtra ("Longitude"))
            {
				Stadium.Longitude = Intent.Extras.GetDouble ("Longitude");
            }
			if (Intent.HasExtra ("ShowMap"))
            {
				ShowMap = Intent.Extras.GetBoolean ("ShowMap");
            }
		}

		void GeoLocateTarget()
		{
			var address = "";
			if (targetLocation != null) return;

			// Parts are trimmed and joined by commas: Address "Main St 1", LocalCity "North", Zip
			// "2000", City "Town" gives "Main St 1,North,2000,Town"; without a visible local city
			// it gives "Main St 1,2000,Town".
			if (Stadium.LocalCity.HasVisibleCharacters())
			{
				address = String.Format("{0},{1},{2},{3}", Stadium.Address.Trim(), Stadium.LocalCity.Trim(), Stadium.Zip.Trim(), Stadium.City.Trim());
			}
			else
			{
				address = String.Format("{0},{1},{2}", Stadium.Address.Trim(), Stadium.Zip.Trim(), Stadium.City.Trim());
			}

			Console.WriteLine("GeoLocating: {0}", address);
			// The result arrives later through the StadiumGeoPoints subscription, not as a return
			// value.
			this.ViewModel.GeoLocateTarget(address);
		}

		void HandleGeoPointsChanged()
		{
			// Only the first geocoded point is used; any others are ignored.
			if (this.ViewModel.StadiumGeoPoints.NotNullAndAny())
			{
				this.targetLocation = this.ViewModel.StadiumGeoPoints[0];
				ZoomToTarget();
			}
			else
			{
				ZoomToMyLocation();
			}
		}

		void OnMapReady(GoogleMap googleMap)
		{
			map = googleMap;

			if (map != null)
			{
				try
				{
					// Geocoding starts only here, after the map exists, so the later zoom calls
					// have a map to act on; any setup error shows a toast instead.
					MapsInitializer.Initialize(this);
					map.MyLocationEnabled = true;
					map.UiSettings.ZoomControlsEnabled = true;

					GeoLocateTarget();
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.Message);
					Toast.MakeText(this, "Hovsa, der skete en fejl under klargøring af kortet!", ToastLength.Short).Show();
				}
			}
		}

		void ZoomToMyLocation()
		{
			try
			{
				// Asks for the best provider with enabledOnly false, so a disabled provider can be
				// chosen and its last location used.
				LocationManager locationManager = (LocationManager)this.GetSystemService("location");
				var myLocation = locationManager.GetLastKnownLocation(locationManager.GetBestProvider(new Criteria(), false));

				if (myLocation != null)
				{
					// A zoom-13 move to the point is followed at once by a closer camera at zoom
					// 17, bearing BEARING and tilt 40.
					map.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(myLocation.Latitude, myLocation.Longitude), 13f));

					CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
					builder.Target(new LatLng(myLocation.Latitude, myLocation.Longitude));
					builder.Zoom(17f);
					builder.Bearing(StadiumActivity.BEARING);
					builder.Tilt(40);

					CameraPosition cameraPosition = builder.Build();
					map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
				}
				else
				{
					// No known location: falls back to a fixed coordinate, parsed with the
					// invariant culture so the decimal point reads the same under any device
					// locale.
					myLocation = new Location("")
					{
						Latitude = double.Parse("55.6475097", System.Globalization.CultureInfo.InvariantCulture),
						Longitude = double.Parse("12.4151249", System.Globalization.CultureInfo.InvariantCulture)
					};
					map.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(myLocation.Latitude, myLocation.Longitude), 13f));

					CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
					builder.Target(new LatLng(myLocation.Latitude, myLocation.Longitude));
					builder.Zoom(17f);
					builder.Bearing(StadiumActivity.BEARING);
					builder.Tilt(40);

					CameraPosition cameraPosition = builder.Build();
					map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		/// <summary>
		/// Adds a marker titled with the venue name on each call, then runs the same two-step
		/// camera animation as ZoomToMyLocation.
		/// </summary>
		void ZoomToTarget()
		{
			try
			{
				if (targetLocation != null)
				{
					LatLng latLng = new LatLng(targetLocation.Latitude, targetLocation.Longitude);

					var marker = new MarkerOptions();
					marker.SetPosition(latLng);
					marker.SetTitle(Stadium.Name);
					map.AddMarker(marker);

					map.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(latLng, 13f));

					CameraPosition.Builder builder = CameraPosition.InvokeBuilder();
					builder.Target(new LatLng(targetLocation.Latitude, targetLocation.Longitude));
					builder.Zoom(17f);
					builder.Bearing(StadiumActivity.BEARING);
					builder.Tilt(40);

					CameraPosition cameraPosition = builder.Build();
					map.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraPosition));
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

        #region Google Analytics
		/// <summary>
		/// Page views sent through AppAnalyticsTracker; location and navigation views join address
		/// parts with '|', e.g. "Main St 1|2000|Town".
		/// </summary>
		static void GATrack()
        {
            AppAnalyticsTracker.TrackPageView($"Map", null);
        }

        void GATrackInfo()
        {
			// Sends the venue id taken from the intent extras as the "ID" parameter.
			AppAnalyticsTracker.TrackPageView($"VenueInfo", new AnalyticsTrackingParameter("ID", Stadium.ID.ToString()));
        }

        void GATrack(double lat, double lon)
        {
            // Returns early after the first successful send, so repeated calls add nothing.
            if (didTrackLocation) return;

            var address = $"{Stadium.Address}|{Stadium.Zip}|{Stadium.City}";

			AppAnalyticsTracker.TrackPageView($"Map/Location", new AnalyticsTrackingParameter("Address", address), new AnalyticsTrackingParameter("Latitude", lat.ToString()), new AnalyticsTrackingParameter("Longitude", lon.ToString()));

            didTrackLocation = true;
        }

        void GATrackNavigation()
        {
            var address = $"{Stadium.Address}|{Stadium.Zip}|{Stadium.City}";

			AppAnalyticsTracker.TrackPageView($"Map/Navigation", new AnalyticsTrackingParameter("Address", address));
        }
        #endregion
    }
}
