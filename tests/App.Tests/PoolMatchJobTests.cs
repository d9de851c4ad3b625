using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using SyteRo.Activities.MatchInfo;
using SyteRo.Activities.MatchProgram;
using SyteRo.Activities.Pool;
using SyteRo.Activities.PoolSelect;
using TalreLio.DAL.SQLite.Entity;
using Xunit;

namespace App.Tests
{
    /// <summary>Rows, pools (fixtures, standings, info, teams), match details and the match programme.</summary>
    [Collection("Server")]
    public class PoolMatchJobTests
    {
        /// <summary>Home "Række": searches rows by club name and taps the row.</summary>
        static void OpenRow(string club, string row, string ageGroup = null)
        {
            Phone.Start();
            Phone.WaitFor("Række");
            Device.Tap("Række");
            Device.Type("Indtast foreningsnavn", club);
            if (ageGroup != null)
            {
                Device.Tap("Senior");
                Device.Tap(ageGroup);
            }
            Device.Tap("Søg");
            Phone.WaitFor(row);
            Assert.DoesNotContain("Ingen rækker blev fundet", Device.Dump()); // the list replaces the text that the empty start showed
            Device.Tap(row);
        }

        static void OpenMatch(string match, string shown, string club = "Hellerup", string row = "Herre 2. division Øst", string ageGroup = null)
        {
            OpenRow(club, row, ageGroup);
            Phone.WaitFor(match);
            Device.Tap(match);
            Phone.WaitFor(shown);
        }

        /// <summary>Sets the match programme's start date through its date picker.</summary>
        static void StartFrom(string date)
        {
            Phone.WaitFor("Fra:");
            Device.Tap("Fra:");
            Device.Type(DateTime.Now.ToString("yyyy-MM-dd"), date);
            Device.Tap("OK");
        }

        static ViewGroup Up(View v, int n) => n == 1 ? (ViewGroup)v.Parent : Up((View)v.Parent, n - 1);

        static string Text(View v) => v is TextView t ? t.Text : v is ViewGroup g ? string.Concat(Enumerable.Range(0, g.ChildCount).Select(i => Text(g.GetChildAt(i)))) : "";

        static View Sibling(View v, int step)
        {
            var parent = (ViewGroup)v.Parent;
            int i = 0;
            while (parent.GetChildAt(i) != v) i++;
            return parent.GetChildAt(i + step);
        }

        [Fact]
        public void RowWithTwoPools_OpensPoolSelect_ThenThePool()
        {
            OpenRow("Amager", "Beach Herrer - (20)");
            Phone.Current<PoolSelectActivity>();
            Phone.WaitFor("Pulje A");
            Device.Tap("Pulje B");
            Phone.Current<PoolActivity>();
            var fixtures = Phone.WaitFor("Amager Beach 3 - Amager Beach 4");
            Assert.DoesNotContain("Amager Beach 1 - Amager Beach 2", fixtures);
        }

        [Fact]
        public void SearchWithoutFederationOrClub_IsRefused()
        {
            Phone.Start();
            Phone.WaitFor("Række");
            Device.Tap("Række");
            Device.Tap("Søg");
            Phone.WaitFor("Du skal vælge forbund/kreds eller indtaste navnet på en forening!");
            Assert.IsType<SyteRo.Activities.SearchRow.SearchRowActivity>(Device.CurrentActivity);
        }

        [Fact]
        public void SinglePoolRow_OpensFixturesAtTheNextUnplayedMatch_TapOpensTheMatch()
        {
            OpenRow("Hellerup", "Herre 2. division Øst");
            Phone.Current<PoolActivity>();
            Phone.WaitFor("Østerbro HK 1 - Valby HK 1");
            Assert.Equal(4, ((ListView)Up(Device.Find("Østerbro HK 1 - Hellerup IK 1"), 2)).FirstVisiblePosition);
            Assert.Contains("'28 - 25'", Device.Dump());

            Device.Tap("Valby HK 1 - Hellerup IK 1");
            var match = Phone.Current<MatchInfoTabViews>();
            Assert.Equal(("8006", false), (match.Intent.Extras.GetString("matchId"), match.Intent.Extras.GetBoolean("hasMatchResult")));
        }

