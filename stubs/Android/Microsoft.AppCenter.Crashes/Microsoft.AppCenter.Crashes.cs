// Stands in for the Microsoft.AppCenter.Crashes package: an error is written to the console, nothing is sent.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            Console.WriteLine("Crashes.TrackError: {0}: {1}", exception.GetType().Name, exception.Message);
        }
    }
}
