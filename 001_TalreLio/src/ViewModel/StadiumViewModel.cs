/*
 * Geocodes an address and publishes the resulting points through StadiumGeoPoints, with IsBusy set
 * for the duration. GeoLocateTarget subscribes to the geocoder's completion and failure events
 * before starting it. It handles a result on the caller's synchronization context and then
 * disposes its own subscription.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Linq;
using TalreLio.GeoCoding;
using System.Reactive.Threading.Tasks;


namespace TalreLio.ViewModel
{
	public class StadiumViewModel : Base.BaseReactiveViewModel
	{
		List<GeoPoint> stadiumGeoPoints;
		public List<GeoPoint> StadiumGeoPoints {
			get { return stadiumGeoPoints; } 
			set { this.RaiseAndSetIfChanged (ref stadiumGeoPoints, value); }
		}

		public void GeoLocateTarget(string address)
		{
			IsBusy = true;
			var geocoder = new GoogleMapsGeoCoder(address);
			IDisposable subscription = null;
			// The subscription variable is declared first so the handler can dispose it after the
			// first event it handles.
			subscription = Observable.Merge<EventPattern<GeoCoderEventArgs>>(
				Observable.FromEventPattern<GeoCoderEventArgs>(geocoder, "OnComplete"),
				Observable.FromEventPattern<GeoCoderEventArgs>(geocoder, "OnFailure"))
				.ObserveOn(SynchronizationContext.Current)
				.Subscribe(result => {
					IsBusy = false;
					switch (result.EventArgs.EventName) {
						case "OnComplete":
							StadiumGeoPoints = result.EventArgs.Result.ToList();
							break;
						case "OnFailure":
							AlreTor.BLL.RxUI.RxInteraction.Command.ShowAlertDialog(TXT.Get("data_loading_error"));
							// A failure still replaces the list, with an empty one, so bound views
							// drop earlier points.
							StadiumGeoPoints = new List<GeoPoint>();
							break;
					}
					subscription.Dispose();
				});
			// Run is called last, after both events are subscribed.
			geocoder.Run();
		}
	}
}
