// Stands in for the Android API (Android.Provider).
using System.IO;
using Android.Content;
using Android.Graphics;

namespace Android.Provider
{
    public sealed class MediaStore : Java.Lang.Object
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public class MediaColumns : Java.Lang.Object
        {
            public const string Data = "_data";
        }

        public sealed class Images : Java.Lang.Object
        {
            public sealed class Media : Java.Lang.Object
            {
                // Only file URIs can be opened: the stand-in has no content providers.
                public static Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url)
                {
                    using (var s = File.OpenRead(url.Path ?? throw new FileNotFoundException(url.ToString())))
                        return BitmapFactory.DecodeStream(s);
                }
            }
        }
    }
}
