using System;
using System.Collections.Generic;

using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    /// <summary>
    /// Loads the standings of one pool; Items stays null until a load succeeds.
    /// </summary>
    public class PositionViewModel : BaseViewModel
    {
        private string poolId;

        public List<Position> Items { get; set; }

        public PositionViewModel(string poolId)
        {
            this.poolId = poolId;
        }

        public override void LoadServiceData()
        {
            base.LoadServiceData();

            Position dto = new Position();
            dto.AddRequestParameter("PoolId", poolId);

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
