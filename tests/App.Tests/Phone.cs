using Android.App;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>Starts the app as a user does, from MainActivity on the stand-in device, with a fresh files folder.</summary>
    public static class Phone
    {
        public static readonly System.Reflection.Assembly App = typeof(SyteRo.Resource).Assembly;

        public static void Start()
        {
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
            // A fresh process each start: the database's tables are made anew in the new files folder.
            typeof(TalreLio.DAL.SQLite.DbFactory).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // ... and the app-wide state and shared view models of Global are new too.
            foreach (var name in new[] { "instance", "teamCardViewModel", "jallalixActivityViewModel" })
                typeof(TalreLio.Global).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Device.Boot(App);
            Device.StartLauncher(App);
            Device.Wait(300);
        }

        /// <summary>Pumps the device until the screen (with any dialog) shows the text.</summary>
        public static string WaitFor(string text, int ms = 10000)
        {
            var until = DateTime.Now.AddMilliseconds(ms);
            string screen;
            while (!(screen = Device.Dump()).Contains(text))
            {
                Assert.True(DateTime.Now < until, $"'{text}' not shown:\n{screen}");
                Device.Wait(100);
            }
            return screen;
        }

        public static T Current<T>() where T : Activity
        {
            WaitFor(typeof(T).FullName);
            return (T)Device.CurrentActivity;
        }
    }
}