        [Fact]
        public void StandingsCountedFromResults_TapATeamOpensThePoolInTeamMode()
        {
            OpenRow("Hellerup", "Herre 2. division Øst");
            Phone.WaitFor("Stilling");
            Device.Tap("Stilling");
            Phone.WaitFor("Valby HK 1");
            var rows = Up(Device.Find("Østerbro HK 1"), 2);
            string Cell(int row, int id) => ((TextView)rows.GetChildAt(row).FindViewById(id)).Text;
            Assert.Equal(new[] { "Østerbro HK 1 5 +6", "Hellerup IK 1 2 -3", "Valby HK 1 1 -3" }, Enumerable.Range(0, 3).Select(r =>
                $"{Cell(r, SyteRo.Resource.Id.Position_Team_Name)} {Cell(r, SyteRo.Resource.Id.Position_Point)} {Cell(r, SyteRo.Resource.Id.Position_Goal_Difference)}"));

            Device.Tap("Valby HK 1");
            Phone.WaitFor("Vis pulje");
            Assert.Equal(2, Device.Activities.Count(a => a is PoolActivity));
            var team = Phone.WaitFor("Valby HK 1 - Hellerup IK 1");
            Assert.DoesNotContain("Østerbro HK 1 - Hellerup IK 1", team);

            Device.Tap("Vis pulje");
            Phone.WaitFor("Østerbro HK 1 - Hellerup IK 1");
            Phone.WaitFor("Vis hold");
        }

        [Fact]
        public void PoolInfo_DistrictContactCommentAndBookings_BadgeAndDialer()
        {
            OpenRow("Hellerup", "Herre 2. division Øst");
            var pool = Phone.Current<PoolActivity>();
            Phone.WaitFor("Pulje info");
            Device.Tap("Pulje info");
            var info = Phone.WaitFor("Region Øst");
            Assert.Contains("Nr. 1 rykker op i 1. division.", info);
            Assert.Contains("Rasmus Friis", info);
            Assert.Equal(new[] { ViewStates.Gone, ViewStates.Gone, ViewStates.Visible, ViewStates.Gone },
                Enumerable.Range(0, 4).Select(i => pool.TabHost.TabWidget.GetChildAt(i).FindViewById(SyteRo.Resource.Id.badge).Visibility));

            var buttons = (ViewGroup)Sibling(Device.Find("2100 København Ø"), 1);
            buttons.GetChildAt(0).PerformClick();
            Device.RunPending();
            Assert.Equal("tel:33 12 45 67", Device.ExternalIntents.Last().Data.ToString());
        }

        [Fact]
        public void PoolTeams_UniformsAndComment()
        {
            OpenRow("Hellerup", "Herre 2. division Øst");
            Phone.WaitFor("Hold info");
            Device.Tap("Hold info");
            var teams = Phone.WaitFor("Hvid/Blå");
            foreach (var text in new[] { "Rød/Sort", "Orange/Sort", "Hjemmebane i Østerbrohallen, hal 1." })
                Assert.Contains(text, teams);
        }

        [Fact]
        public void MatchDetails_TeamsScoreVenueReferees_LongPressCopiesTheNumber()
        {
            OpenMatch("Valby HK 1 - Østerbro HK 1", "Kampnr: 260102");
            var details = Phone.WaitFor("Søren Bach");
            foreach (var text in new[] { "'Valby HK 1'", "'Østerbro HK 1'", "'24'", "Valbyhallen", "2500 Valby", "Bane: Hal 1" })
                Assert.Contains(text, details);
            Assert.DoesNotContain("Diæt m.v.", details);
            Assert.DoesNotContain("Delresultater", details);

            Device.LongTap("Kampnr: 260102");
            Phone.WaitFor("Kampnummer 260102 blev kopieret til udklipsholder");
            Assert.Equal("260102", ((ClipboardManager)Device.CurrentActivity.GetSystemService(Context.ClipboardService)).Text);
        }

