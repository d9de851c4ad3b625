using Android.App;
using Android.Views;
using Android.Widget;
using Service.Tests;
using SyteRo.Activities.Referee;
using SyteRo.Activities.TeamCard;
using SyteRo.Activities.ToolBox;
using SyteRo.Activities.UpdateMatch;
using TalreLio.DAL.WebService.AppService.DTO;
using Xunit;

namespace App.Tests
{
    /// <summary>The sports bag (ToolBox) and what it opens: result report, team card, referee card (its programme: PoolMatchJobTests).</summary>
    [Collection("Server")]
    public class ToolBoxJobTests
    {
        /// <summary>Waits until the count on the tab's badge is the given one.</summary>
        static void WaitForBadge(string tab, string count)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (((View)Device.Find(tab).Parent).FindViewById<TextView>(SyteRo.Resource.Id.badge_text_view).Text != count)
            {
                Assert.True(DateTime.Now < until, $"'{tab}' does not count {count}");
                Device.Wait(100);
            }
        }

        static string OpenToolBox()
        {
            Device.Tap("Sportstasken");
            Phone.Current<ToolBoxActivity>();
            return Device.Dump();
        }

        [Fact]
        public void SportsBag_ShowsTeamCardAndRefereeButtonsByTheUsersTypes()
        {
            Phone.Start();
            Phone.SignIn(9002, 731, "u9002", "p", 1, 2);
            var bag = OpenToolBox();
            foreach (var button in new[] { "Indberet resultat", "Holdkort", "Foreningsopgaver", "Mine kort", "Dommer Kampprogram", "Dommerkort" })
                Assert.Contains("'" + button + "'", bag);

            Device.Back();
            Phone.SignIn(9003, 741, "u9003", "p", 4);
            Assert.DoesNotContain("Dommer", OpenToolBox());
            Device.Tap("Holdkort");
            Phone.WaitFor("Du har ikke adgang til holdkort-redigering");
        }

        [Fact]
        public void ReportResult_ByMatchNumber_StandingsCountIt()
        {
            Phone.Start();
            OpenToolBox();
            Device.Tap("Indberet resultat");
            Phone.Current<MatchCheckActivity>();
            Phone.TypeAfter("Kamp nr:", "260204"); // not played yet
            Device.Tap("Søg");
            Phone.WaitFor("Kampen er ikke åben");
            Device.Tap("OK");

            Phone.TypeAfter("Kamp nr:", "260205");
            Device.Tap("Søg");
            Phone.Current<UpdateMatchActivity>();
            Phone.WaitFor("Fremadhallen");
            Device.Tap("Udehold");
            Phone.WaitFor("Anmeldt ulovligt hold");
            Device.Back();
            Phone.TypeAfter("Aarhus Fremad", "31");
            Phone.TypeAfter("Hellerup IK", "27");
            Device.Tap("Gem");
            Phone.WaitFor("Bekræft kilde");
            Device.Tap("Bekræft");
            Phone.WaitFor("Indberetning gennemført");
            Device.Tap("Ok");
            Phone.Current<MatchCheckActivity>();

            var standings = new Position();
            standings.AddRequestParameter("PoolId", "402");
            Assert.Null(Reply.Of(standings, standings.Fetch));
            var fremad = standings.Output.Single(p => p.TeamID == "504");
            Assert.Equal(("5", 3), (fremad.Point, fremad.GetMatchesPlayed()));
        }

