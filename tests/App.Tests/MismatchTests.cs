using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.TeamCard;
using TalreLio;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.ViewModel;
using Xunit;
using Xunit.Abstractions;

namespace App.Tests
{
    [Collection("Server")]
    public class MismatchTests
    {
        readonly ITestOutputHelper output;
        public MismatchTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>Clicks the first shown view of type T that shows the text (buttons built in code have no id).</summary>
        static void Click<T>(string text) where T : View
        {
            View root = Device.Find(text);
            while (root.Parent is View p) root = p;
            T Walk(View v)
            {
                if (v.Visibility != ViewStates.Visible) return null;
                if (v is T t && Has(v)) return t;
                for (int i = 0; v is ViewGroup g && i < g.ChildCount; i++) if (Walk(g.GetChildAt(i)) is T f) return f;
                return null;
            }
            bool Has(View v) => (v as TextView)?.Text == text || v is ViewGroup g && Enumerable.Range(0, g.ChildCount).Any(i => Has(g.GetChildAt(i)));
            Walk(root).PerformClick();
            Device.RunPending();
        }

        [Fact]
        public void ExploreCourse()
        {
            Phone.Start();
            new UserAccount { UserId = 9001, PersonId = 711, Username = "annemarie", Password = "p", LoggedIn = 1 }.Save();
            Phone.WaitFor("Beskeder");
            Device.Tap("Sportstasken");
            Device.Tap("Kursus");
            Phone.WaitFor("Forstået");
            Device.Tap("Forstået");
            Click<SyteRo.CustomUIControl.ComboButtonWhite>("Søg");
            Phone.WaitFor("Træner 1 – Børn og unge");
            Device.Tap("Træner 1 – Børn og unge");
            Phone.WaitFor("Medbring indendørssko");
            output.WriteLine(Device.Dump());
        }

        [Fact]
        public void Explore()
        {
            Phone.Start();
            new UserAccount { UserId = 9001, PersonId = 711, Username = "annemarie", Password = "p", LoggedIn = 1 }.Save();
            Phone.WaitFor("Beskeder");
            var vm = Global.GetTeamCardViewModel();
            var loaded = new ManualResetEventSlim();
            vm.GetMatches(false, loaded.Set, (e, s) => loaded.Set());
            Assert.True(loaded.Wait(10000));
            vm.Match = vm.ClubOpenTeamCardMatches.Single(m => m.Number == "260105");
            vm.SelectedSide = TeamCardViewModel.TeamSide.HomeTeam;
            vm.UpdateTeamCardSettings();
            Device.CurrentActivity.StartActivity(new Intent(Device.CurrentActivity, typeof(TeamCardActivity)));
            Phone.WaitFor("Vil du kopiere");
            Device.Tap("Annuller");
            Device.Wait(2000);
            output.WriteLine(Device.Dump());
            Device.Tap("Annuller");
            Device.Tap("Søg");
            Device.Wait(1000);
            Device.Tap("Luk");
            Device.Wait(1000);
            output.WriteLine(Device.Dump());
            Device.CurrentActivity.FindViewById(50009).PerformClick();
            Device.Wait(2000);
            output.WriteLine(Device.Dump());
            Device.Tap("Luk");
            Device.Wait(1000);
            Device.Tap("Officials");
            Device.Wait(2000);
            output.WriteLine(Device.Dump());
            Device.CurrentActivity.FindViewById(50009).PerformClick();
            Device.Wait(2000);
            output.WriteLine(Device.Dump());
        }
    }
}
