using Android.App;
using Android.Views;
using Android.Widget;
using Service.Tests;
using SyteRo.Activities.UpdateMatch;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using Xunit;
using Xunit.Abstractions;

namespace App.Tests
{
    [Collection("Server")]
    public class ToolBoxJobTests
    {
        readonly ITestOutputHelper output;
        public ToolBoxJobTests(ITestOutputHelper output) { this.output = output; }

        /// <summary>Stores the account and its user types as the app does after a login.</summary>
        static void SignIn(int userId, int personId, params int[] types)
        {
            new UserAccount { UserId = userId, PersonId = personId, Username = "u" + userId, Password = "p", LoggedIn = 1 }.Save();
            UserType.Save(types.Select(t => new UserType { TypeID = t }).ToList());
        }

        /// <summary>Types into the field that follows the label on the screen.</summary>
        static void TypeAfter(string label, string text)
        {
            var at = Device.Find(label);
            var row = (ViewGroup)at.Parent;
            int i = 0;
            while (row.GetChildAt(i) != at) i++;
            var field = (EditText)row.GetChildAt(i + 1);
            field.RequestFocus();
            field.Text = text;
            Device.RunPending();
        }

        [Fact]
        public void ReportResult_ByMatchNumber_StandingsCountIt()
        {
            Phone.Start();
            Device.Tap("Sportstasken");
            Device.Tap("Indberet resultat");
            Phone.Current<MatchCheckActivity>();
            TypeAfter("Kamp nr:", "999999");
            Device.Tap("Søg");
            Phone.WaitFor("Kampen er ikke åben");
            Device.Tap("OK");

            TypeAfter("Kamp nr:", "260204");
            Device.Tap("Søg");
            Phone.Current<UpdateMatchActivity>();
            Phone.WaitFor("Søhøjlandets Arena");
            TypeAfter("Silkeborg SHK", "31");
            TypeAfter("Aarhus Fremad", "27");
            Device.Tap("Gem");
            Phone.WaitFor("Bekræft kilde");
            output.WriteLine(Device.Dump());
            Device.Tap("Bekræft");
            Phone.WaitFor("Indberetning gennemført");
            Device.Tap("Ok");
            Phone.Current<MatchCheckActivity>();

            var standings = new Position();
            standings.AddRequestParameter("PoolId", "402");
            Assert.Null(Reply.Of(standings, standings.Fetch));
            var silkeborg = standings.Output.Single(p => p.TeamID == "505");
            Assert.Equal(("5", 3), (silkeborg.Point, silkeborg.GetMatchesPlayed()));
        }

        [Fact]
        public void Explore()
        {
            Phone.Start();
            SignIn(9002, 731, 1, 2);
            Device.Tap("Sportstasken");
            Device.Tap("Holdkort");
            Device.Wait(3000);
            Device.Tap("Østerbro HK 1 - Valby HK 1");
            Phone.WaitFor("Kopier");
            Device.Tap("Annuller");
            Phone.WaitFor("Påsæt mig");
            Device.Tap("Annuller");
            Device.Tap("Søg");
            Device.Wait(6000);
            output.WriteLine("SQUADS " + TalreLio.Global.GetTeamCardViewModel(false).Squads?.Count + " user " + UserAccount.GetUserId());
            var vm = TalreLio.Global.GetTeamCardViewModel(false);
            string r = null;
            vm.GetSquads(() => r = "ok", (ex, err) => r = "fail " + ex + err);
            Device.Wait(3000);
            output.WriteLine("R " + r + " " + vm.Squads?.Count);
        }
    }
}
