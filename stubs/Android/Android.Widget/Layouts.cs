// Stands in for the Android API (Android.Widget layouts): each parent hands out its own kind of LayoutParams.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignLeft = 5, AlignTop = 6, AlignRight = 7,
        AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        internal override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;
        internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            internal LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
        }
    }

    public class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context) { }

        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent, 0, 0);
        internal override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;
        internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p.Width, p.Height, 0, 0);

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            internal readonly int X, Y;
            public LayoutParams(int width, int height, int x, int y) : base(width, height) { X = x; Y = y; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context) { }

        public virtual Orientation Orientation { get; set; }
        public virtual float WeightSum { get; set; } = -1;
        internal GravityFlags Gravity;
        public virtual void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public virtual void SetHorizontalGravity(GravityFlags horizontalGravity) => Gravity = (Gravity & ~GravityFlags.Fill & ~GravityFlags.Start) | horizontalGravity;

        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() =>
            Orientation == Orientation.Horizontal ? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent) : new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
        internal override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;
        internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            internal LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context) { }

        internal GravityFlags Gravity;
        public virtual void SetGravity(GravityFlags gravity) => Gravity = gravity;

        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        internal override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;
        internal override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);

        public new class LayoutParams : MarginLayoutParams
        {
            internal readonly Dictionary<LayoutRules, int> Rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            internal LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public void AddRule(LayoutRules verb) => Rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => Rules[verb] = subject;
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public virtual bool FillViewport { get; set; }
        internal int ScrollX, ScrollY;
        public void SmoothScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
        internal int ScrollX, ScrollY;
        public virtual void ScrollTo(int x, int y) { ScrollX = x; ScrollY = y; }
        internal override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent);
    }

    public class RadioGroup : LinearLayout
    {
        int checkedId = -1;
        static int nextGeneratedId = 1;

        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }

        public int CheckedRadioButtonId => checkedId;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal void OnChildChecked(RadioButton button)
        {
            // As Android's RadioGroup does for a child added without an id, it gets a generated one.
            if (button.Id == -1) button.Id = nextGeneratedId++;
            if (checkedId == button.Id) return;
            foreach (var c in Children) if (c is RadioButton r && r != button && r.Checked) r.Checked = false;
            checkedId = button.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs() { }
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
    }

    public class TabWidget : LinearLayout
    {
        public TabWidget(Context context) : base(context) { }
    }

    public class TabHost : FrameLayout
    {
        readonly List<TabSpec> tabs = new List<TabSpec>();
        int currentTab = -1;
        TabWidget tabWidget;
        FrameLayout tabContent;

        internal const int TabHostId = 16908306, TabContentId = 16908305, TabsId = 16908307;

        public TabHost(Context context) : base(context) { }

        public TabWidget TabWidget => tabWidget ?? (tabWidget = FindTab<TabWidget>() ?? AddPart(new TabWidget(Context) { Id = TabsId }));
        internal FrameLayout TabContent => tabContent ?? (tabContent = FindViewById(TabContentId) as FrameLayout ?? AddPart(new FrameLayout(Context) { Id = TabContentId }));

        T FindTab<T>() where T : View { foreach (var c in Android.App.Device.Descendants(this)) if (c is T t) return t; return null; }
        T AddPart<T>(T part) where T : View { AddView(part); return part; }

        public event EventHandler<TabChangeEventArgs> TabChanged;

        public TabSpec NewTabSpec(string tag) => new TabSpec(tag);

        public void AddTab(TabSpec tabSpec)
        {
            tabs.Add(tabSpec);
            if (tabSpec.Indicator != null)
            {
                TabWidget.AddView(tabSpec.Indicator);
                int index = tabs.Count - 1;
                tabSpec.Indicator.Click += (s, e) => CurrentTab = index;
            }
            if (currentTab == -1) CurrentTab = 0;
        }

        public int CurrentTab
        {
            get => currentTab;
            set
            {
                if (value < 0 || value >= tabs.Count || value == currentTab) return;
                if (currentTab >= 0 && tabs[currentTab].Indicator != null) tabs[currentTab].Indicator.Selected = false;
                currentTab = value;
                var tab = tabs[value];
                if (tab.Indicator != null) tab.Indicator.Selected = true;
                var view = tab.Content != null ? Android.App.Device.ShowTab(this, tab.Tag, tab.Content) : null;
                TabContent.RemoveAllViews();
                if (view != null) { view.ParentGroup?.RemoveView(view); TabContent.AddView(view); }
                TabChanged?.Invoke(this, new TabChangeEventArgs(tab.Tag));
            }
        }

        public void SetCurrentTabByTag(string tag)
        {
            int i = tabs.FindIndex(t => t.Tag == tag);
            if (i >= 0) CurrentTab = i;
        }

        public class TabChangeEventArgs : EventArgs
        {
            internal TabChangeEventArgs(string tabId) { TabId = tabId; }
            public string TabId { get; }
        }

        public class TabSpec : Java.Lang.Object
        {
            internal readonly string Tag;
            internal View Indicator;
            internal Intent Content;
            internal TabSpec(string tag) { Tag = tag; }
            public TabSpec SetIndicator(View view) { Indicator = view; return this; }
            public TabSpec SetContent(Intent intent) { Content = intent; return this; }
        }
    }
}
