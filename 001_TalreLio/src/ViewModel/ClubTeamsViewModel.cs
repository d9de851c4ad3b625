using System;
using System.Collections.Generic;

using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    /// <summary>
    /// Loads the teams of one club; Items stays null until a load succeeds.
    /// </summary>
    public class ClubTeamsViewModel : BaseViewModel
    {
        private string clubId;

        public List<ClubTeam> Items { get; set; }

        public ClubTeamsViewModel(string clubId)
        {
            this.clubId = clubId;
        }

        public override void LoadServiceData()
        {
            base.LoadServiceData();

            ClubTeam dto = new ClubTeam();
            dto.AddRequestParameter("ClubId", clubId);

            dto.OnComplete += (sender, e) =>
            {
                Items = dto.Output;
                RaiseOnDataReady();
            };

            dto.OnFailure += (sender, e) => RaiseOnFailure(e);

            dto.Fetch();
        }
    }
}
