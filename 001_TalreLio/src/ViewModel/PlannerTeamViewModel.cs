namespace TalreLio.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using TalreLio.DAL.SQLite.Entity;
    using TalreLio.DAL.WebService;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.ViewModel.Base;

    using ReactiveUI;

    /// <summary>
    /// The user's planner teams: list them and save one (a team with Id 0 is created, any other
    /// is updated).
    /// </summary>
    public class PlannerTeamViewModel : AdvancedBaseReactiveViewModel
    {
        private List<PlannerTeam> myTeams;
        private DBReturnDTO teamCreatedResult;
        private DBReturnDTO teamUpdatedResult;

        public List<PlannerTeam> MyTeams
        {
            get { return myTeams; }
            set { this.RaiseAndSetIfChanged(ref myTeams, value); }
        }

        public DBReturnDTO TeamCreatedResult
        {
            get { return teamCreatedResult; }
            set { this.RaiseAndSetIfChanged(ref teamCreatedResult, value); }
        }

        public DBReturnDTO TeamUpdatedResult
        {
            get { return teamUpdatedResult; }
            set { this.RaiseAndSetIfChanged(ref teamUpdatedResult, value); }
        }

        public ReactiveCommand<int, bool> GetTeamsByUser { get; private set; }
        public ReactiveCommand<PlannerTeam, bool> SaveTeam { get; private set; }

        public PlannerTeamViewModel()
        {
            GetTeamsByUser = ReactiveCommand.CreateFromTask<int, bool>(userId => Run(async () =>
            {
                List<PlannerTeam> teams = await TrainingViewModel.GetJson<List<PlannerTeam>>("GetPlannerTeamsByUser", userId);
                if (teams == null)
                {
                    return false;
                }
                MyTeams = teams;
                return true;
            }));
            SaveTeam = ReactiveCommand.CreateFromTask<PlannerTeam, bool>(team => Run(() => SaveTeamImpl(team)));
        }

        private async Task<bool> SaveTeamImpl(PlannerTeam team)
        {
            PostPayload payload = new PostPayload();
            payload.AddItem("Id", team.Id);
            payload.AddItem("Name", team.Name);
            payload.AddItem("Division", team.DivisionId);
            payload.AddItem("Squad", team.SquadId);
            payload.AddItem("ImageData", team.ImageData);
            payload.AddItem("User", UserAccount.GetUserId());

            if (team.Id == 0)
            {
                TeamCreatedResult = await TrainingViewModel.PostJson<DBReturnDTO>("InsertPlannerTeam", payload);
                return TeamCreatedResult.IsSuccess;
            }
            TeamUpdatedResult = await TrainingViewModel.PostJson<DBReturnDTO>("UpdatePlannerTeam", payload);
            return TeamUpdatedResult.IsSuccess;
        }

    }
}
