namespace TalreLio.ViewModel
{
    using System.Reactive;
    using System.Threading.Tasks;

    using TalreLio.DAL.WebService;
    using TalreLio.DAL.WebService.AppService.DTO;
    using TalreLio.ViewModel.Base;
    using static TalreLio.Global;

    using ReactiveUI;

    /// <summary>
    /// Loads a person's referee card; a card with Id 0 means the person has none.
    /// </summary>
    public class RefereeCardViewModel : AdvancedBaseReactiveViewModel
    {
        private RefereeCardDTO selectedACard;

        public RefereeCardDTO SelectedACard
        {
            get
            {
                return selectedACard;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref selectedACard, value);
            }
        }

        public ReactiveCommand<int, bool> GetRef { get; private set; }

        public RefereeCardViewModel()
        {
            GetRef = ReactiveCommand.CreateFromTask<int, bool>(personId => GetRefImpl(personId));
        }

        private Task<bool> GetRefImpl(int personId)
        {
            return Run(async () =>
            {
                ServiceProxy<string> svc = new ServiceProxy<string>("GetRefereeCard");
                svc.Format = DataFormat.Xml;
                svc.AddRequestParameter("PersonId", personId);

                string xml = await svc.Get();
                RefereeCardDTO card = xml != null ? RefereeCardDTO.ParseSingle(xml) : null;
                if (card == null)
                {
                    return false;
                }

                SelectedACard = card;
                return true;
            });
        }
    }
}
