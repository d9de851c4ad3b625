using System;
using System.Collections.Generic;

using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    /// <summary>
    /// Loads the pools of one row, limited to a club's pools when a club name is given.
    /// </summary>
    public class PoolSelectViewModel : BaseViewModel
    {
        private string rowId;
        private string clubName;

        public List<Pool> Pools { get; set; }

        public PoolSelectViewModel(string rowId, string clubName)
        {
            this.rowId = rowId;
            this.clubName = clubName;
        }

        public override void LoadServiceData()
        {
            base.LoadServiceData();

            Pool dto = new Pool();
            dto.AddRequestParameter("RowId", rowId);
            dto.AddRequestParameter("ClubName", clubName);

            dto.OnComplete += (sender, e) =>
            {
                Pools = dto.Output;
                RaiseOnDataReady();
            };

            dto.OnFailure += (sender, e) => RaiseOnFailure(e);

            dto.Fetch();
        }
    }
}
