using System;

using TalreLio.DAL.WebService.AppService.DTO;

namespace TalreLio.ViewModel
{
    /// <summary>
    /// Event-based load of one match (GetMatch); the user id is sent only when given.
    /// </summary>
    public class MatchInfoViewModelOLD : BaseViewModel
    {
        private string matchId;
        private string userId;

        public Match MatchInfo { get; set; }

        public MatchInfoViewModelOLD(string matchId)
        {
            this.matchId = matchId;
        }

        public MatchInfoViewModelOLD(string matchId, string userId) : this(matchId)
        {
            this.userId = userId;
        }

        public override void LoadServiceData()
        {
            base.LoadServiceData();

            Match dto = new Match();
            dto.AddRequestParameter("MatchId", matchId);
            if (userId.HasVisibleCharacters())
            {
                dto.AddRequestParameter("UserId", userId);
            }

            dto.OnComplete += (sender, e) =>
            {
                MatchInfo = dto.Output;
                RaiseOnDataReady();
            };

            dto.OnFailure += (sender, e) => RaiseOnFailure(e);

            dto.Fetch();
        }
    }
}
