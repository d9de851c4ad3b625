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

        /// <summary>Taps the last shown view with the text (a button below a tab or label of the same text).</summary>
        static void TapLast(string text)
        {
            View last = null;
            void Walk(View v) { if (v.Visibility != ViewStates.Visible) return; if ((v as TextView)?.Text == text) last = v; if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) Walk(g.GetChildAt(i)); }
            Walk(Device.CurrentActivity.Window.DecorView);
            for (var v = last; v != null && !v.PerformClick(); v = v.Parent as View) { }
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
            TapLast("Søg");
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
