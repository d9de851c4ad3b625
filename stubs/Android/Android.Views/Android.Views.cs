// Stands in for the Android API (Android.Views): views keep their state, children and LayoutParams; events fire.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
    }

    public enum DescendantFocusability { BeforeDescendants = 131072 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80, Fill = 119, Start = 8388611
    }

    public enum Keycode { Back = 4, Enter = 66, Search = 84 }
    public enum KeyEventActions { Down = 0 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public enum MeasureSpecMode { Unspecified = 0, AtMost = int.MinValue }

    [Flags]
    public enum SoftInput { StateVisible = 4, AdjustResize = 16, AdjustPan = 32 }

    public enum TextAlignment { Inherit = 0, TextStart = 2, Center = 4 }
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2, NotTouchModal = 32, Fullscreen = 1024, ForceNotFullscreen = 2048, DrawsSystemBarBackgrounds = int.MinValue
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        public IMenuItem Add(int groupId, int itemId, int order, string title) { var i = new MenuItem(itemId, title); Items.Add(i); return i; }
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal readonly string Title;
        public MenuItem(int id, string title) { ItemId = id; Title = title; }
        public int ItemId { get; }
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
    }

    public interface IViewManager
    {
    }

    public interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        internal Display() { }
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) => Device.FillMetrics(outMetrics);
    }

    public class KeyEvent : Java.Lang.Object
    {
        internal KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        internal readonly Keycode KeyCode;
        public KeyEventActions Action { get; }
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action) { Action = action; }
        public MotionEventActions Action { get; }
    }

    public abstract class LayoutInflater : Java.Lang.Object
    {
        internal readonly Context Context;
        protected LayoutInflater(Context context) { Context = context; }

        public static LayoutInflater From(Context context) => (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot) => Device.Inflate(Context, resource, root, attachToRoot);
        public virtual View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
    }

    internal sealed class DeviceLayoutInflater : LayoutInflater
    {
        public DeviceLayoutInflater(Context context) : base(context) { }
    }

    public abstract class ViewOutlineProvider : Java.Lang.Object
    {
        public static ViewOutlineProvider Background { get; } = new BackgroundOutline();
        sealed class BackgroundOutline : ViewOutlineProvider { }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        float? alpha;
        long duration = 300;
        Android.Animation.Animator.IAnimatorListener listener;
        bool started;

        internal ViewPropertyAnimator(View view) { this.view = view; }

        ViewPropertyAnimator Schedule()
        {
            if (started) return this;
            started = true;
            view.Post(() => new Handler(Looper.MainLooper).PostDelayed(() =>
            {
                started = false;
                if (alpha.HasValue) view.Alpha = alpha.Value;
                (listener as Android.Animation.AnimatorListenerAdapter)?.OnAnimationEnd(null);
            }, duration));
            return this;
        }

        public ViewPropertyAnimator Alpha(float value) { alpha = value; return Schedule(); }
        public ViewPropertyAnimator SetDuration(long duration) { this.duration = duration; return Schedule(); }
        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener) { this.listener = listener; return Schedule(); }
    }

    public abstract class Window : Java.Lang.Object
    {
        internal WindowManagerFlags Flags;
        internal Color StatusBarColor;
        WindowManagerLayoutParams attributes = new WindowManagerLayoutParams();

        public void AddFlags(WindowManagerFlags flags) { Flags |= flags; attributes.Flags |= flags; }
        public void ClearFlags(WindowManagerFlags flags) { Flags &= ~flags; attributes.Flags &= ~flags; }
        public virtual WindowManagerLayoutParams Attributes { get => attributes; set => attributes = value; }
        public virtual void SetFormat(Format format) { }
        public virtual void SetStatusBarColor(Color color) { StatusBarColor = color; }
    }

    internal sealed class PhoneWindow : Window
    {
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public float DimAmount { get; set; }
        public WindowManagerFlags Flags { get; set; }
        public int WindowAnimations { get; set; }
    }

    public class View : Java.Lang.Object
    {
        readonly Context context;
        internal ViewGroup ParentGroup;
        internal bool Attached;
        internal Android.Views.Animations.Animation Animation;
        internal Color? BackgroundColor;
        internal int BackgroundResource;
        ViewGroup.LayoutParams layoutParams;
        int paddingLeft, paddingTop, paddingRight, paddingBottom, minimumHeight;
        int right, bottom;
        bool enabled = true, clickable, focused;
        EventHandler click;
        EventHandler<LongClickEventArgs> longClick;

        public View(Context context) { this.context = context; }

        public Context Context => context;
        public virtual Resources Resources => context?.Resources ?? Device.Resources;
        public virtual int Id { get; set; } = -1;
        public virtual Java.Lang.Object Tag { get; set; }
        public virtual float Alpha { get; set; } = 1f;
        public virtual Drawable Background { get; set; }
        public virtual bool Clickable { get => clickable; set => clickable = value; }
        internal bool LongClickable;
        public virtual float Elevation { get; set; }
        public virtual bool Enabled { get => enabled; set => enabled = value; }
        public virtual bool FocusableInTouchMode { get; set; }
        public virtual bool HorizontalFadingEdgeEnabled { get; set; }
        public virtual bool VerticalFadingEdgeEnabled { get; set; }
        public virtual bool IsFocused => focused;
        public virtual bool Selected { get; set; }
        public virtual ViewOutlineProvider OutlineProvider { get; set; }
        public virtual TextAlignment TextAlignment { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get => layoutParams; set => layoutParams = value; }
        public virtual int PaddingTop => paddingTop;
        public virtual int PaddingRight => paddingRight;
        public virtual int PaddingBottom => paddingBottom;
        public virtual IBinder WindowToken => Attached ? Device.WindowToken : null;
        public IViewParent Parent => ParentGroup;

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get => right; set => right = value; }
        public int Bottom { get => bottom; set => bottom = value; }
        internal bool LaidOut => right > Left || bottom > Top;
        public int Width => right > Left ? right - Left : Size(true);
        public int Height => bottom > Top ? bottom - Top : Size(false);
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }

        int Size(bool horizontal)
        {
            int spec = layoutParams == null ? ViewGroup.LayoutParams.WrapContent : horizontal ? layoutParams.Width : layoutParams.Height;
            if (spec >= 0) return spec;
            if (spec == ViewGroup.LayoutParams.MatchParent)
                return ParentGroup != null ? (horizontal ? ParentGroup.Width : ParentGroup.Height) : (horizontal ? Device.WidthPixels : Device.HeightPixels);
            int measured = horizontal ? MeasuredWidth : MeasuredHeight;
            return measured > 0 ? measured : Math.Max(horizontal ? 0 : minimumHeight, Device.WrapSize);
        }

        public void Layout(int l, int t, int r, int b) { Left = l; Top = t; right = r; bottom = b; }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredWidth = MeasureSpec.Mode(widthMeasureSpec) != MeasureSpecMode.Unspecified ? MeasureSpec.Size(widthMeasureSpec) : Width;
            MeasuredHeight = MeasureSpec.Mode(heightMeasureSpec) != MeasureSpecMode.Unspecified ? MeasureSpec.Size(heightMeasureSpec) : Height;
        }

        public void GetDrawingRect(Rect outRect) { outRect.Left = 0; outRect.Top = 0; outRect.Right = Width; outRect.Bottom = Height; }

        public event EventHandler Click { add { click += value; Clickable = true; } remove { click -= value; } }
        public event EventHandler<LongClickEventArgs> LongClick { add { longClick += value; LongClickable = true; } remove { longClick -= value; } }
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<KeyEventArgs> KeyPress;
        internal bool HasClick => click != null;

        public virtual bool PerformClick()
        {
            if (click == null) return false;
            click(this, EventArgs.Empty);
            return true;
        }

        internal bool PerformLongClick()
        {
            if (longClick == null) return false;
            var e = new LongClickEventArgs();
            longClick(this, e);
            return e.Handled;
        }

        // Android's dispatchTouchEvent: the Touch listener first, then OnTouchEvent.
        internal virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null && Enabled)
            {
                var args = new TouchEventArgs(e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable) return false;
            if (Enabled && e.Action == MotionEventActions.Up) PerformClick();
            return true;
        }

        internal bool DispatchKeyEvent(KeyEvent e)
        {
            if (KeyPress == null || !Enabled) return false;
            var args = new KeyEventArgs(e);
            KeyPress(this, args);
            return args.Handled;
        }

        public virtual void BringToFront() { ParentGroup?.MoveToFront(this); }

        public virtual void ClearFocus() => focused = false;

        public bool RequestFocus()
        {
            if (Visibility != ViewStates.Visible) return false;
            View root = this;
            while (root.ParentGroup != null) root = root.ParentGroup;
            root.ClearFocusTree();
            focused = true;
            return true;
        }

        internal virtual void ClearFocusTree() => focused = false;
        internal virtual View FindFocus() => focused ? this : null;

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);
        internal virtual View FindViewTraversal(int id) => id != -1 && Id == id ? this : null;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => tag != null && tag.Equals(Tag) ? this : null;

        public bool Post(Action action) { new Handler(Looper.MainLooper).Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { new Handler(Looper.MainLooper).PostDelayed(action, delayMillis); return true; }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public void StartAnimation(Android.Views.Animations.Animation animation) => Animation = animation;

        public virtual void SetBackgroundColor(Color color) => BackgroundColor = color;
        public virtual void SetBackgroundDrawable(Drawable background) => Background = background;
        public virtual void SetBackgroundResource(int resid) { BackgroundResource = resid; Background = resid == 0 ? null : Device.NewDrawable(resid); }
        public virtual void SetMinimumHeight(int minHeight) => minimumHeight = minHeight;
        public virtual void SetPadding(int left, int top, int right, int bottom) { paddingLeft = left; paddingTop = top; paddingRight = right; paddingBottom = bottom; }

        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }

        internal virtual void DispatchAttached(bool attached)
        {
            if (Attached == attached) return;
            Attached = attached;
            if (attached) OnAttachedToWindow(); else OnDetachedFromWindow();
        }

        public class KeyEventArgs : EventArgs
        {
            internal KeyEventArgs(KeyEvent e) { Event = e; }
            public bool Handled { get; set; } = true;
            public KeyEvent Event { get; }
            public Keycode KeyCode => Event.KeyCode;
        }

        public class LongClickEventArgs : EventArgs
        {
            internal LongClickEventArgs() { }
            public bool Handled { get; set; } = true;
        }

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs(MotionEvent e) { Event = e; }
            public bool Handled { get; set; } = true;
            public MotionEvent Event { get; }
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            internal static MeasureSpecMode Mode(int spec) => (MeasureSpecMode)(spec & unchecked((int)0xC0000000));
            internal static int Size(int spec) => spec & 0x3FFFFFFF;
        }
    }

    public abstract class ViewGroup : View, IViewParent, IViewManager
    {
        internal readonly List<View> Children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }

        IViewParent IViewParent.Parent => Parent;
        public DescendantFocusability DescendantFocusability { get; set; }
        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        internal virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        internal virtual bool CheckLayoutParams(LayoutParams p) => p != null;
        internal virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p;

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        internal void AddView(View child, int index, LayoutParams @params)
        {
            if (child.ParentGroup != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = CheckLayoutParams(@params) ? @params : GenerateLayoutParams(@params);
            child.ParentGroup = this;
            if (index < 0 || index > Children.Count) Children.Add(child); else Children.Insert(index, child);
            if (Attached) child.DispatchAttached(true);
        }

        public virtual void RemoveView(View view)
        {
            if (!Children.Remove(view)) return;
            view.ParentGroup = null;
            view.DispatchAttached(false);
        }

        public virtual void RemoveAllViews()
        {
            foreach (var c in Children.ToArray()) RemoveView(c);
        }

        internal void MoveToFront(View child) { if (Children.Remove(child)) Children.Add(child); }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        internal override void DispatchAttached(bool attached)
        {
            if (attached) base.DispatchAttached(true);
            foreach (var c in Children.ToArray()) c.DispatchAttached(attached);
            if (!attached) base.DispatchAttached(false);
        }

        internal override View FindViewTraversal(int id)
        {
            if (id != -1 && Id == id) return this;
            foreach (var c in Children) { var v = c.FindViewTraversal(id); if (v != null) return v; }
            return null;
        }

        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            if (tag != null && tag.Equals(Tag)) return this;
            foreach (var c in Children) { var v = c.FindViewWithTagTraversal(tag); if (v != null) return v; }
            return null;
        }

        internal override void ClearFocusTree() { base.ClearFocusTree(); foreach (var c in Children) c.ClearFocusTree(); }
        internal override View FindFocus()
        {
            if (IsFocused) return this;
            foreach (var c in Children) { var v = c.FindFocus(); if (v != null) return v; }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int FillParent = -1;
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m) SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }
}
