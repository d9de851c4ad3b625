// Stands in for the Android API (Android.Content): contexts, intents and the dialog interfaces.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string TelephonyService = "phone";
        public const string WifiService = "wifi";

        public virtual AssetManager Assets => Device.Assets;
        public virtual ContentResolver ContentResolver => Device.ContentResolver;
        public virtual Resources Resources => Device.Resources;
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id);
        public string GetString(int resId) => Device.GetString(resId);
        public abstract Java.Lang.Object GetSystemService(string name);
        public abstract void StartActivity(Intent intent);
    }

    public class ContextWrapper : Context
    {
        public virtual Context ApplicationContext => Device.Application;
        public override ContentResolver ContentResolver => Device.ContentResolver;
        public override Java.Lang.Object GetSystemService(string name) => Device.GetSystemService(this, name);
        public virtual PackageManager PackageManager => Device.PackageManager;
        public override Resources Resources => Device.Resources;
        public override void StartActivity(Intent intent) => Device.StartActivity(intent, this as Activity, -1);
    }

    public class ComponentName : Java.Lang.Object
    {
        internal readonly string Name;
        internal ComponentName(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public abstract class ContentResolver : Java.Lang.Object
    {
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
    }

    internal sealed class DeviceContentResolver : ContentResolver
    {
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public string Text { get; set; }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1, GrantWriteUriPermission = 2, NoHistory = 0x40000000, NewTask = 0x10000000, ClearTop = 0x4000000
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException() { }
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        internal const string ActionChooser = "android.intent.action.CHOOSER";
        internal const string ExtraIntent = "android.intent.extra.INTENT";

        internal Type Component;
        internal string Action;
        internal string Type;
        internal ActivityFlags Flags;
        readonly Bundle extras = new Bundle();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public Android.Net.Uri Data { get; set; }
        public Bundle Extras => extras.Map.Count == 0 ? null : new Bundle(extras);

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public ComponentName ResolveActivity(PackageManager pm) => Component != null ? new ComponentName(Component.FullName) : Device.Resolve(this);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.extras.Map[ExtraIntent] = target;
            chooser.extras.Map["android.intent.extra.TITLE"] = title;
            return chooser;
        }

        public bool HasExtra(string name) => extras.Map.ContainsKey(name);
        internal object GetExtra(string name) => extras.Map.TryGetValue(name, out var v) ? v : null;
        public bool GetBooleanExtra(string name, bool defaultValue) => extras.Map.TryGetValue(name, out var v) && v is bool b ? b : defaultValue;
        public int GetIntExtra(string name, int defaultValue) => extras.Map.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public string GetStringExtra(string name) => GetExtra(name) as string;

        Intent Put(string name, object value) { extras.Map[name] = value; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, double value) => Put(name, value);
        public Intent PutExtra(string name, float value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);
        public Intent PutExtras(Bundle extras) { if (extras != null) foreach (var e in extras.Map) this.extras.Map[e.Key] = e.Value; return this; }

        public override string ToString() => Component != null ? Component.FullName : Action + (Data != null ? " " + Data : "");
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public bool AutoVerify { get; set; }
        public string[] Categories { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
        public string DataScheme { get; set; }
    }

    public interface IDialogInterface : Android.Runtime.IJavaObject
    {
    }

    public interface IDialogInterfaceOnCancelListener
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnKeyListener
    {
        bool OnKey(IDialogInterface dialog, [Android.Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e);
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs() { }
    }
}

namespace Android.Content.PM
{
    public class PackageInfo : Java.Lang.Object
    {
        public Signature[] Signatures { get; set; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Signatures = 64
    }

    public abstract class PackageManager : Java.Lang.Object
    {
        public abstract PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags);

        public class NameNotFoundException : System.Exception
        {
            public NameNotFoundException() { }
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    internal sealed class DevicePackageManager : PackageManager
    {
        public override PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { Signatures = new Signature[0] };
    }

    public enum Permission
    {
        Granted = 0, Denied = -1
    }

    public enum ScreenOrientation
    {
        Unspecified = -1, Landscape = 0, Portrait = 1
    }

    public class Signature : Java.Lang.Object
    {
        public byte[] ToByteArray() => new byte[0];
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        internal readonly int[][] States;
        internal readonly int[] Colors;
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
    }

    public class AssetManager : Java.Lang.Object
    {
    }

    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics => Device.NewDisplayMetrics();
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Device.NewDrawable(id);

        public class Theme : Java.Lang.Object
        {
        }
    }
}
