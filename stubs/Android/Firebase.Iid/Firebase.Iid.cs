// Stands in for the push provider (Firebase Cloud Messaging's instance id, Xamarin.Firebase.Iid): it hands the app this device's push token.
namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The token the provider issued to this device, made once a run.</summary>
        public string Token { get; } = "standin-" + System.Guid.NewGuid().ToString("N");
    }
}
