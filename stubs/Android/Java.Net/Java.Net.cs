// Stands in for the Android API (Java.Net): a URL is read with .NET's HttpClient (or from disk for file:).
using System.IO;
using System.Net.Http;

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly System.Uri uri;

        public URL(string spec) { uri = new System.Uri(spec); }

        public URLConnection OpenConnection() => new HttpURLConnection(uri);
        public Stream OpenStream() => OpenConnection().InputStream;
        public override string ToString() => uri.OriginalString;
    }

    public abstract class URLConnection : Java.Lang.Object
    {
        public abstract Stream InputStream { get; }
    }

    internal sealed class HttpURLConnection : URLConnection
    {
        static readonly HttpClient client = new HttpClient();
        readonly System.Uri uri;

        internal HttpURLConnection(System.Uri uri) { this.uri = uri; }

        public override Stream InputStream
        {
            get
            {
                if (uri.IsFile)
                    return System.IO.File.OpenRead(uri.LocalPath);
                var response = client.Send(new HttpRequestMessage(HttpMethod.Get, uri));
                if (!response.IsSuccessStatusCode)
                    throw new FileNotFoundException(uri.ToString());
                return response.Content.ReadAsStream();
            }
        }
    }
}
