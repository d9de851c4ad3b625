// Stands in for the Android API (Android.Widget adapters, lists and spinners): rows are built through GetView.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace Android.Widget
{
    public interface IListAdapter
    {
    }

    public interface ISpinnerAdapter
    {
    }

    public enum ChoiceMode { None = 0, Multiple = 2 }
    public enum SpinnerMode { Dialog = 0, Dropdown = 1 }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal readonly List<AdapterView> Observers = new List<AdapterView>();
        internal abstract int ItemCount { get; }
        internal abstract object ItemAt(int position);
        internal abstract View RowView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() { foreach (var o in Observers.ToArray()) o.OnDataChanged(); }
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        internal IList Source;
        readonly List<object> added = new List<object>();

        internal ArrayAdapter(Context context, int resource, IList source) { this.context = context; this.resource = resource; Source = source; }

        public Context Context => context;
        internal override int ItemCount => (Source?.Count ?? 0) + added.Count;
        internal override object ItemAt(int position) => Source != null && position < Source.Count ? Source[position] : added[position - (Source?.Count ?? 0)];
        internal override View RowView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

        public void Add(Java.Lang.Object @object) { added.Add(@object); NotifyDataSetChanged(); }
        internal void ClearItems() { Source?.Clear(); added.Clear(); NotifyDataSetChanged(); }

        public virtual View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? (resource == Android.Resource.Layout.SimpleListItem1 || resource == 0 ? new TextView(context) : Android.App.Device.Inflate(context, resource, parent, false));
            var text = view as TextView ?? Android.App.Device.FirstOf<TextView>(view);
            if (text != null) text.Text = ItemAt(position)?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId, null) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects as IList ?? new List<T>(objects)) { }

        internal int DropDownResource;
        public virtual void Clear() => ClearItems();
        public virtual void SetDropDownViewResource(int resource) => DropDownResource = resource;
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        internal int SelectedPosition = -1;
        internal abstract BaseAdapter BoundAdapter { get; }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        internal IOnItemClickListener ItemClickListener;

        public int FirstVisiblePosition { get; internal set; }
        public int SelectedItemPosition => SelectedPosition;
        public Java.Lang.Object SelectedItem
        {
            get
            {
                var a = BoundAdapter;
                if (a == null || SelectedPosition < 0 || SelectedPosition >= a.ItemCount) return null;
                var item = a.ItemAt(SelectedPosition);
                return item as Java.Lang.Object ?? new Java.Lang.Object(item);
            }
        }

        internal void Bind(BaseAdapter old, BaseAdapter adapter)
        {
            old?.Observers.Remove(this);
            adapter?.Observers.Add(this);
            // A new adapter recycles none of the old adapter's rows.
            if (old != adapter) RemoveAllViews();
            OnDataChanged();
        }

        // As on Android the rows are built in the next layout pass, one per item, as a list that shows every row would.
        internal virtual void OnDataChanged()
        {
            if (layoutPosted) return;
            layoutPosted = true;
            new Handler(Looper.MainLooper).Post(Relayout);
        }

        bool layoutPosted;

        // The layout pass gets each row through the adapter, with the row shown at that place to recycle.
        void Relayout()
        {
            layoutPosted = false;
            var a = BoundAdapter;
            int count = a?.ItemCount ?? 0;
            while (ChildCount > count) RemoveView(GetChildAt(ChildCount - 1));
            for (int i = 0; i < count; i++)
            {
                var old = GetChildAt(i);
                var row = a.RowView(i, old, this);
                if (row != null && row != old) { row.ParentGroup?.RemoveView(row); if (old != null) RemoveView(old); AddView(row, i); }
            }
        }

        internal bool PerformItemClick(View view, int position)
        {
            if (ItemClick == null && ItemClickListener == null) return false;
            ItemClick?.Invoke(this, new ItemClickEventArgs(view, position));
            ItemClickListener?.OnItemClick(this, view, position, position);
            return true;
        }

        internal void FireItemSelected(View view, int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(view, position));

        public interface IOnItemClickListener
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(View view, int position) { View = view; Position = position; }
            public int Position { get; }
            public View View { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            internal ItemSelectedEventArgs(View view, int position) { View = view; Position = position; }
            internal readonly View View;
            internal readonly int Position;
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class
    {
        T adapter;
        protected AdapterView(Context context) : base(context) { }

        public virtual T Adapter
        {
            get => adapter;
            set { var old = BoundAdapter; adapter = value; Bind(old, BoundAdapter); }
        }

        internal override BaseAdapter BoundAdapter => adapter as BaseAdapter;
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        public virtual ChoiceMode ChoiceMode { get; set; }
        public virtual bool ScrollingCacheEnabled { get; set; } = true;
        public void SetSelectionFromTop(int position, int y) => FirstVisiblePosition = position;
        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public override IListAdapter Adapter { get => base.Adapter; set => base.Adapter = value; }
        public Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public virtual void SetSelection(int position) { FirstVisiblePosition = position; SelectedPosition = position; }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        int reported = -1;
        bool checkPosted;

        protected AbsSpinner(Context context) : base(context) { }

        public override ISpinnerAdapter Adapter
        {
            get => base.Adapter;
            set { reported = -1; SelectedPosition = -1; base.Adapter = value; }
        }

        public virtual void SetSelection(int position)
        {
            if (BoundAdapter == null || position < 0 || position >= BoundAdapter.ItemCount) return;
            SelectedPosition = position;
            ShowSelected();
            CheckSelectionChanged();
        }

        // A spinner shows only the selected row.
        void ShowSelected()
        {
            RemoveAllViews();
            if (SelectedPosition < 0) return;
            var row = BoundAdapter.RowView(SelectedPosition, null, this);
            if (row != null) { row.ParentGroup?.RemoveView(row); AddView(row); }
        }

        // As on Android the ItemSelected event comes from the next layout pass, once for the selection it then holds.
        void CheckSelectionChanged()
        {
            if (checkPosted) return;
            checkPosted = true;
            new Handler(Looper.MainLooper).Post(() =>
            {
                checkPosted = false;
                if (SelectedPosition >= 0 && SelectedPosition != reported) { reported = SelectedPosition; FireItemSelected(GetChildAt(0), SelectedPosition); }
            });
        }

        internal override void OnDataChanged()
        {
            int count = BoundAdapter?.ItemCount ?? 0;
            if (SelectedPosition >= count) SelectedPosition = count - 1;
            if (SelectedPosition < 0 && count > 0) SelectedPosition = 0;
            ShowSelected();
            CheckSelectionChanged();
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, SpinnerMode mode) : base(context) { Mode = mode; }
        internal readonly SpinnerMode Mode = SpinnerMode.Dropdown;
        public string Prompt { get; set; }

        // As on Android a click opens the list of choices (a dropdown or a dialog); the picked row becomes the selection.
        public override bool PerformClick()
        {
            base.PerformClick();
            if (BoundAdapter == null) return true;
            var popup = new ListPopupWindow(Context) { AnchorView = this, Modal = true };
            popup.SetAdapter(BoundAdapter);
            popup.SetOnItemClickListener(new Pick(this, popup));
            popup.Show();
            return true;
        }

        sealed class Pick : Java.Lang.Object, IOnItemClickListener
        {
            readonly Spinner spinner;
            readonly ListPopupWindow popup;
            public Pick(Spinner spinner, ListPopupWindow popup) { this.spinner = spinner; this.popup = popup; }
            public void OnItemClick(AdapterView parent, View view, int position, long id) { popup.Dismiss(); spinner.SetSelection(position); }
        }
    }
}
