using System.Net;
using System.Reactive.Linq;
using TalreLio.ViewModel;
using Xunit;

namespace TalreLio.Tests
{
    /// <summary>
    /// View model loads against a loopback HttpListener that answers by ApiMethod name.
    /// </summary>
    [Collection("APP_SERVICE_URL")]
    public class ViewModelTests : LoopbackService
    {
        readonly Dictionary<string, string> replies = new Dictionary<string, string>();
        readonly List<string> paths = new List<string>();

        protected override string Answer(HttpListenerContext ctx)
        {
            lock (paths) paths.Add(ctx.Request.RawUrl);
            return replies.GetValueOrDefault(ctx.Request.RawUrl.Split('/')[2], "");
        }

        static bool Load(BaseViewModel vm, Action start)
        {
            var done = new TaskCompletionSource<bool>();
            vm.OnDataReady += (s, e) => done.TrySetResult(true);
            vm.OnFailure += (s, e) => done.TrySetResult(false);
            start();
            Assert.True(done.Task.Wait(10000), "no event");
            return done.Task.Result;
        }

        [Fact]
        public void MatchProgram_LoadsThePool_AndFindsTheNextUnplayedMatch()
        {
            string Item(string id, DateTime date) => $"<MatchProgram><ID>{id}</ID><Date>{date:yyyy-MM-dd}T00:00:00</Date><Time>19:30</Time></MatchProgram>";
            replies["GetMatchProgram"] = "<ArrayOfMatchProgram>" + Item("1", DateTime.Today.AddDays(-7)) + Item("2", DateTime.Today.AddDays(7))
                + Item("3", DateTime.Today.AddDays(14)) + "</ArrayOfMatchProgram>";
            var vm = new MatchProgramViewModel();

            Assert.True(Load(vm, () => vm.LoadPoolProgram("4152")));

            Assert.Equal("/appservice/GetMatchProgram/4152/xml", Assert.Single(paths));
            Assert.Equal(new[] { "1", "2", "3" }, vm.Items.Select(x => x.ID));
            Assert.Equal(1, vm.GetNextUnplayedMatchIndex());
        }

        [Fact]
        public void Position_LoadsTheStandingsOfThePool()
        {
            var fields = "LineAfter LineType MatchAbsent MatchDrawn MatchLost MatchNumber MatchWon Point PoolID Priority Score ScoreAgainst "
                + "TeamAdditionalInfo TeamCooperation TeamDispensation TeamDropped TeamID TeamName TeamNameShort TeamPromotionBan";
            replies["GetPosition"] = "<ArrayOfPosition><Position>" + string.Concat(fields.Split(' ').Select(f => $"<{f}>{(f == "TeamName" ? "Aarhus" : "0")}</{f}>"))
                + "</Position></ArrayOfPosition>";
            var vm = new PositionViewModel("4152");

            Assert.True(Load(vm, vm.LoadServiceData));

            Assert.Equal("/appservice/GetPosition/4152/xml", Assert.Single(paths));
            Assert.Equal("Aarhus", Assert.Single(vm.Items).TeamName);
        }

        [Theory]
        [InlineData("-1", true)]
        [InlineData("5", false)]
        public void MatchReport_CheckMatch_MapsKnownCodes_AndReportsUnknownOnesAsErrors(string code, bool known)
        {
            replies["GetMatchCheck"] = $"<int>{code}</int>";
            var report = new MatchReportModel { MatchId = "213456" };
            var done = new TaskCompletionSource<MatchReportModelEventArgs>();
            report.OnCheckMatchDone += (s, e) => done.TrySetResult(e);
            report.OnCheckMatchError += (s, e) => done.TrySetResult(e);

            report.CheckMatch();

            Assert.True(done.Task.Wait(10000), "no event");
            Assert.Equal("/appservice/GetMatchCheck/213456/xml", Assert.Single(paths));
            Assert.Equal(known, done.Task.Result.Exception == null);
            if (known)
                Assert.Equal(MatchReportModel.MatchCheckResult.No_Authorization, done.Task.Result.Result);
        }

        [Fact]
        public async Task Training_GetTraningById_LoadsWhetherItIsAFavourite_ThenTheTraining()
        {
            replies["GetTrainingById"] = "{\"Id\":\"3\",\"Name\":\"Opvarmning\",\"IsMine\":true}";
            replies["GetIsTrainingAddedPerson"] = "true";
            var vm = TrainingViewModel.GetNewInstance();
            vm.personId = 9;

            Assert.True(await vm.GetTraningById.Execute(3));

            Assert.Equal(new[] { "/appservice/GetIsTrainingAddedPerson/3/9/json", "/appservice/GetTrainingById/3/9/json" }, paths);
            Assert.Equal(("Opvarmning", true), (vm.SelectedTraining.Name, vm.SelectedTraining.IsMine));
            Assert.True(vm.Result);
        }

        [Fact]
        public async Task PlannerTeam_GetTeamsByUser_LoadsTheTeams()
        {
            replies["GetPlannerTeamsByUser"] = "[{\"Id\":4,\"Name\":\"U13 piger\",\"SquadId\":2}]";
            var vm = new PlannerTeamViewModel();

            Assert.True(await vm.GetTeamsByUser.Execute(12));

            Assert.Equal("/appservice/GetPlannerTeamsByUser/12/json", Assert.Single(paths));
            Assert.Equal((4, "U13 piger"), (vm.MyTeams[0].Id, vm.MyTeams[0].Name));
        }
    }
}
