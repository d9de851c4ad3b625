// Stands in for the Android API (Android.Telephony): the device id is the emulator's, all zeros.
namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }

        public string DeviceId => "000000000000000";
    }
}
