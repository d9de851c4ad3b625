using Android.App;
using Android.Views;
using Android.Widget;
using TalreLio.DAL.SQLite.Entity;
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
            // ... and MainActivity's once-a-start setup runs again.
            typeof(SyteRo.Activities.Main.MainActivity).GetField("FromMainLauncher", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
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

        /// <summary>Stores the account and its user types as the app keeps them after a login.</summary>
        public static void SignIn(int userId, int personId, string username, string password, params int[] types)
        {
            new UserAccount().ClearTable();
            new UserAccount { UserId = userId, PersonId = personId, Username = username, Password = password, LoggedIn = 1 }.Save();
            UserType.Save(types.Select(t => new UserType { TypeID = t }).ToList());
        }

        /// <summary>Waits until the view is on the top screen (no dialog or spinner over it).</summary>
        public static View Shown(string text)
        {
            for (var until = DateTime.Now.AddSeconds(10); ; Device.Wait(100))
            {
                try { return Device.Find(text); }
                catch (ArgumentException) { Assert.True(DateTime.Now < until, $"'{text}' not on top:\n" + Device.Dump()); }
            }
        }

        /// <summary>Types into the field that follows the label (the fields have no text or hint of their own).</summary>
        public static void TypeAfter(string label, string text)
        {
            var l = Shown(label);
            var g = (ViewGroup)l.Parent;
            int i = 0;
            while (g.GetChildAt(i) != l) i++;
            var field = (EditText)g.GetChildAt(i + 1);
            field.RequestFocus();
            field.Text = text;
            Device.RunPending();
        }

        public static IEnumerable<View> Kids(View v) => v is ViewGroup g ? Enumerable.Range(0, g.ChildCount).Select(g.GetChildAt) : Enumerable.Empty<View>();

        /// <summary>The view and the views inside it, depth first; shownOnly leaves out a view that is not visible and what it holds.</summary>
        public static IEnumerable<View> Descendants(View v, bool shownOnly = false) =>
            shownOnly && v.Visibility != ViewStates.Visible ? Enumerable.Empty<View>() : new[] { v }.Concat(Kids(v).SelectMany(k => Descendants(k, shownOnly)));
    }
}
