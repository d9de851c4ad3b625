using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TalreLio.Tests
{
    /// <summary>A loopback HttpListener on a free port that APP_SERVICE_URL points at; Answer gives each request's reply.</summary>
    public abstract class LoopbackService : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        protected LoopbackService()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Environment.SetEnvironmentVariable("APP_SERVICE_URL", $"http://127.0.0.1:{port}/appservice");
            _ = Serve();
        }

        /// <summary>Reads the request, sets the response's status if need be, and gives the reply's body.</summary>
        protected abstract string Answer(HttpListenerContext ctx);

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
                ctx.Response.OutputStream.Write(Encoding.UTF8.GetBytes(Answer(ctx)));
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
            Environment.SetEnvironmentVariable("APP_SERVICE_URL", null);
        }
    }
}
