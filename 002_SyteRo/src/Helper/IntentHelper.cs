/*
 * Static helpers that build Android intents and start them from the given context. They open the
 * main screen, the venue info screen, the phone dialer, a browser, an e-mail chooser, turn-by-turn
 * navigation, and an app store page. Each call starts exactly one activity.
 */
using Android.Content;
using Android.OS;
using Android.Net;
using TalreLio.DAL.WebService;
using TalreLio;
using TalreLio.DAL.WebService.AppService.DTO;
using SyteRo.Activities.Main;
using SyteRo.Activities.VenueInfo;



namespace SyteRo.Helper
{
    public class IntentHelper
    {
        /// <summary>
        /// ClearTop brings an existing MainActivity on the back stack to the front and finishes the
        /// activities above it. A home-button navigation also sets the global IsNavigatingToRoot
        /// flag before starting.
        /// </summary>
        public static void StartMainActivity(Context context, bool clearStack = true, bool fromHomeButton = false)
        {
            Intent intent = new Intent(context, typeof(MainActivity));

            if (clearStack)
                intent.SetFlags(ActivityFlags.ClearTop);

            if (fromHomeButton == true)
            {
                intent.PutExtra("FromHomeNavigation", true);
                Global.Instance.IsNavigatingToRoot = true;
            }
                
            context.StartActivity(intent);
        }

        /// <summary>
        /// Every entry of the given bundle is copied into the intent's extras.
        /// </summary>
        public static void StartMainActivity(Context context, global::Android.OS.Bundle extras)
        {
            Intent intent = new Intent(context, typeof(MainActivity));
            intent.PutExtras(extras);

            context.StartActivity(intent);
        }

        /// <summary>
        /// ActionDial only opens the dialer with the number filled in; the user still has to place
        /// the call.
        /// </summary>
        public static void StartPhoneDialer(Context context, string phoneNo)
        {
            Intent intent = new Intent(Intent.ActionDial);

            intent.SetData(Android.Net.Uri.Parse(string.Format("tel:{0}", phoneNo)));                
            context.StartActivity(intent);
        }

        public static void StartBrowser(Context context, string url)
        {
            Intent intent = new Intent(Intent.ActionView);

            intent.SetData(Android.Net.Uri.Parse(url));
            context.StartActivity(intent);
        }

        /// <summary>
        /// ExtraEmail expects a string array, so the single recipient is wrapped in one. Subject
        /// and body default to empty strings.
        /// </summary>
        public static void StartEmailChooser(Context context, string recipient, string subject = "", string message = "")
        {
            Intent intent = new Intent(Intent.ActionSend);
            intent.SetType("plain/text");
            intent.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { recipient });
            intent.PutExtra(Android.Content.Intent.ExtraSubject, subject);
            intent.PutExtra(Android.Content.Intent.ExtraText, message);
            context.StartActivity(Intent.CreateChooser(intent, "Send e-mail"));
        }

        /// <summary>
        /// The address is appended to the navigation URI as given, with no escaping.
        /// </summary>
        public static void StartNavigationApp(Context context, string addressString)
        {
            Uri uri = Uri.Parse("google.navigation:q=" + addressString);
            Intent intent = new Intent(Intent.ActionView, uri);

            context.StartActivity(intent);
        }

        /// <summary>
        /// Produces a query such as "q=55.6,12.5" from the two strings in latitude, longitude
        /// order.
        /// </summary>
        public static void StartNavigationApp(Context context, string latitude, string longitude)
        {
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(string.Format("google.navigation:q={0},{1}", latitude, longitude)));
            context.StartActivity(intent);
        }

        public static void OpenGooglePlay(Context context)
        {
            Intent intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse("market://details?id=dk.jallalix.haandbold"));
            context.StartActivity(intent);
        }

        /// <summary>
        /// The venue and its club stadium list travel as JSON strings under the "venue" and
        /// "stadiumList" keys. venue.StadiumInfoList must be non-null.
        /// </summary>
        public static void StartVenueInfoActivity(Context context, Stadium venue)
        {
            Intent intent = new Intent(context, typeof(VenueInfoActivity));
            intent.PutExtra("venue", venue.ToJson());
            intent.PutExtra("stadiumList", venue.StadiumInfoList.ClubStadiums.ToJson());
            context.StartActivity(intent);
        }
    }
}
