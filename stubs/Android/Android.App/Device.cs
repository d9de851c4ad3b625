// Stands in for the Android device: the activity stack, overlays, system services and the host's controls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public static partial class Device
    {
        public const int WidthPixels = 1080, HeightPixels = 1920;
        public const float Density = 3f;
        internal const int WrapSize = 120;

        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<(object owner, View root)> overlays = new List<(object, View)>();
        static readonly List<string> toasts = new List<string>();
        static int toastsShown, intentsShown;
        static string clipShown;
        // The views of the last numbered Dump, from 1: "=N" names view N.
        static readonly List<View> numbered = new List<View>();
        static readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();

        internal static readonly IBinder WindowToken = new Android.OS.Binder();
        internal static readonly Application Application = new Application();
        internal static readonly Resources Resources = new Resources();
        internal static readonly AssetManager Assets = new AssetManager();
        internal static readonly ContentResolver ContentResolver = new DeviceContentResolver();
        internal static readonly PackageManager PackageManager = new DevicePackageManager();

        /// <summary>Intents the app sent outside itself (browser, dialer, mail, camera, gallery).</summary>
        public static List<Intent> ExternalIntents { get; } = new List<Intent>();
        /// <summary>Where Environment's public directories live.</summary>
        public static string StorageDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "standin-storage");

        /// <summary>Installs the main looper on the calling thread and clears the device; the app assembly is where the Resource class and activities are found.</summary>
        public static void Boot(Assembly app)
        {
            stack.Clear();
            overlays.Clear();
            toasts.Clear();
            toastsShown = intentsShown = 0;
            clipShown = null;
            numbered.Clear();
            // The location service outlives a boot: the app keeps its location manager in a static (GlobalUI) across runs in one process.
            foreach (var name in services.Keys.Where(k => k != "location").ToList()) services.Remove(name);
            ExternalIntents.Clear();
            AppAssembly = app;
            // The app's files folder (Environment.SpecialFolder.Personal on Android) exists on a phone.
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create);
            Looper.PrepareMain();
            // ReactiveUI's main-thread scheduler is the main looper, as its Android platform sets it; .NET's default is the thread pool.
            ReactiveUI.RxApp.MainThreadScheduler = new System.Reactive.Concurrency.SynchronizationContextScheduler(System.Threading.SynchronizationContext.Current);
        }

        public static Activity CurrentActivity => stack.Count > 0 ? stack[stack.Count - 1] : null;
        public static IReadOnlyList<Activity> Activities => stack;
        /// <summary>The top dialog or popup shown over the screen (a Dialog, PopupWindow, ListPopupWindow or PopupMenu), or null.</summary>
        public static object CurrentDialog => overlays.Count > 0 ? overlays[overlays.Count - 1].owner : null;
        public static IReadOnlyList<string> Toasts => toasts;

        /// <summary>Starts the activity whose [Activity] has MainLauncher=true and runs its start-up work.</summary>
        public static void StartLauncher(Assembly app)
        {
            AppAssembly = app;
            var type = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            StartActivity(new Intent(Application, type), null, -1);
            RunPending();
        }

        /// <summary>A link opened from outside the app (a mail, a browser): the system starts the app's activity whose intent filter takes it.</summary>
        public static Activity Open(string url)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
            var uri = new System.Uri(url);
            intent.Component = AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)
                && (f.DataScheme == null || f.DataScheme == uri.Scheme) && (f.DataHost == null || f.DataHost == uri.Host)
                && (f.DataPathPrefix == null || uri.AbsolutePath.StartsWith(f.DataPathPrefix)))) ?? throw new ArgumentException("no activity takes " + url);
            StartActivity(intent, null, -1);
            RunPending();
            return CurrentActivity;
        }

        // ---- clock ----
        public static long Now => Looper.MainLooper.Now;
        /// <summary>Runs the work queued on the main looper that is due now.</summary>
        public static void RunPending() => Looper.MainLooper.Advance(0);
        /// <summary>Waits real time for work other threads post (network results), then moves the clock by the same amount, running delayed work as it falls due.</summary>
        public static void Wait(long ms) { Looper.MainLooper.WaitFor((int)ms); Looper.MainLooper.Advance(ms); }

        // ---- activities ----
        internal static void StartActivity(Intent intent, Activity from, int requestCode) =>
            new Handler(Looper.MainLooper).Post(() => Launch(intent, from, requestCode));

        static void Launch(Intent intent, Activity from, int requestCode)
        {
            if (intent.Component == null) { External(intent, from, requestCode); return; }
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                int i = stack.FindLastIndex(a => a.GetType() == intent.Component);
                if (i >= 0) foreach (var a in stack.Skip(i).Reverse().ToList()) Destroy(a);
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Caller = requestCode >= 0 ? from : null;
            activity.RequestCode = requestCode;
            var below = CurrentActivity;
            below?.PerformPause();
            stack.Add(activity);
            activity.PerformCreate();
            if (activity.Finishing) return;
            activity.PerformResume();
            if (below == null || !stack.Contains(below)) return;
            if ((below.Intent.Flags & ActivityFlags.NoHistory) == 0) below.PerformStop(); else Destroy(below);
        }

        // Removes a finished activity with its dialogs and popups.
        static void Destroy(Activity a)
        {
            stack.Remove(a);
            a.Finishing = true;
            a.PerformDestroy();
            overlays.RemoveAll(o => o.root.Context is Activity x && (x == a || x.ParentActivity == a));
        }

        internal static void Finish(Activity activity)
        {
            if (activity.Finishing) return;
            if (activity.ParentActivity != null) { Finish(activity.ParentActivity); return; }
            activity.Finishing = true;
            new Handler(Looper.MainLooper).Post(() =>
            {
                if (!stack.Contains(activity)) return;
                bool top = activity == CurrentActivity;
                activity.PerformPause();
                stack.Remove(activity);
                var caller = activity.Caller;
                if (caller != null && activity.RequestCode >= 0 && caller.LifeState != Activity.State.Destroyed)
                    caller.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
                if (top) CurrentActivity?.PerformResume();
                Destroy(activity);
            });
        }

        /// <summary>The back key: closes the top dialog or popup, else calls OnBackPressed of the current activity (its current tab's, in a tab activity).</summary>
        public static void Back()
        {
            if (overlays.Count > 0)
            {
                switch (overlays[overlays.Count - 1].owner)
                {
                    case Dialog d: d.Back(); break;
                    case PopupWindow p: if (p.Focusable) p.Dismiss(); break;
                    case ListPopupWindow l: l.Dismiss(); break;
                    case PopupMenu m: m.Dismiss(); break;
                }
            }
            else (CurrentActivity?.CurrentChild ?? CurrentActivity)?.OnBackPressed();
            RunPending();
        }

        internal static void Kill()
        {
            foreach (var a in stack.AsEnumerable().Reverse().ToList()) Destroy(a);
            overlays.Clear();
        }

        internal static View ShowTab(TabHost host, string tag, Intent intent)
        {
            var group = host.Context as Activity;
            var child = group.Children.FirstOrDefault(c => c.TabTag == tag);
            if (group.CurrentChild != null && group.CurrentChild != child) group.CurrentChild.PerformStop();
            if (child == null)
            {
                child = (Activity)Activator.CreateInstance(intent.Component);
                child.Intent = intent;
                child.ParentActivity = group;
                child.TabTag = tag;
                group.Children.Add(child);
                group.CurrentChild = child;
                child.PerformCreate();
            }
            group.CurrentChild = child;
            if (group.LifeState == Activity.State.Resumed) child.PerformResume(); else child.PerformStart();
            return child.Content;
        }

        static void External(Intent intent, Activity from, int requestCode)
        {
            ExternalIntents.Add(intent);
            if (from == null || requestCode < 0) return;
            var result = Result.Canceled;
            Intent data = null;
            var target = intent.Action == Intent.ActionChooser ? (Intent)intent.GetExtra(Intent.ExtraIntent) : intent;
            if (intent.Action == "android.media.action.IMAGE_CAPTURE" && intent.GetExtra("output") is Android.Net.Uri uri)
            {
                // The camera app stores a blank photo where it was asked to.
                BlankPhoto(uri.Path);
                result = Result.Ok;
            }
            else if (target.Action == Intent.ActionGetContent && target.Type?.StartsWith("image/") == true)
            {
                // The gallery hands back a blank picture of the phone's.
                var path = Path.Combine(StorageDirectory, "DCIM", "blank.jpg");
                BlankPhoto(path);
                data = new Intent().SetData(Android.Net.Uri.Parse("file://" + path));
                result = Result.Ok;
            }
            from.PerformActivityResult(requestCode, result, data);
        }

        static void BlankPhoto(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var photo = File.Create(path)) new Android.Graphics.Bitmap(WidthPixels, HeightPixels).Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 90, photo);
        }

        internal static ComponentName Resolve(Intent intent) => intent.Action == null ? null : new ComponentName(intent.Action);

        internal static void GrantPermissions(Activity activity, string[] permissions, int requestCode) =>
            new Handler(Looper.MainLooper).Post(() => activity.PerformRequestPermissionsResult(requestCode, permissions, permissions.Select(p => Permission.Granted).ToArray()));

        internal static string LabelOf(Type type) => type.GetCustomAttribute<ActivityAttribute>()?.Label;

        // ---- overlays and toasts ----
        internal static void AddOverlay(object owner, View root) { overlays.RemoveAll(o => o.owner == owner); overlays.Add((owner, root)); }
        internal static void RemoveOverlay(object owner) => overlays.RemoveAll(o => o.owner == owner);
        internal static void ShowToast(string text) => toasts.Add(text);

        // ---- services, metrics, location ----
        internal static Java.Lang.Object GetSystemService(Context context, string name)
        {
            if (name == Context.LayoutInflaterService) return new DeviceLayoutInflater(context);
            if (services.TryGetValue(name, out var service)) return service;
            return services[name] = name switch
            {
                Context.ClipboardService => new ClipboardManager(),
                Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                Context.WifiService => new Android.Net.Wifi.WifiManager(),
                Context.TelephonyService => new Android.Telephony.TelephonyManager(),
                "location" => new Android.Locations.LocationManager(),
                _ => null
            };
        }

        internal static void FillMetrics(Android.Util.DisplayMetrics dm)
        {
            dm.Density = Density;
            dm.ScaledDensity = Density;
            dm.DensityDpi = (Android.Util.DisplayMetricsDensity)480;
            dm.WidthPixels = WidthPixels;
            dm.HeightPixels = HeightPixels;
        }

        internal static Android.Util.DisplayMetrics NewDisplayMetrics()
        {
            var dm = new Android.Util.DisplayMetrics();
            FillMetrics(dm);
            return dm;
        }

        // A drawable resource is a blank one; an animation list can be started.
        internal static Android.Graphics.Drawables.Drawable NewDrawable(int id) => new Android.Graphics.Drawables.AnimationDrawable();

        /// <summary>Sets the device's position, as the location providers report it.</summary>
        public static void SetLocation(double latitude, double longitude)
        {
            var manager = (Android.Locations.LocationManager)GetSystemService(Application, "location");
            foreach (var provider in new[] { Android.Locations.LocationManager.GpsProvider, Android.Locations.LocationManager.NetworkProvider })
                manager.SetTestProviderLocation(provider, new Android.Locations.Location(provider) { Latitude = latitude, Longitude = longitude });
            RunPending();
        }

        // ---- the host's controls ----
        static View ScreenRoot => overlays.Count > 0 ? overlays[overlays.Count - 1].root : CurrentActivity?.Content;

        /// <summary>The current screen as text, a line a view (numbered [N] if asked): class, #id, 'text', and its state; the open dialog or popup follows,
        /// then the toasts, the intents sent outside the app and the clipboard since the last Dump, and each map's centre and markers.</summary>
        public static string Dump(bool numbers = false)
        {
            var sb = new StringBuilder();
            var views = new List<View>();
            var a = CurrentActivity;
            sb.AppendLine(a == null ? "(no activity)" : "Activity " + a.GetType().FullName);
            if (a != null) DumpView(sb, a.Content, 1, views, numbers);
            foreach (var (owner, root) in overlays)
            {
                sb.AppendLine(owner.GetType().Name + (owner is Dialog d && d.TitleText != null ? " '" + d.TitleText + "'" : ""));
                DumpView(sb, root, 1, views, numbers);
            }
            if (numbers) { numbered.Clear(); numbered.AddRange(views); }
            for (; toastsShown < toasts.Count; toastsShown++) sb.AppendLine("Toast '" + toasts[toastsShown] + "'");
            for (; intentsShown < ExternalIntents.Count; intentsShown++)
            {
                var i = ExternalIntents[intentsShown];
                if (i.Action == Intent.ActionChooser) i = (Intent)i.GetExtra(Intent.ExtraIntent);
                sb.Append("Intent ").Append(i.Action);
                if (i.Data != null) sb.Append(' ').Append(i.Data);
                var to = i.GetExtra(Intent.ExtraEmail);
                if (to != null) sb.Append(" to=").Append(to is string[] list ? string.Join(",", list) : to);
                if (i.GetStringExtra(Intent.ExtraSubject) is string subject) sb.Append(" subject='").Append(subject).Append('\'');
                sb.AppendLine();
            }
            if (services.TryGetValue(Context.ClipboardService, out var clip) && ((ClipboardManager)clip).Text != clipShown)
                sb.AppendLine("Clipboard '" + (clipShown = ((ClipboardManager)clip).Text) + "'");
            foreach (var m in views.OfType<Android.Gms.Maps.MapView>())
            {
                var c = m.map.CameraPosition;
                sb.AppendLine(FormattableString.Invariant($"Map centre {c.Target.Latitude},{c.Target.Longitude} zoom {c.Zoom}"));
                foreach (var k in m.map.Markers) sb.AppendLine(FormattableString.Invariant($"  Marker '{k.Title}' {k.Position.Latitude},{k.Position.Longitude}"));
            }
            return sb.ToString();
        }

        static void DumpView(StringBuilder sb, View v, int depth, List<View> views, bool numbers)
        {
            views.Add(v);
            sb.Append(' ', depth * 2);
            if (numbers) sb.Append('[').Append(views.Count).Append("] ");
            sb.Append(v.GetType().Name);
            var id = IdName(v.Id);
            if (id != null) sb.Append(" #").Append(id);
            if (v is TextView t && !string.IsNullOrEmpty(t.Text)) sb.Append(" '").Append(t.Text.Replace("\n", "\\n")).Append('\'');
            else if (v is TextView h && !string.IsNullOrEmpty(h.Hint)) sb.Append(" hint='").Append(h.Hint).Append('\'');
            if (v is ImageView i && DrawableName(i.ImageResource) is string image) sb.Append(" @").Append(image);
            if (v is Android.Webkit.WebView w && w.LoadedUrl != null) sb.Append(" url=").Append(w.LoadedUrl);
            if (v is CompoundButton c && c.Checked) sb.Append(" [checked]");
            if (!v.Enabled) sb.Append(" [disabled]");
            if (v.Visibility != ViewStates.Visible) sb.Append(" [").Append(v.Visibility.ToString().ToLowerInvariant()).Append(']');
            var alpha = v.Alpha * (v.Animation is Android.Views.Animations.AlphaAnimation { FillAfter: true } fade ? fade.ToAlpha : 1f);
            if (alpha < 1f) sb.Append(FormattableString.Invariant($" [alpha {alpha:0.###}]"));
            if (v.ParentGroup is AbsListView list && list.FirstVisiblePosition > 0 && list.GetChildAt(list.FirstVisiblePosition) == v) sb.Append(" [first visible]");
            sb.AppendLine();
            if (v is ViewGroup g && v.Visibility != ViewStates.Gone)
                foreach (var child in g.Children) DumpView(sb, child, depth + 1, views, numbers);
        }

        internal static IEnumerable<View> Descendants(View v)
        {
            yield return v;
            if (v is ViewGroup g)
                foreach (var c in g.Children.ToArray())
                    foreach (var d in Descendants(c)) yield return d;
        }

        internal static T FirstOf<T>(View v) where T : View => v == null ? null : Descendants(v).OfType<T>().FirstOrDefault();

        static bool Shown(View v)
        {
            for (; v != null; v = v.ParentGroup) if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }

        /// <summary>Finds a shown view on the top screen: =N is the view numbered N in the last numbered Dump; else by id name, its exact text, its image (@name of its drawable), an empty field's hint, else by text it contains.</summary>
        public static View Find(string idOrText)
        {
            var views = Descendants(ScreenRoot ?? throw new InvalidOperationException("no screen")).Where(Shown).ToList();
            if (idOrText.StartsWith("=") && int.TryParse(idOrText.Substring(1), out var n))
                return n >= 1 && n <= numbered.Count && views.Contains(numbered[n - 1]) ? numbered[n - 1]
                    : throw new ArgumentException("no view " + idOrText + " shown on top; see screen");
            return views.FirstOrDefault(v => IdName(v.Id) == idOrText)
                ?? views.FirstOrDefault(v => v is TextView t && t.Text == idOrText)
                ?? views.FirstOrDefault(v => v is ImageView i && "@" + DrawableName(i.ImageResource) == idOrText)
                ?? views.FirstOrDefault(v => v is TextView t && t.Text == "" && t.Hint == idOrText)
                ?? views.FirstOrDefault(v => v is TextView t && t.Text != null && t.Text.Contains(idOrText, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("no view '" + idOrText + "' on the screen");
        }

        /// <summary>A tap: touch down and up reach the view (or the parent that intercepts or takes them); a list row that nobody takes clicks the list item.</summary>
        public static void Tap(string idOrText)
        {
            var target = Find(idOrText);
            var chain = new List<View>();
            for (View v = target; v != null; v = v.ParentGroup) chain.Insert(0, v);
            var down = new MotionEvent(MotionEventActions.Down);
            foreach (var v in chain) if (v is ViewGroup g && v != target && g.OnInterceptTouchEvent(down)) { target = v; break; }
            View child = null;
            for (View v = target; v != null; child = v, v = v.ParentGroup)
            {
                if (v is AdapterView list && child != null && !(v is AbsSpinner))
                {
                    if (list.PerformItemClick(child, list.Children.IndexOf(child))) break;
                    continue;
                }
                if (v.DispatchTouchEvent(down)) { v.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up)); break; }
            }
            RunPending();
        }

        public static void LongTap(string idOrText)
        {
            for (View v = Find(idOrText); v != null && !v.PerformLongClick(); v = v.ParentGroup) { }
            RunPending();
        }

        /// <summary>Types text into a text field (its text is replaced).</summary>
        public static void Type(string idOrText, string text)
        {
            var field = (TextView)Find(idOrText);
            field.RequestFocus();
            field.Text = text;
            RunPending();
        }

        /// <summary>Presses a key on a view (its KeyPress handlers get the key down).</summary>
        public static void Key(string idOrText, Keycode key)
        {
            Find(idOrText).DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, key));
            RunPending();
        }

        /// <summary>Picks row n of the spinner (selects it) or list (clicks the item) that is or holds the view.</summary>
        public static void Pick(string idOrText, int n)
        {
            View v = Find(idOrText);
            while (v != null && !(v is AdapterView)) v = v.ParentGroup;
            switch (v)
            {
                case AbsSpinner s: s.SetSelection(n); break;
                case AdapterView l: l.PerformItemClick(l.GetChildAt(n), n); break;
                default: throw new ArgumentException("'" + idOrText + "' is in no list or spinner");
            }
            RunPending();
        }
    }
}
