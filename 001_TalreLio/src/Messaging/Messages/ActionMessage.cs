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
            TeamCardPlayersChanged,
            TeamCardViewModelDataChanged,
            TeamCardEditOfficials,
            TeamCardViewOfficials,
            TeamCardAddOfficialInitiated,
            TeamCardApplyResponsibilityInitiated,
            TeamCardAddFictitiousPlayer,
            OfficialsAddPressed,
            ShowFictitiousDialog,
            ShowSearchPlayerDialog,
            ShowPlayerSearch,
            ShowFloatingButtonSearch,
            ApplyTeamCardResponsible,
            PreviousTeamCardSelectByUser,
            PlayerListUpdate,
            TitleBarRightTextButton_RemoveButton,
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
