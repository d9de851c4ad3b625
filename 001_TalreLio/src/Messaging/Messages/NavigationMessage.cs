using TalreLio.Messaging.TinyMessenger;

namespace TalreLio.Messaging.Messages
{
    public class NavigationMessage : TinyMessageBase
    {
        public enum NavigationEvent
        {
            None = 0
        }

        public NavigationEvent Event { get; private set; }

        public int ViewId { get; private set; }

        public NavigationMessage(object sender, NavigationEvent e, int viewId) : base(sender)
        {
            Event = e;
            ViewId = viewId;
        }
    }
}
