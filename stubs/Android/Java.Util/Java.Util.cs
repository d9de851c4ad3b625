// Stands in for the Android API (Java.Util, .Jar).
using System;

namespace Java.Util
{
    public class Date : Java.Lang.Object
    {
        public long Time { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}

namespace Java.Util.Jar
{
    // Stays empty: the app imports it with `using static`, and a member here could shadow the app's names.
    public class Attributes : Java.Lang.Object
    {
    }
}
