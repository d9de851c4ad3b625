// Stands in for the Google Play services Maps binding: the map keeps its camera and markers and draws nothing.
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Widget;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        internal UiSettings() { }
        public bool ZoomControlsEnabled { get; set; }
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal readonly LatLng Target;
        internal readonly float? Zoom;
        internal readonly CameraPosition Position;

        internal CameraUpdate(LatLng target, float? zoom, CameraPosition position)
        {
            Target = target;
            Zoom = zoom;
            Position = position;
        }
    }

    public sealed class CameraUpdateFactory : Java.Lang.Object
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(null, null, cameraPosition);
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(latLng, zoom, null);
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        internal readonly List<Marker> Markers = new List<Marker>();

        internal GoogleMap() { }

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2, 0, 0);
        public bool MyLocationEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options.Position, options.Title);
            Markers.Add(marker);
            return marker;
        }

        // The camera moves at once; the animation takes no time.
        public void AnimateCamera(CameraUpdate update)
        {
            var c = CameraPosition;
            CameraPosition = update.Position ?? new CameraPosition(update.Target, update.Zoom.Value, c.Tilt, c.Bearing);
        }
    }

    public sealed class MapsInitializer : Java.Lang.Object
    {
        public static int Initialize(Context context) => 0;
    }

    public class MapView : FrameLayout
    {
        internal readonly GoogleMap map = new GoogleMap();

        public MapView(Context context) : base(context) { }

        // The map is handed over on the main looper, as Play services does.
        public void GetMapAsync(IOnMapReadyCallback callback) => new Handler(Looper.MainLooper).Post(() => callback.OnMapReady(map));

        public void OnCreate(Bundle savedInstanceState) { }
        public void OnDestroy() { }
        public void OnLowMemory() { }
        public void OnPause() { }
        public void OnResume() { }
        public void OnSaveInstanceState(Bundle outState) { }
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public readonly double Latitude;
        public readonly double Longitude;

        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    public sealed class Marker : Java.Lang.Object
    {
        internal Marker(LatLng position, string title)
        {
            Position = position;
            Title = title;
        }

        public LatLng Position { get; }
        public string Title { get; }
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position;
        internal string Title;

        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public readonly LatLng Target;
        public readonly float Zoom;
        public readonly float Tilt;
        public readonly float Bearing;

        internal CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = bearing;
        }

        public static Builder InvokeBuilder() => new Builder();

        public sealed class Builder : Java.Lang.Object
        {
            LatLng target;
            float zoom, tilt, bearing;

            internal Builder() { }

            public Builder Bearing(float bearing) { this.bearing = bearing; return this; }
            public Builder Target(LatLng location) { target = location; return this; }
            public Builder Tilt(float tilt) { this.tilt = tilt; return this; }
            public Builder Zoom(float zoom) { this.zoom = zoom; return this; }
            public CameraPosition Build() => new CameraPosition(target, zoom, tilt, bearing);
        }
    }
}
