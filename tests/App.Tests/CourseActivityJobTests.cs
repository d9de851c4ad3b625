using Android.App;
using TalreLio.DAL.SQLite.Entity;
using Android.Views;
using Android.Widget;
using Xunit;
using Xunit.Abstractions;

namespace App.Tests
{
    [Collection("Server")]
    public class CourseActivityJobTests
    {
        readonly ITestOutputHelper output;
        public CourseActivityJobTests(ITestOutputHelper output) => this.output = output;

        static void ToolBox(int userId = 9001, int personId = 711)
        {
            Phone.Start();
            Phone.WaitFor("Sportstasken");
            Device.Wait(5500); // the home screen asks for the permissions (location among them) after 5 s
            new UserAccount { UserId = userId, PersonId = personId, Username = "annemarie", Password = "Håndbold2026!", LoggedIn = 1 }.Save();
            Device.Tap("Sportstasken");
            Phone.WaitFor("Foreningsopgaver");
        }

        // The first shown view of a kind that matches, beside the anchor view: the spinners, buttons and check boxes built in code have no id.
        static T Near<T>(string anchor, Func<T, bool> match) where T : View => Shown((View)Device.Find(anchor).Parent, match);

        static T Shown<T>(View v, Func<T, bool> match) where T : View
        {
            if (v.Visibility != ViewStates.Visible) return null;
            if (v is T t && match(t)) return t;
            for (int i = 0; v is ViewGroup g && i < g.ChildCount; i++)
                if (Shown(g.GetChildAt(i), match) is T found) return found;
            return null;
        }

        static void TapNear(string anchor, string text)
        {
            for (View v = Near<TextView>(anchor, t => t.Text == text); v != null && !v.PerformClick(); v = (View)v.Parent) { }
            Device.RunPending();
        }

        [Fact]
        public void Explore()
        {
            ToolBox();
            Device.Tap("Kursus");
            Phone.WaitFor("Forstået");
            Device.Tap("Forstået");
            Device.Tap("Ikke valgt");
            Device.Tap("0-40 km");
            TapNear("Distance", "Søg");
            Device.SetLocation(55.70, 12.57);
            Phone.WaitFor("Træner 1 – Børn og unge");
            Device.Tap("Træner 1 – Børn og unge");
            Phone.WaitFor("Medbring indendørssko");
            Device.Tap("Tilmeld");
            Phone.WaitFor("Videre");
            Near<CheckBox>("Modul 2: Spil og leg", c => c.Id == 1102).Checked = true;
            Device.Tap("Videre");
            Phone.WaitFor("Send anmodning");
            Device.Tap("Vælg forening");
            Device.Tap("Østerbro Håndboldklub");
            Device.Tap("Send anmodning");
            Phone.WaitFor("Anmodningen om betaling er sendt til Østerbro Håndboldklub");
            Device.Tap("Ok");
            Phone.WaitFor("Afslut");
            output.WriteLine(Device.Dump());
            Device.Tap("Afslut");
            Phone.WaitFor("Ret indstillinger");
            Device.Tap("Mine");
            Device.Wait(2000);
            output.WriteLine(Device.Dump());
        }
    }
}
