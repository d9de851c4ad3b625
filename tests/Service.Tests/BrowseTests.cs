using System.Reactive.Linq;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// Browsing through the first commit's view models and DTOs against stubs/AppService. Where the
    /// screen's view model came later (ClubTeams, Position, TeamInfo, MatchProgram, MatchInfo) the
    /// DTO it wraps is used.
    /// </summary>
    [Collection("Server")]
    public class BrowseTests
    {
        [Fact]
        public void ClubSearch_FindsByName_EmptyAndUnknownTextFindNone()
        {
            var vm = new ClubSearchViewModel();
            Assert.Null(Reply.Of(vm, () => vm.LoadClubs("østerbro ")));
            Assert.Equal("Østerbro Håndboldklub", Assert.Single(vm.Clubs).Name);

            Assert.Null(Reply.Of(vm, () => vm.LoadClubs("")));
            Assert.Empty(vm.Clubs);
            Assert.Null(Reply.Of(vm, () => vm.LoadClubs("Ingen Klub")));
            Assert.Empty(vm.Clubs);
        }

        [Fact]
        public void ClubInfo_InfoContactsAndVenues()
        {
            var vm = new ClubInfoViewModel(101);
            Assert.Null(Reply.Of(vm, vm.LoadClubInfo));
            Assert.Equal("Region Øst", vm.ClubInfoOutput.DistrictName);
            Assert.StartsWith("Østerbro Håndboldklub" + Environment.NewLine + "Att: Anne Marie Holm", vm.GetMailText());
            Assert.Equal("Blå/Hvid", vm.GetUniform1Text());

            Assert.Null(Reply.Of(vm, vm.LoadContacts));
            Assert.Equal(new[] { "Formand", "Træner" }, vm.ContactsOutput.Select(c => c.AssignmentName));
            Assert.Equal("Holm", vm.ContactsOutput[0].PersonLastname);

            var hellerup = new ClubInfoViewModel(102);
            Assert.Null(Reply.Of(hellerup, hellerup.LoadStadiums));
            Assert.Equal(new[] { "Hellerup Idrætshal", "Østerbrohallen" }, hellerup.StadiumsOutput.Select(s => s.Name));
            Assert.True(hellerup.StadiumsOutput[0].IsPrimary);
        }

        [Fact]
        public void ClubTeams_ListsTheClubsTeamsWithRowAndPool()
        {
            var dto = new ClubTeam();
            dto.AddRequestParameter("ClubId", "103");
            Assert.Null(Reply.Of(dto, dto.Fetch));
            Assert.Equal(new[] { "Aarhus Fremad", "Aarhus Fremad U15" }, dto.Output.Select(t => t.Name));
            Assert.Equal(("Dame 1. division", "Pulje A", "Damer"), (dto.Output[0].RowName, dto.Output[0].PoolName, dto.Output[0].GenderName));
        }

        [Fact]
        public void Venues_SearchCardAndNoHit()
        {
            var vm = new VenueInfoViewModel();
            Assert.Null(Reply.Of(vm, () => vm.SearchVenues("gødvad ")));
            Assert.Equal("204", Assert.Single(vm.Venues).ID);

            Assert.Null(Reply.Of(vm, () => vm.GetVenueById("204")));
            var venue = Assert.Single(vm.Venues);
            Assert.Equal("Søhøjlandets Arena", venue.Name);
            Assert.Equal(56.1697, venue.Latitude);
            Assert.Equal("Silkeborg Søhøjlandet HK", Assert.Single(venue.StadiumInfoList.ClubStadiums).Club);

            // No venue found: the reply has no Stadium, which the DTO reports as an empty list.
            var none = new VenueInfoViewModel();
            Assert.Null(Reply.Of(none, () => none.SearchVenues("Ingen Hal")));
            Assert.Empty(none.Venues);
        }

        [Fact]
        public async Task RowsAndPools_FilterByDistrictGenderAndClub()
        {
            var women = new RowSelectViewModel2("2", "0", "2", "0");
            await women.GetRows.Execute();
            Assert.Equal("Dame 1. division", Assert.Single(women.RowsRx).Name);

            var silkeborg = new RowSelectViewModel2("0", "Silkeborg", "0", "0");
            await silkeborg.GetRows.Execute();
            Assert.Equal(new[] { "302", "303" }, silkeborg.RowsRx.Select(r => r.ID));

            var pools = new RoolAndRowSelectionViewModel("0", "0", "0", "0");
            pools.InitRows("301", "Valby");
            await pools.GetPoolSeletion.Execute();
            Assert.Equal("Pulje 1", Assert.Single(pools.Pools).Name);
        }

        [Fact]
        public void PoolInfo_AndTheTeamsOfThePool()
        {
            var vm = new PoolInfoViewModel("401");
            Assert.Null(Reply.Of(vm, vm.LoadServiceData));
            Assert.Equal(("Pulje 1", "Herre 2. division Øst", "Idrætsparken 1"), (vm.Data.Name, vm.Data.RowName, vm.Data.DistrictAddress));
            var booking = Assert.Single(vm.Data.Bookings);
            Assert.Equal(("Rasmus Friis", "260104", new DateTime(2026, 11, 14)), (booking.Name, booking.MatchNumber, booking.BookingDate));

            var teams = new TeamInfo();
            teams.AddRequestParameter("PoolId", "401");
            Assert.Null(Reply.Of(teams, teams.FetchByPool));
            Assert.Equal(3, teams.ListOutput.Count);
            var oesterbro = teams.ListOutput.Single(t => t.TeamID == "501");
            Assert.Equal(("Østerbrohallen", "Blå", "Hal 1"), (oesterbro.StadiumName, oesterbro.Shirt1, oesterbro.FieldName));
        }

        [Fact]
        public void MatchProgram_OfAPoolAndOfAVenueInADateRange()
        {
            var pool = new MatchProgram();
            pool.AddRequestParameter("PoolId", "401");
            Assert.Null(Reply.Of(pool, pool.FetchPool));
            Assert.Equal(6, pool.Output.Count);
            Assert.Equal("28 - 25", pool.Output[0].GetMatchResult());
            Assert.Equal(new DateTime(2026, 9, 12, 14, 0, 0), pool.Output[0].GetMatchDateTime());
            Assert.Equal("UDS", pool.Output[5].GetMatchResult());

            var venue = new MatchProgram();
            venue.AddRequestParameter("VenueId", "201");
            venue.AddRequestParameter("StartDateTime", new DateTime(2026, 9, 1).Ticks.ToString());
            venue.AddRequestParameter("EndDateTime", new DateTime(2026, 12, 31, 23, 59, 59).Ticks.ToString());
            Assert.Null(Reply.Of(venue, venue.FetchVenue));
            Assert.Equal("8001", Assert.Single(venue.Output).ID);
        }

        [Fact]
        public void MatchInfo_TeamsRefereesOfficialsAndPlayers()
        {
            var dto = new Match();
            dto.AddRequestParameter("MatchId", "8001");
            Assert.Null(Reply.Of(dto, dto.Fetch));
            var m = dto.Output;
            Assert.Equal(("Østerbro HK 1", "Hellerup IK 1", "28", "25", true), (m.HomeTeam, m.AwayTeam, m.HomeScore, m.AwayScore, m.IsMatchResult));
            Assert.Equal(new[] { "Lars Mikkel Nørgaard", "Mette Kristensen" }, m.Referees.Select(r => r.Name));
            Assert.Equal("Lauridsen", Assert.Single(m.homeTeamOfficials).LastName);
            Assert.Equal(new int?[] { 7, 11 }, new Match().ParseSingle(dto.RawResponse).homeTeamCard.Select(p => p.Number));
        }

        [Fact]
        public void Geocoding_FindsTheVenueAddress()
        {
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var vm = new StadiumViewModel();
            try
            {
                vm.GeoLocateTarget("Hallevej 3,Gødvad,8600,Silkeborg");
                var until = DateTime.Now.AddSeconds(15);
                while (vm.StadiumGeoPoints == null && DateTime.Now < until) Thread.Sleep(50);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
            var point = Assert.Single(vm.StadiumGeoPoints);
            Assert.Equal((56.1697, 9.5451), (point.Latitude, point.Longitude));
        }
    }
}
