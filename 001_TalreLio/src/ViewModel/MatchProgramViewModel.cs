using System;
using System.Collections.Generic;

using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    /// <summary>
    /// Loads one match program (by pool, team, venue, referee or favourite teams) into Items; each
    /// load raises OnDataReady or OnFailure once.
    /// </summary>
    public class MatchProgramViewModel : BaseViewModel
    {
        public List<MatchProgram> Items { get; set; }

        public void LoadPoolProgram(string poolId)
        {
            MatchProgram dto = new MatchProgram();
            dto.AddRequestParameter("PoolId", poolId);
            Load(dto, dto.FetchPool);
        }

        public void LoadTeamProgram(string teamId)
        {
            MatchProgram dto = new MatchProgram();
            dto.AddRequestParameter("TeamId", teamId);
            Load(dto, dto.FetchTeam);
        }

        /// <summary>
        /// Dates travel as ticks, as in the favourites request.
        /// </summary>
        public void LoadVenueProgram(string venueId, DateTime startDateTime, DateTime endDateTime)
        {
            MatchProgram dto = new MatchProgram();
            dto.AddRequestParameter("VenueId", venueId);
            dto.AddRequestParameter("StartDateTime", startDateTime.Ticks.ToString());
            dto.AddRequestParameter("EndDateTime", endDateTime.Ticks.ToString());
            Load(dto, dto.FetchVenue);
        }

        public void LoadRefereeProgram(int personId, DateTime startDateTime, DateTime endDateTime)
        {
            MatchProgram dto = new MatchProgram();
            dto.AddRequestParameter("PersonId", personId);
            dto.AddRequestParameter("StartDateTime", startDateTime.Ticks.ToString());
            dto.AddRequestParameter("EndDateTime", endDateTime.Ticks.ToString());
            Load(dto, dto.FetchRefereeProgram);
        }

        public void LoadFavoritesProgram(List<FavoriteTeam> teams, DateTime startDateTime, DateTime endDateTime)
        {
            MatchProgram dto = new MatchProgram();
            Load(dto, () => dto.FetchFavorites(teams, startDateTime, endDateTime));
        }

        /// <summary>
        /// Index of the first match whose start time has not passed; when every match is played,
        /// the last one.
        /// </summary>
        public int GetNextUnplayedMatchIndex()
        {
            int index = Items.FindIndex(x => !x.IsReloadItem && !x.IsMatchPlayed());
            return index >= 0 ? index : Items.Count - 1;
        }

        private void Load(MatchProgram dto, Action fetch)
        {
            dto.OnComplete += (sender, e) =>
            {
                Items = dto.Output;
                RaiseOnDataReady();
            };

            dto.OnFailure += (sender, e) => RaiseOnFailure(e);

            fetch();
        }
    }
}
