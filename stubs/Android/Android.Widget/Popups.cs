// Stands in for the Android API (Android.Widget toasts and popups): shown popups sit over the current screen on Android.App.Device.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        internal readonly string Text;
        internal readonly ToastLength Duration;
        Toast(string text, ToastLength duration) { Text = text; Duration = duration; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);
        public virtual void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public virtual void Show() => Android.App.Device.ShowToast(Text);
    }

    public class PopupWindow : Java.Lang.Object
    {
        readonly FrameLayout frame;
        View contentView;
        internal int Width, Height;

        public PopupWindow(View contentView, int width, int height)
        {
            frame = new FrameLayout(contentView?.Context);
            ContentView = contentView;
            Width = width;
            Height = height;
        }

        public View ContentView
        {
            get => contentView;
            set
            {
                contentView = value;
                frame.RemoveAllViews();
                if (value != null) { value.ParentGroup?.RemoveView(value); frame.AddView(value); }
            }
        }

        public int AnimationStyle { get; set; }
        public bool Focusable { get; set; }
        public bool OutsideTouchable { get; set; }
        public SoftInput SoftInputMode { get; set; }
        internal bool IsShowing;
        public event EventHandler DismissEvent;

        public void SetBackgroundDrawable(Drawable background) => frame.Background = background;
        public void SetWindowLayoutMode(int widthSpec, int heightSpec) { }
        public void Update(int x, int y, int width, int height) { Width = width; Height = height; }

        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            if (IsShowing) return;
            IsShowing = true;
            Android.App.Device.AddOverlay(this, frame);
            frame.DispatchAttached(true);
        }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Android.App.Device.RemoveOverlay(this);
            frame.DispatchAttached(false);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnDismissListener
        {
            void OnDismiss();
        }
    }

    public class ListPopupWindow : Java.Lang.Object
    {
        readonly ListView list;
        PopupWindow.IOnDismissListener dismissListener;
        bool showing;

        public ListPopupWindow(Context context) { list = new ListView(context); }

        public View AnchorView { get; set; }
        public bool Modal { get; set; }
        public void SetAdapter(IListAdapter adapter) => list.Adapter = adapter;
        public void SetContentWidth(int width) => list.LayoutParameters = new ViewGroup.LayoutParams(width, ViewGroup.LayoutParams.WrapContent);
        public void SetOnDismissListener(PopupWindow.IOnDismissListener listener) => dismissListener = listener;
        public void SetOnItemClickListener(AdapterView.IOnItemClickListener clickListener) => list.ItemClickListener = clickListener;

        public void Show()
        {
            if (showing) return;
            showing = true;
            Android.App.Device.AddOverlay(this, list);
            list.DispatchAttached(true);
        }

        public void Dismiss()
        {
            if (!showing) return;
            showing = false;
            Android.App.Device.RemoveOverlay(this);
            list.DispatchAttached(false);
            dismissListener?.OnDismiss();
        }
    }

    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;
        readonly Menu menu = new Menu();
        LinearLayout panel;

        public PopupMenu(Context context, View anchor) { this.context = context; }

        public IMenu Menu => menu;
        public event EventHandler<DismissEventArgs> DismissEvent;
        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show()
        {
            if (panel != null) return;
            panel = new LinearLayout(context) { Orientation = Orientation.Vertical };
            foreach (var item in menu.Items)
            {
                var row = new TextView(context) { Text = item.Title };
                row.Click += (s, e) => { MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item)); Dismiss(); };
                panel.AddView(row);
            }
            Android.App.Device.AddOverlay(this, panel);
            panel.DispatchAttached(true);
        }

        internal void Dismiss()
        {
            if (panel == null) return;
            Android.App.Device.RemoveOverlay(this);
            panel.DispatchAttached(false);
            panel = null;
            DismissEvent?.Invoke(this, new DismissEventArgs());
        }

        public class DismissEventArgs : EventArgs
        {
            internal DismissEventArgs() { }
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            internal MenuItemClickEventArgs(IMenuItem item) { Item = item; }
            public IMenuItem Item { get; }
        }
    }
}
