// Stands in for the Android API (Android.Views.InputMethods): the keyboard is a shown/hidden flag.
using System;
using Android.OS;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
    }

    [Flags]
    public enum ShowFlags
    {
    }

    public enum ImeAction
    {
        Search = 3,
        Done = 6,
    }

    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }

        internal View SoftInputTarget;

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            SoftInputTarget = view;
            return true;
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            bool shown = SoftInputTarget != null;
            SoftInputTarget = null;
            return shown;
        }
    }
}
