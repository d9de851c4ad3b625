/*
 * Base view model giving subclasses a change-notifying caption and busy flag, and the shared
 * ReactiveUI message bus.
 */
using ReactiveUI;

namespace TalreLio.ViewModel.Base
{
    public class BaseReactiveViewModel : ReactiveObject
    {
        string viewCaption = null;

        bool showBusy;
        public string ViewCaption
        {
            get { return viewCaption; }
            set { this.RaiseAndSetIfChanged(ref viewCaption, value); }
        }

        public bool IsBusy
        {
            get { return this.showBusy; }
            set { this.RaiseAndSetIfChanged(ref showBusy, value); }
        }

        /// <summary>
        /// Reads MessageBus.Current on each access, so no bus is stored per instance.
        /// </summary>
        public IMessageBus RxMessageBus
        {
            get { return MessageBus.Current; }
        }
    }
}
