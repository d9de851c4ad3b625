/*
 * Event argument types for the context menu: one carries the chosen item view model; the other
 * tells dismissal listeners whether this is the delayed call, whether a follow-up action was
 * given, and which item was selected at that moment.
 */
using System;
using TalreLio.ViewModel;
using static TalreLio.ViewModel.ContextMenuViewModel;

namespace SyteRo.Activities.Menu
{
    public class ContextMenuItemSelectedEventArgs : EventArgs
    {
        public ItemViewModel Item { get; private set; }

        public ContextMenuItemSelectedEventArgs(ItemViewModel item)
        {
            Item = item;
        }
    }

    public class ContextMenuDismissedEventArgs : EventArgs
    {
        public bool Delayed { get; private set; }
        public bool DismissActionSupplied { get; private set; }
        public ItemViewModel SelectedItem { get; private set; }

        public ContextMenuDismissedEventArgs(bool delayed, bool dismissActionSupplied, ItemViewModel selectedItem)
        {
            Delayed = delayed;
            DismissActionSupplied = dismissActionSupplied;
            SelectedItem = selectedItem;
        }
    }
}
