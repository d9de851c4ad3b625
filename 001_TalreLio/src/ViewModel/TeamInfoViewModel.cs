using System;
using System.Collections.Generic;

using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    /// <summary>
    /// Loads the team details of every team in one pool into TeamInfoList.
    /// </summary>
    public class TeamInfoViewModel : BaseViewModel
    {
        private string poolId;

        public TeamInfo TeamInfo { get; set; }
        public List<TeamInfo> TeamInfoList { get; set; }

        public TeamInfoViewModel(string poolId)
        {
            this.poolId = poolId;
        }

        public void LoadByPool()
        {
            TeamInfo dto = new TeamInfo();
            dto.AddRequestParameter("PoolId", poolId);

            dto.OnComplete += (sender, e) =>
            {
                TeamInfoList = dto.ListOutput;
                RaiseOnDataReady();
            };

            dto.OnFailure += (sender, e) => RaiseOnFailure(e);

            dto.FetchByPool();
        }

        public string GetUniform1Text()
        {
            return GetUniformText(TeamInfo.Shirt1, TeamInfo.Shorts1);
        }

        public string GetUniform1Text(int idx)
        {
            return GetUniformText(TeamInfoList[idx].Shirt1, TeamInfoList[idx].Shorts1);
        }

        public string GetUniform2Text(int idx)
        {
            return GetUniformText(TeamInfoList[idx].Shirt2, TeamInfoList[idx].Shorts2);
        }

        /// <summary>
        /// The kit text of ClubInfoViewModel, for a team's shirt and shorts.
        /// </summary>
        private static string GetUniformText(string shirt, string shorts)
        {
            var club = new ClubInfoViewModel(0) { ClubInfoOutput = new ClubInfo { Shirt1 = shirt, Shorts1 = shorts } };
            return club.GetUniform1Text();
        }
    }
}
