/*
 * Builds the context menu entries for a given view context and exposes whether the menu has
 * anything to show, plus the selected entry, with ReactiveUI change notifications. Each
 * constructor stores the menu view and, if given, the context, then calls Initialize. Initialize
 * fills Items according to the context and derives CanShow from it. SelectItem maps a list
 * position to SelectedItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReactiveUI;

namespace TalreLio.ViewModel
{
	public class ContextMenuViewModel : Base.BaseReactiveViewModel
	{
		public class ItemViewModel
		{
			public enum ItemIcon
			{
				None
			}

			public int Index { get; set; }
			public string Title { get; set; }
			public string Subtitle { get; set; }
			public string LeftIcon { get; set; }
			public string RightIcon { get; set; }
			public bool Enabled { get; set; } = true;
		}

		bool canShow;
		ItemViewModel selectedItem;

		public Global.ViewContext ViewContext { get; private set; }
		public List<ItemViewModel> Items { get; private set; }

		public bool CanShow {
			get { return canShow; }
			set { this.RaiseAndSetIfChanged (ref canShow, value); }
		}
		public ItemViewModel SelectedItem {
			get { return selectedItem; }
			set { this.RaiseAndSetIfChanged (ref selectedItem, value); }
		}

		readonly IContextMenu menuView;

		public ContextMenuViewModel (IContextMenu menuView)
		{
			this.menuView = menuView;
			Initialize ();
		}

		public ContextMenuViewModel (IContextMenu menuView, Global.ViewContext viewContext)
		{
			this.menuView = menuView;
			ViewContext = viewContext;
			Initialize ();
		}

		void Initialize ()
		{
			// Items is rebuilt as a new list.
			Items = new List<ItemViewModel> ();
			// Only the two team-card contexts add entries; any other context leaves Items empty.
			switch (ViewContext) {
				case Global.ViewContext.TeamCardPlayerList:
					Items.Add (new ItemViewModel {
						Title	= TXT.Get ("add", "fictitious"),
						Index	= 0 
					});
					break;
				case Global.ViewContext.TeamCardPlayerListHasIllegalTeam:
					Items.Add (new ItemViewModel {
						Title	= TXT.Get ("add", "fictitious"),
						Index	= 0 
					});
					// Index values equal each entry's position in Items, so they can be passed
					// straight to SelectItem.
					Items.Add(new ItemViewModel { Title = TXT.Get("teamcard_legal_illegal"), Index = 1 });
					break;
			}

			// CanShow is false whenever no case matched, so an empty menu is never offered.
			CanShow = Items.Any ();
		}

		void SelectItem(int index)
		{
			// index is a position in Items; a value outside 0 to Count-1 throws
			// ArgumentOutOfRangeException.
			SelectedItem = Items [index];
		}

		public interface IContextMenu
		{
			void Show ();
			void Dismiss (Action dismissedAction);
		}
	}
}
