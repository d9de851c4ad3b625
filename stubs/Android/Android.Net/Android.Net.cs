// Stands in for the Android API (Android.Net, .Wifi).
using Android.OS;

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object, IParcelable
    {
        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);
        public static Uri Parse(string uriString) => new StringUri(uriString);

        // The part between the authority and the query, decoded; null for an opaque URI such as "tel:1".
        public virtual string Path
        {
            get
            {
                var s = ToString();
                if (s.Contains("://") && System.Uri.TryCreate(s, System.UriKind.Absolute, out var u))
                    return System.Uri.UnescapeDataString(u.AbsolutePath);
                int colon = s.IndexOf(':'), slash = s.IndexOf('/');
                if (colon >= 0 && (slash < 0 || colon < slash))
                    return null;
                int end = s.IndexOfAny(new[] { '?', '#' });
                return end < 0 ? s : s.Substring(0, end);
            }
        }
    }

    internal sealed class StringUri : Uri
    {
        readonly string value;
        internal StringUri(string value) { this.value = value; }
        public override string ToString() => value;
    }
}

namespace Android.Net.Wifi
{
    // Since Android 6 every app reads the same fixed MAC address.
    public class WifiInfo : Java.Lang.Object
    {
        public string MacAddress => "02:00:00:00:00:00";
    }

    public class WifiManager : Java.Lang.Object
    {
        internal WifiManager() { }

        public bool IsWifiEnabled { get; private set; } = true;
        public WifiInfo ConnectionInfo { get; } = new WifiInfo();

        public bool SetWifiEnabled(bool enabled)
        {
            IsWifiEnabled = enabled;
            return true;
        }
    }
}
