// Stands in for the Android API (Java.Util, .Jar). A time zone is looked up by its id in the machine's zones.
using System;

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        public long Time { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    public class TimeZone : Java.Lang.Object
    {
        internal TimeZoneInfo Info;

        public static TimeZone GetTimeZone(string id) => new TimeZone { Info = TimeZoneInfo.FindSystemTimeZoneById(id) };
    }
}

namespace Java.Util.Jar
{
    // Stays empty: the app imports it with `using static`, and a member here could shadow the app's names.
    public class Attributes : Java.Lang.Object
    {
    }
}
