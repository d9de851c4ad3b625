// Stands in for the Android API (AndroidX): AppCompat activities, compat helpers; permissions are granted.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;

namespace AndroidX.Activity
{
    public class ComponentActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Activity.ComponentActivity
    {
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    // Only imported by the app; a namespace needs a type to exist.
    internal static class Namespace
    {
    }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission(Context context, string permission) => Permission.Granted;
        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => Device.GrantPermissions(activity, permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public class DrawableCompat : Java.Lang.Object
    {
        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tintColor) { }
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable) => drawable;
    }
}

namespace AndroidX.Core.View
{
    public class ViewCompat : Java.Lang.Object
    {
        public static void SetBackgroundTintList(Android.Views.View view, ColorStateList tint) { }
    }
}
