// Stands in for the Android API (Android.Manifest and the framework's Android.Resource ids).
namespace Android
{
    public sealed class Manifest : Java.Lang.Object
    {
        public sealed class Permission : Java.Lang.Object
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int StateEnabled = 16842910;
        }

        public sealed class Drawable
        {
            public const int IcMenuSearch = 17301583;
            public const int IcMenuShare = 17301586;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }

        public sealed class String
        {
            public const int Ok = 17039370;
        }

        public sealed class Style
        {
            public const int AnimationDialog = 16973825;
        }
    }
}