        [Fact]
        public void Squads_HomeAndAwayTabs()
        {
            OpenMatch("Valby HK 1 - Østerbro HK 1", "Kampnr: 260102");
            Device.Tap("Hjemmehold");
            var home = Phone.WaitFor("Emil Brandt");
            Assert.Contains("Bo Winther", home);
            Device.Tap("Udehold");
            var away = Phone.WaitFor("Mads Poulsen");
            Assert.Contains("Peter Lauridsen", away);

            // A youth match needs sign-in; signed out, its squad is left out, says so and offers the login.
            OpenMatch("Aarhus Fremad U15 - Silkeborg SHK U15", "Kampnr: 260302", "Silkeborg", "Drenge U15 A - (50)", "Ungdom");
            Device.Tap("Hjemmehold");
            Assert.Contains("'Login'", Phone.WaitFor("Log ind for at se holdkortet"));
        }

        [Fact]
        public void RefereeCarPooling_KmAndDietSavedOnUpdate()
        {
            Phone.Start();
            Phone.SignIn(9005, 701, "larsn", "", 2);
            Phone.WaitFor("Sportstasken");
            Device.Tap("Sportstasken");
            Device.Tap("Dommer Kampprogram");
            Phone.Current<MatchProgramActivity>();
            StartFrom("2027-01-10");
            Phone.WaitFor("Østerbro HK 1 - Valby HK 1");
            Device.Tap("Østerbro HK 1 - Valby HK 1");
            Phone.WaitFor("Diæt m.v.");
            Device.Tap("Diæt m.v.");
            Phone.WaitFor("42,5");
            Device.Type("42,5", "60");
            var diet = (CheckBox)Sibling(Device.Find("Diæt"), 1);
            diet.PerformClick();
            Assert.True(diet.Checked);
            Device.Tap("Opdater");
            Device.Wait(1500);

            using var http = new HttpClient();
            var saved = http.GetStringAsync(Environment.GetEnvironmentVariable("APP_SERVICE_URL") + "/GetRefereeMatchInfo/8005/701/json").Result;
            Assert.Contains("\"IsDiet\":true,\"IsCarPool\":true,\"Kilometer\":60", saved);
        }

        [Fact]
        public void BeachMatch_HasSetResultsTab()
        {
            OpenRow("Amager", "Beach Herrer - (20)");
            Phone.WaitFor("Pulje A");
            Device.Tap("Pulje A");
            Phone.WaitFor("Amager Beach 1 - Amager Beach 2");
            Device.Tap("Amager Beach 1 - Amager Beach 2");
            Phone.WaitFor("Delresultater");
            Device.Tap("Delresultater");
            Phone.WaitFor("Shoot Out");
            Assert.Equal(new[] { "18 - 16", "14 - 20", "6 - 4" }, new[] { "Set 1", "Set 2", "Shoot Out" }.Select(set => Text(Sibling(Up(Device.Find(set), 3), 1))));
        }

        [Fact]
        public void FavouriteTeamsProgramme_SearchesFurtherIn14DaySteps()
        {
            Phone.Start();
            new FavoriteTeam { TeamId = "501", TeamName = "Østerbro HK 1", PoolId = "401", PoolName = "Pulje 1", RowId = "301", RowName = "Herre 2. division Øst", SinglePooledRow = 1 }.Save();
            Phone.WaitFor("Favoritter");
            Device.Tap("Favoritter");
            Phone.WaitFor("Samlet program");
            Device.Tap("Samlet program");
            Phone.Current<MatchProgramActivity>();
            StartFrom("2026-12-20");
            Phone.WaitFor("3. jan");
            Device.Tap("Søg 14 dage længere frem");
            Phone.WaitFor("Østerbro HK 1 - Valby HK 1");
            Assert.Contains("Hent 14 dage længere frem", Device.Dump());

            Device.Tap("Østerbro HK 1 - Valby HK 1");
            Phone.WaitFor("Kampnr: 260105");
            Assert.DoesNotContain("Diæt m.v.", Device.Dump());
        }
    }
}
