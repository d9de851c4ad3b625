// Stands in for the AndroidHUD binding's Resource class: ids that SyteRo.Resource.UpdateIdValues() assigns.

namespace AndroidHUD
{
    [global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource
    {
        public partial class Attribute
        {
            public static int ahBarColor;
            public static int ahBarLength;
            public static int ahBarWidth;
            public static int ahCircleColor;
            public static int ahDelayMillis;
            public static int ahRadius;
            public static int ahRimColor;
            public static int ahRimWidth;
            public static int ahSpinSpeed;
            public static int ahText;
            public static int ahTextColor;
            public static int ahTextSize;
        }

        public partial class Drawable
        {
            public static int ic_errorstatus;
            public static int ic_successstatus;
            public static int roundedbg;
            public static int roundedbgdark;
        }

        public partial class Id
        {
            public static int loadingImage;
            public static int loadingProgressBar;
            public static int loadingProgressWheel;
            public static int textViewStatus;
        }

        public partial class Layout
        {
            public static int loading;
            public static int loadingimage;
            public static int loadingprogress;
        }

        public partial class String
        {
            public static int library_name;
        }

        public partial class Styleable
        {
            public static int[] ProgressWheel;
            public static int ProgressWheel_ahBarColor;
            public static int ProgressWheel_ahBarLength;
            public static int ProgressWheel_ahBarWidth;
            public static int ProgressWheel_ahCircleColor;
            public static int ProgressWheel_ahDelayMillis;
            public static int ProgressWheel_ahRadius;
            public static int ProgressWheel_ahRimColor;
            public static int ProgressWheel_ahRimWidth;
            public static int ProgressWheel_ahSpinSpeed;
            public static int ProgressWheel_ahText;
            public static int ProgressWheel_ahTextColor;
            public static int ProgressWheel_ahTextSize;
        }
    }
}
