// Stands in for the Android API (Java.Text): patterns use the letters that Java and .NET share (d M y H m s).
using System;
using System.Globalization;

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        readonly string pattern;

        public SimpleDateFormat(string pattern) { this.pattern = pattern; }

        // Takes a Date or its milliseconds since 1970, shown in the device's time zone and language.
        public string Format(Java.Lang.Object obj)
        {
            long ms = obj is Java.Util.Date d ? d.Time : Convert.ToInt64(obj.Value, CultureInfo.InvariantCulture);
            return DateTimeOffset.FromUnixTimeMilliseconds(ms).ToLocalTime().ToString(pattern, CultureInfo.CurrentCulture);
        }
    }
}
