using TalreLio.Messaging.TinyMessenger;

namespace TalreLio.Messaging.Messages
{
    public class ActionMessage : TinyMessageBase
    {
        public enum ActionEvent
        {
            TeamCardSetFromPreviousConfirm,
            TeamCardResponsibilityConfirm,
            TeamCardPlayerListUpdated,
            TeamCardViewModelDataChanged = TeamCardPlayerListUpdated,
            TeamCardEditOfficials,
            TeamCardViewOfficials,
            TeamCardAddOfficialInitiated,
            TeamCardAddFictitiousPlayer,
            ShowPlayerSearch,
            Delete,
            PrintTeamCard,
            CheckWarningsExist
        }

        public ActionEvent Event { get; private set; }

        public object Data { get; private set; }

        public ActionMessage(object sender, ActionEvent e, object data = null) : base(sender)
        {
            Event = e;
            Data = data;
        }
    }
}