        [Fact]
        public void TeamCard_SearchAPlayerAndPutHimOnTheCardThenTakeHimOff()
        {
            Phone.Start();
            Phone.SignIn(9002, 731, "u9002", "p", 1, 2);
            OpenToolBox();
            Device.Tap("Holdkort");
            Phone.Current<TeamCardMatchListActivity>();
            Phone.WaitFor("Østerbro HK 1 - Valby HK 1");
            Device.Tap("Østerbro HK 1 - Valby HK 1");
            Phone.Current<TeamCardActivity>();
            Phone.WaitFor("Vil du kopiere holdkortet");
            Device.Tap("Annuller");
            Phone.WaitFor("Ønsker du at påsætte dig selv?");
            Device.Tap("Annuller");

            Device.Tap("Søg");
            Phone.WaitFor("Håndbold-ID");
            Phone.TypeAfter("Navn", "Mads");
            Device.Tap("Søg");
            Phone.WaitFor("Mikkel Madsen");
            Device.Tap("Mads Poulsen");
            WaitForBadge("Holdkort", "1");
            Device.Tap("Holdkort");
            Phone.WaitFor("#nameTextView 'Mads Poulsen'");

            Device.Tap("Søg");
            Phone.WaitFor("SØG");
            Device.Tap("Luk");
            Device.Tap("Mads Poulsen");
            WaitForBadge("Holdkort", "0");
            Device.Tap("Holdkort");
            Phone.WaitFor("ingen spillere på holdkortet");

            // Reopened empty, the card is copied from the previous one; then its menu and officials.
            Device.Back();
            Phone.Current<TeamCardMatchListActivity>();
            for (var until = DateTime.Now.AddSeconds(10); Device.CurrentDialog != null && DateTime.Now < until;) Device.Wait(100); // the list reloads under its progress
            Device.Tap("Østerbro HK 1 - Valby HK 1");
            Phone.WaitFor("Vil du kopiere holdkortet");
            var answers = (ViewGroup)Device.Find("Vil du kopiere holdkortet fra seneste kamp?").Parent;
            answers.GetChildAt(answers.ChildCount - 1).PerformClick(); // "Kopier", the button below the title of that name
            Device.RunPending();
            Phone.WaitFor("2 spillere er kopieret");
            Device.Tap("OK");
            Phone.WaitFor("#nameTextView 'Rasmus Friis'"); // the roster shows the copy without leaving the tab
            Phone.WaitFor("Ønsker du at påsætte dig selv?");
            Device.Tap("Annuller");
            // Saved untouched, a youth player stays one.
            bool YouthPlayer()
            {
                Device.Tap("Rasmus Friis");
                Phone.WaitFor("REDIGER SPILLER");
                return Phone.Descendants((View)Device.Find("U-Spiller").Parent).OfType<SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams>>().Single().Checked;
            }
            Assert.True(YouthPlayer());
            Device.Tap("Gem ændringer");
            for (var until = DateTime.Now.AddSeconds(10); Device.Dump().Contains("REDIGER SPILLER") && DateTime.Now < until;) Device.Wait(100); // saved and the roster reloaded
            Assert.True(YouthPlayer());
            Device.Tap("Luk");
            Device.Tap("@Menu");
            Device.Tap("Tilføj fiktiv");
            Phone.WaitFor("AddFictitiousPlayerFormView");
            Device.Tap("Luk");
            Device.Tap("@Menu");
            Device.Tap("Anmeldt ulovligt hold");
            Phone.WaitFor("Markeringen \"Anmeldt ulovligt hold\" bliver sat. Er du sikker?");
            Device.Tap("Nej");
            Device.Tap("Officials");
            Phone.WaitFor("Påsæt");
            Device.Tap("Påsæt");
            Phone.TypeAfter("Navn", "Peter");
            Device.Tap("Søg");
            Phone.WaitFor("#nameLabel 'Peter Lauridsen'"); // the copy made him responsible (A) and official 1 (B)
            SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams> Box(string column) => (SyteRo.CustomUIControl.CheckBox<RelativeLayout.LayoutParams>)((ViewGroup)Device.Find(column)).GetChildAt(0);
            Assert.Equal(new[] { true, true, false, false }, new[] { "optionA", "optionB", "optionC", "optionD" }.Select(o => Box(o).Checked));

            // The card goes back as it was (no responsible, no players): the other team card test opens it.
            Box("optionA").Toggle();
            for (var until = DateTime.Now.AddSeconds(10); Device.Dump().Contains("ProgressView") && DateTime.Now < until;) Device.Wait(100); // the box waits for the server
            Device.Tap("Luk");
            Device.Wait(300);
            Device.Tap("Søg");
            Phone.WaitFor("SØG");
            Phone.TypeAfter("Navn", "");
            Device.Tap("Søg");
            Phone.WaitFor("Rasmus Friis");
            Device.Tap("Mads Poulsen");
            WaitForBadge("Holdkort", "1");
            Device.Tap("Rasmus Friis");
            WaitForBadge("Holdkort", "0");
        }

        [Fact]
        public void Referee_SeesTheFullScreenCard()
        {
            Phone.Start();
            Phone.SignIn(9005, 701, "u9005", "p", 2);
            OpenToolBox();
            Device.Tap("Dommerkort");
            Phone.Current<RefereeCardActivity>();
            var card = Phone.WaitFor("Lars Mikkel Nørgaard");
            Assert.Contains("'4711 (ØST)'", card);
            Assert.Contains("'Landsdommer'", card);
        }

        [Fact]
        public void RefereeCard_ForAUserWithNoRefereeRecord_SaysItCannotBeFetched()
        {
            Phone.Start();
            Phone.SignIn(9002, 731, "u9002", "p", 1, 2);
            OpenToolBox();
            Device.Tap("Dommerkort");
            Phone.WaitFor("Kunne ikke hente dommerkort");
            Assert.IsType<ToolBoxActivity>(Device.CurrentActivity);
        }
    }
}
