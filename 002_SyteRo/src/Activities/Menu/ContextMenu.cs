/*
 * Wraps an Android PopupMenu as the view side of a ContextMenuViewModel, showing the view model's
 * items at an anchor view and reporting selection and dismissal through events. Show builds the
 * menu, mapping each item's position to its menu id, and subscribes to the view model's
 * SelectedItem. A click sets SelectedItem, which calls Dismiss with a follow-up that raises
 * ItemSelected and resets the selection. Dismiss raises Dismissed once right away and again after
 * a 250 ms delay.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using static TalreLio.Global;
using TalreLio.ViewModel;
using ReactiveUI;
using static TalreLio.ViewModel.ContextMenuViewModel;
namespace SyteRo.Activities.Menu
{
    public class ContextMenu : RelativeLayout, ContextMenuViewModel.IContextMenu, IViewFor<ContextMenuViewModel>
    {
        public ContextMenuViewModel ViewModel { get; set; }
        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (ContextMenuViewModel) value; }
        }

        PopupMenu pop;
        View anchorView;
        List<ItemViewModel> itemViewModels;

        public event EventHandler<ContextMenuItemSelectedEventArgs> ItemSelected;
        public event EventHandler<EventArgs> Cancelled;
        public event EventHandler<ContextMenuDismissedEventArgs> Dismissed;

        public ContextMenu(Context context, ViewContext viewContext, View anchorView) : base(context)
        {
            ViewModel = new ContextMenuViewModel(this, viewContext);
            this.anchorView = anchorView;
        }

        public void Show()
        {
            itemViewModels = new List<ItemViewModel>();
            pop = new PopupMenu(Context, anchorView);

            int count = 0;
            ViewModel.Items.ForEach(x => {
                // The running count serves as both item id and order, and the list is filled in
                // the same order, so an item id is its index: the third item gets id 2 and maps
                // back to itemViewModels[2].
                pop.Menu.Add(1, count, count, x.Title);
                count++;
                itemViewModels.Add(x);
            });

            pop.Show();

            pop.MenuItemClick += (sender, e) => {
                ViewModel.SelectedItem = itemViewModels[e.Item.ItemId];
            };

            pop.DismissEvent += (sender, e) => {
                Dismiss(null);
            };

            SetupRXValueObservables();
        }

        public void Dismiss(Action dismissedAction)
        {
            // This callback runs on the main looper 250 ms later, after the immediate Dismissed
            // event below has already been raised with Delayed false.
            new Handler(Looper.MainLooper).PostDelayed(new Action(() =>
            {
                dismissedAction?.Invoke();
                Dismissed?.Invoke(this, new ContextMenuDismissedEventArgs(true, dismissedAction != null, ViewModel.SelectedItem));
            }), 250);

            Dismissed?.Invoke(false, new ContextMenuDismissedEventArgs(false, dismissedAction != null, ViewModel.SelectedItem));
        }

        private void SetupRXValueObservables()
        {
            //Observable Subscriptions
            ViewModel.WhenAnyValue(vm => vm.SelectedItem)
                     .Where(x => x != null)
                     .Subscribe(x => {
                         Dismiss(new Action(() => {
                             ItemSelected?.Invoke(this, new ContextMenuItemSelectedEventArgs(x));
                             // Resetting to null lets the same item fire again later, and the
                             // Where filter above ignores this null.
                             ViewModel.SelectedItem = null;
                         }));
                     });
        }
    }
}
