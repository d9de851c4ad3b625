using Android.App;
using Android.Content;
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
