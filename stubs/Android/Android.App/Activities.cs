// Stands in for the Android API (Android.App activities); the lifecycle is driven by Android.App.Device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Application : ContextWrapper
    {
    }

    public class Activity : ContextThemeWrapper
    {
        internal enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }

        internal State LifeState;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Finishing;
        internal Activity ParentActivity;
        internal readonly FrameLayout Content;
        internal readonly Dictionary<int, Dialog> ManagedDialogs = new Dictionary<int, Dialog>();
        internal readonly List<Activity> Children = new List<Activity>();
        internal Activity CurrentChild;
        internal string TabTag;
        readonly Window window = new PhoneWindow();
        readonly IWindowManager windowManager = new Android.Views.WindowManager();
        string title;

        public Activity() { Content = new FrameLayout(this); }

        public virtual Intent Intent { get; set; }
        public Activity Parent => ParentActivity;
        public virtual Window Window => window;
        public virtual IWindowManager WindowManager => windowManager;
        public string Title { get => title ?? Device.LabelOf(GetType()); set => title = value; }
        public View CurrentFocus => Content.FindFocus();
        public FragmentManager FragmentManager => new FragmentManager(this);

        public View FindViewById(int id) => Content.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);

        public virtual void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            Device.Inflate(this, layoutResID, Content, true);
        }

        public virtual void SetContentView(View view)
        {
            Content.RemoveAllViews();
            Content.AddView(view);
        }

        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action(); else new Handler(Looper.MainLooper).Post(action);
        }

        public void SetResult(Result resultCode) { ResultCode = resultCode; ResultData = null; }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

        public virtual void Finish() => Device.Finish(this);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(intent, this, requestCode);
        public override void StartActivity(Intent intent) => Device.StartActivity(intent, this, -1);

        public void ShowDialog(int id)
        {
            if (!ManagedDialogs.TryGetValue(id, out var dialog))
            {
                dialog = OnCreateDialog(id);
                if (dialog == null) return;
                ManagedDialogs[id] = dialog;
            }
            dialog.Show();
        }

        protected virtual Dialog OnCreateDialog(int id) => null;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data) { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnLowMemory() { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults) { }

        internal void PerformCreate()
        {
            OnCreate(null);
            LifeState = State.Created;
        }

        internal void PerformStart() { if (LifeState == State.Started || LifeState == State.Resumed) return; OnStart(); LifeState = State.Started; }

        internal void PerformResume()
        {
            if (LifeState == State.Resumed) return;
            PerformStart();
            OnResume();
            LifeState = State.Resumed;
            Content.DispatchAttached(true);
            CurrentChild?.PerformResume();
        }

        internal void PerformPause()
        {
            if (LifeState != State.Resumed) return;
            CurrentChild?.PerformPause();
            OnPause();
            LifeState = State.Paused;
        }

        internal void PerformStop()
        {
            PerformPause();
            if (LifeState != State.Paused) return;
            foreach (var c in Children) c.PerformStop();
            if (!Finishing) OnSaveInstanceState(new Bundle());
            OnStop();
            LifeState = State.Stopped;
        }

        internal void PerformDestroy()
        {
            if (LifeState == State.Destroyed) return;
            PerformStop();
            foreach (var c in Children) c.PerformDestroy();
            foreach (var d in ManagedDialogs.Values) if (d.IsShowing) d.Dismiss();
            OnDestroy();
            LifeState = State.Destroyed;
            Content.DispatchAttached(false);
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformRequestPermissionsResult(int requestCode, string[] permissions, Permission[] results) => OnRequestPermissionsResult(requestCode, permissions, results);
    }

    public class ActivityGroup : Activity
    {
    }

    public class TabActivity : ActivityGroup
    {
        TabHost tabHost;

        public TabHost TabHost
        {
            get
            {
                if (tabHost != null && Content.FindViewById(TabHost.TabHostId) == tabHost) return tabHost;
                tabHost = Content.FindViewById(TabHost.TabHostId) as TabHost ?? Device.FirstOf<TabHost>(Content);
                if (tabHost == null)
                {
                    if (Content.ChildCount > 0) throw new Java.Lang.RuntimeException("Your content must have a TabHost whose id attribute is 'android.R.id.tabhost'");
                    tabHost = new TabHost(this) { Id = TabHost.TabHostId };
                    SetContentView(tabHost);
                }
                return tabHost;
            }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal Activity Activity { get; set; }

        public Context Context => Activity;
        public Android.Content.Res.Resources Resources => Activity?.Resources ?? Device.Resources;
        public View View { get; internal set; }
        public FragmentManager FragmentManager => Activity == null ? null : new FragmentManager(Activity);

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnResume() { }
        public virtual void OnPause() { }

        internal void Detach() { OnPause(); View?.ParentGroup?.RemoveView(View); View = null; Activity = null; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;
        internal FragmentManager(Activity activity) { this.activity = activity; }
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly Activity activity;
        readonly List<Fragment> removed = new List<Fragment>();
        readonly List<(int Container, Fragment Fragment)> added = new List<(int, Fragment)>();
        internal FragmentTransaction(Activity activity) { this.activity = activity; }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) { added.Add((containerViewId, fragment)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { removed.Add(fragment); return this; }
        public int Commit()
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                removed.ForEach(f => f.Detach());
                foreach (var (id, f) in added)
                {
                    var container = activity.FindViewById<ViewGroup>(id);
                    f.Activity = activity;
                    f.OnCreate(null);
                    f.View = f.OnCreateView(LayoutInflater.From(activity), container, null);
                    if (f.View != null) container.AddView(f.View);
                    f.OnResume();
                }
            });
            return 0;
        }
    }
}
