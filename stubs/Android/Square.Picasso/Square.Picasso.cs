// Stands in for the Picasso binding: a request checks its source; an app resource is put into the view on the
// main looper; a URL (http, https or file) is fetched off the main thread, decoded with BitmapFactory and put into
// the view on the main looper. Then the success callback runs; a fetch or decode that fails leaves the view as it
// is and calls the error callback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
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

        static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public void Into(ImageView target) => Deliver(target, null, null);

        internal void Deliver(ImageView target, Action onSuccess, Action<Exception> onError)
        {
            // A request without a source leaves the view as it is and calls nothing, as Picasso does.
            if (Source == null)
                return;
            var main = new Handler(Looper.MainLooper);
            if (Source is int res)
            {
                main.Post(() => { target?.SetImageResource(res); onSuccess?.Invoke(); });
                return;
            }
            Task.Run(async () =>
            {
                Bitmap bitmap;
                try
                {
                    var uri = new Uri((string)Source);
                    byte[] data = uri.Scheme == "http" || uri.Scheme == "https" ? await Http.GetByteArrayAsync(uri)
                        : uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : throw new IOException("Unrecognized type of request: " + Source);
                    bitmap = BitmapFactory.DecodeByteArray(data, 0, data.Length) ?? throw new IOException("Failed to decode stream.");
                }
                catch (Exception e)
                {
                    main.Post(() => onError?.Invoke(e));
                    return;
                }
                main.Post(() => { target?.SetImageBitmap(bitmap); onSuccess?.Invoke(); });
            });
        }
    }

    public static class RequestCreatorExtensions
    {
        public static void Into(this RequestCreator requestCreator, ImageView target, Action onSuccess, Action<Exception> onError)
            => requestCreator.Deliver(target, onSuccess, onError);
    }
}
