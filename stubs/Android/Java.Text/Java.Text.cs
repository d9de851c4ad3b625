// Stands in for the Android API (Java.Text): patterns use the letters that Java and .NET share (d M y H m s).
using System;
using System.Globalization;

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        readonly string pattern;

        public SimpleDateFormat(string pattern) { this.pattern = pattern; }

        public Java.Util.TimeZone TimeZone { get; set; }

        // Takes a Date or its milliseconds since 1970, shown in the set time zone (else the device's) and language.
        public string Format(Java.Lang.Object obj)
        {
            long ms = obj is Java.Util.Date d ? d.Time : Convert.ToInt64(obj.Value, CultureInfo.InvariantCulture);
            var time = DateTimeOffset.FromUnixTimeMilliseconds(ms);
            time = TimeZone == null ? time.ToLocalTime() : TimeZoneInfo.ConvertTime(time, TimeZone.Info);
            return time.ToString(pattern, CultureInfo.CurrentCulture);
        }
    }
}
