// Stands in for the Picasso binding: nothing is fetched; a request checks its source, puts an app resource into
// the view and, given a callback, reports success on the main looper.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Square.Picasso
{
    public interface ITransformation
    {
    }

    public sealed class MemoryPolicy : Java.Lang.Object
    {
        readonly string name;
        MemoryPolicy(string name) { this.name = name; }
        public static MemoryPolicy NoCache { get; } = new MemoryPolicy("NO_CACHE");
        public static MemoryPolicy NoStore { get; } = new MemoryPolicy("NO_STORE");
        public override string ToString() => name;
    }

    public class Picasso : Java.Lang.Object
    {
        static readonly Picasso singleton = new Picasso();

        public static Picasso Get() => singleton;
        public static Picasso With(Context context) => singleton;

        public RequestCreator Load(string path)
        {
            if (path != null && path.Trim().Length == 0)
                throw new ArgumentException("Path must not be empty.");
            return new RequestCreator(path);
        }

        public RequestCreator Load(int resourceId)
        {
            if (resourceId == 0)
                throw new ArgumentException("Resource ID must not be zero.");
            return new RequestCreator(resourceId);
        }
    }

    public class RequestCreator : Java.Lang.Object
    {
        internal readonly object Source;
        internal bool IsFit, IsCenterCrop, IsOnlyScaleDown;
        internal int TargetWidth, TargetHeight;
        internal readonly List<MemoryPolicy> MemoryPolicies = new List<MemoryPolicy>();
        internal readonly List<ITransformation> Transformations = new List<ITransformation>();

        internal RequestCreator(object source) { Source = source; }

        public RequestCreator CenterCrop() { IsCenterCrop = true; return this; }
        public RequestCreator Fit() { IsFit = true; return this; }
        public RequestCreator OnlyScaleDown() { IsOnlyScaleDown = true; return this; }
        public RequestCreator Transform(ITransformation transformation) { Transformations.Add(transformation); return this; }

        public RequestCreator MemoryPolicy(MemoryPolicy policy, params MemoryPolicy[] additional)
        {
            MemoryPolicies.Add(policy);
            MemoryPolicies.AddRange(additional);
            return this;
        }

        public RequestCreator Resize(int targetWidth, int targetHeight)
        {
            TargetWidth = targetWidth;
            TargetHeight = targetHeight;
            return this;
        }

        public void Into(ImageView target) => Deliver(target, null);

        internal void Deliver(ImageView target, Action onSuccess)
        {
            // A request without a source leaves the view as it is and calls nothing, as Picasso does.
            if (Source == null)
                return;
            // An app resource is put into the view on the main looper, as Picasso does.
            new Handler(Looper.MainLooper).Post(() => { if (Source is int res) target?.SetImageResource(res); onSuccess?.Invoke(); });
        }
    }

    public static class RequestCreatorExtensions
    {
        public static void Into(this RequestCreator requestCreator, ImageView target, Action onSuccess, Action<Exception> onError)
            => requestCreator.Deliver(target, onSuccess);
    }
}
