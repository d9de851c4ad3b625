// Stands in for the Android API (Android.OS): bundles, build info and the main looper with its virtual clock.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    internal sealed class Binder : Java.Lang.Object, IBinder
    {
    }

    public enum BuildVersionCodes
    {
        Base = 1, Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33
    }

    public class Build : Java.Lang.Object
    {
        public static string Hardware => "standin";
        public static string Manufacturer => "StandIn";
        public static string Model => "StandIn Phone";

        public class VERSION : Java.Lang.Object
        {
            public static string Release => "13";
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public sealed class Bundle : Java.Lang.Object, IParcelable
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();

        public Bundle() { }
        internal Bundle(Bundle source) { if (source != null) foreach (var e in source.Map) Map[e.Key] = e.Value; }

        T Get<T>(string key) => Map.TryGetValue(key, out var v) && v is T t ? t : default(T);

        public bool ContainsKey(string key) => Map.ContainsKey(key);
        public bool GetBoolean(string key) => Get<bool>(key);
        public double GetDouble(string key) => Get<double>(key);
        public float GetFloat(string key) => Get<float>(key);
        public int GetInt(string key) => Get<int>(key);
        public long GetLong(string key) => Get<long>(key);
        public string GetString(string key) => Get<string>(key);
        public void PutBoolean(string key, bool value) => Map[key] = value;
        public void PutString(string key, string value) => Map[key] = value;
    }

    public class Environment : Java.Lang.Object
    {
        public static string DirectoryPictures => "Pictures";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(System.IO.Path.Combine(Android.App.Device.StorageDirectory, type));
    }

    public sealed class Looper : Java.Lang.Object
    {
        static Looper main;
        [ThreadStatic] static Looper current;

        readonly List<(long due, long seq, Action action)> queue = new List<(long, long, Action)>();
        long seq;
        internal long Now;
        internal Thread Thread;

        public static Looper MainLooper => main ?? (main = new Looper());
        public static Looper MyLooper() => current ?? (main != null && main.Thread == Thread.CurrentThread ? main : null);

        public static void Prepare()
        {
            if (MyLooper() != null) throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            current = new Looper { Thread = Thread.CurrentThread };
        }

        internal static void PrepareMain()
        {
            main = new Looper { Thread = Thread.CurrentThread };
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(main));
        }

        internal bool IsCurrentThread => Thread == null || Thread == Thread.CurrentThread;

        internal void Enqueue(Action action, long delayMs)
        {
            lock (queue) { queue.Add((Now + Math.Max(0, delayMs), seq++, action)); Monitor.PulseAll(queue); }
        }

        Action TakeDue(long until)
        {
            lock (queue)
            {
                int best = -1;
                for (int i = 0; i < queue.Count; i++)
                    if (queue[i].due <= until && (best < 0 || queue[i].due < queue[best].due || (queue[i].due == queue[best].due && queue[i].seq < queue[best].seq))) best = i;
                if (best < 0) return null;
                var item = queue[best];
                queue.RemoveAt(best);
                if (item.due > Now) Now = item.due;
                return item.action;
            }
        }

        // Runs what is due at the current time, then moves the clock forward by ms, running the work that falls due on the way.
        internal int Advance(long ms)
        {
            long until = Now + Math.Max(0, ms);
            int n = 0;
            for (Action a; (a = TakeDue(until)) != null; n++) a();
            Now = until;
            return n;
        }

        // Waits up to timeoutMs real time for work that other threads post, running it as it comes.
        internal void WaitFor(int timeoutMs)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                Advance(0);
                var left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) return;
                lock (queue) { if (!queue.Exists(q => q.due <= Now)) Monitor.Wait(queue, left); }
            }
        }

        internal int Pending { get { lock (queue) return queue.Count; } }
    }

    internal sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;
        public LooperSynchronizationContext(Looper looper) { this.looper = looper; }
        public override void Post(SendOrPostCallback d, object state) => looper.Enqueue(() => d(state), 0);
        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                looper.Enqueue(() => { try { d(state); } finally { done.Set(); } }, 0);
                done.Wait();
            }
        }
        public override SynchronizationContext CreateCopy() => this;
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { this.looper = looper; }
        public bool Post(Action action) { looper.Enqueue(action, 0); return true; }
        public bool PostDelayed(Action action, long delayMillis) { looper.Enqueue(action, delayMillis); return true; }
    }

    public sealed class PowerManager : Java.Lang.Object
    {
    }

    public class Process : Java.Lang.Object
    {
        public static int MyPid() => System.Environment.ProcessId;
        public static void KillProcess(int pid) => Android.App.Device.Kill();
    }

    public sealed class StrictMode : Java.Lang.Object
    {
        public static void SetVmPolicy(VmPolicy policy) { }

        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }
}
