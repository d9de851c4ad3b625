namespace TalreLio.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Reactive;
    using System.Threading.Tasks;

    using TalreLio.DAL.WebService;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.ViewModel.Base;
    using static TalreLio.Global;

    using ReactiveUI;

    /// <summary>
    /// One match with both team cards (GetMatch). The match screen makes a new shared instance and
    /// its home and away tabs read that same instance through GetInstance.
    /// </summary>
    public class MatchInfoViewModel : AdvancedBaseReactiveViewModel
    {
        private static MatchInfoViewModel instance;

        private string userId;
        private Match matchObj;

        public string MatchId { get; set; }
        public List<TeamCardPlayerDTO> homeTeamCard;
        public List<TeamCardPlayerDTO> awayTeamCard;

        public Match MatchObj
        {
            get
            {
                return matchObj;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref matchObj, value);
            }
        }

        public ReactiveCommand<string, bool> GetMatchInfo { get; private set; }
        public ReactiveCommand<string, bool> ReloadMatchInfo { get; private set; }

        public MatchInfoViewModel(string userId)
        {
            this.userId = userId;
            GetMatchInfo = ReactiveCommand.CreateFromTask<string, bool>(id => GetMatchInfoImpl(id, true));
            ReloadMatchInfo = ReactiveCommand.CreateFromTask<string, bool>(id => GetMatchInfoImpl(id, false));
        }

        public static MatchInfoViewModel GetInstance(string userId)
        {
            return instance ?? GetNewInstance(userId);
        }

        public static MatchInfoViewModel GetNewInstance(string userId)
        {
            instance = new MatchInfoViewModel(userId);
            return instance;
        }

        /// <summary>
        /// A reload leaves IsBusy alone; a failed call keeps the match already shown.
        /// </summary>
        private async Task<bool> GetMatchInfoImpl(string matchId, bool showBusy)
        {
            MatchId = matchId;
            if (showBusy)
            {
                IsBusy = true;
            }
            try
            {
                ServiceProxy<string> svc = new ServiceProxy<string>("GetMatch");
                svc.Format = DataFormat.Xml;
                svc.AddRequestParameter("MatchId", matchId);
                svc.AddRequestParameter("UserId", userId);

                string xml = await svc.Get();
                Match match = xml != null ? new Match().ParseSingle(xml) : null;
                if (match == null)
                {
                    return false;
                }

                homeTeamCard = match.homeTeamCard;
                awayTeamCard = match.awayTeamCard;
                MatchObj = match;
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
            finally
            {
                if (showBusy)
                {
                    IsBusy = false;
                }
            }
        }
    }
}
