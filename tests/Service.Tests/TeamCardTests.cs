using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.ViewModel;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// Team cards through TeamCardViewModel against stubs/AppService, signed in as Østerbro Håndboldklub's administrator.
    /// </summary>
    [Collection("Server")]
    public class TeamCardTests
    {
        static string Failed(Exception ex, string description) => description ?? ex?.Message ?? "failure";

        static TeamCardMatchDTO Open(TeamCardViewModel vm, int matchId)
        {
            Assert.Null(Wait.For<string>(done => vm.GetMatches(false, () => done(null), (ex, s) => done(Failed(ex, s)))));
            vm.Match = vm.ClubOpenTeamCardMatches.Single(m => m.Id == matchId);
            vm.UpdateTeamCardSettings();
            return vm.Match;
        }

        static DBReturnDTO<List<int>> Players(Action<Action<DBReturnDTO<List<int>>>, Action<Exception, string>> call) =>
            Wait.For<DBReturnDTO<List<int>>>(done => call(done, (ex, s) => Assert.Fail(Failed(ex, s))));

        [Fact]
        public void TeamCard_SearchInsertNumberOfficialAndCopyFromThePreviousCard()
        {
            LocalAccount.SignIn(9001, 711);
            var vm = new TeamCardViewModel();
            Open(vm, 8005);
            Assert.Equal((501, 101, 0, 8101, true), (vm.TeamID, vm.ClubID, vm.TeamCardID, vm.PreviousTeamCardID, vm.IsHome));

            Assert.True(Wait.For<bool>(done => vm.SearchPlayers("mads", 0, 0, 0, "", 0, done, (ex, s) => done(false))));
            Assert.Equal(new[] { "Mads Poulsen", "Mikkel Madsen" }, vm.SearchResult.Select(p => p.FullName));

            Players((ok, fail) => vm.InsertTeamCardPlayer(501, 721, 7, false, ok, fail));
            Assert.True(vm.TeamCardID > 0);
            var mads = Assert.Single(vm.TeamCardPlayers);
            Assert.Equal((721, 7), (mads.PersonId, mads.Number));
            Assert.Equal(mads.Id, vm.SearchResult[0].TeamCardPlayerID);

            var clash = Players((ok, fail) => vm.InsertTeamCardPlayer(501, 727, 7, false, ok, fail));
            Assert.Equal((0, "Nummer 7 er allerede brugt på holdkortet"), (clash.Value, clash.Message));

            Players((ok, fail) => vm.UpdateTeamCardPlayerAttributes(mads.Id, 9, true, false, ok, fail));
            Players((ok, fail) => vm.InsertFictitiousTeamCardPlayer(501, "Lars", "Gæst", new DateTime(2001, 5, 1), ok, fail));
            Assert.Equal(new[] { ("Mads Poulsen", 9, true, false), ("Lars Gæst", 0, false, true) },
                vm.TeamCardPlayers.Select(p => (p.FullName.Trim(), p.Number.Value, p.IsUPlayer, p.IsFictitiousPlayer)));

            Assert.True(Wait.For<DBReturnDTO>(done => vm.InsertOfficial(1, 731, done, () => done(null))).IsSuccess);
            Assert.True(Wait.For<DBReturnDTO>(done => vm.UpdateTeamCardResponsible(done, (ex, s) => done(null))).IsSuccess);
            Assert.True(Wait.For<bool>(done => vm.GetTeamCardResponsible(true, () => done(true), () => done(false))));
            Assert.Equal((731, 711), (vm.Responsibles.Official1Id, vm.Responsibles.TeamcardResponsibleId));

            Assert.True(Wait.For<bool>(done => vm.SetTeamCardFromPrevious(8101, r => done(r.IsSuccess), (ex, s) => done(false))));
            Assert.Equal(new[] { "Mads Poulsen", "Lars Gæst", "Rasmus Friis" }, vm.TeamCardPlayers.Select(p => p.FullName.Trim()));
            Assert.Equal((11, true), (vm.TeamCardPlayers[2].Number.Value, vm.TeamCardPlayers[2].IsUPlayer));

            // Reopened, the card shows what was saved.
            var reopened = new TeamCardViewModel();
            var match = Open(reopened, 8005);
            Assert.Equal((vm.TeamCardID, true, 3), (reopened.TeamCardID, match.HomeTeamcardResponsible, reopened.TeamCardPlayers.Count));
        }
    }
}
