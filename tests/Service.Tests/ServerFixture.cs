using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using TalreLio.DAL.WebService;
using TalreLio.ViewModel;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// Starts the built stubs/AppService on a free loopback port for the whole test run and points
    /// APP_SERVICE_URL and GEOCODER_URL at it.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        readonly Process server;
        public string Url { get; }

        public ServerFixture()
        {
            var outDir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/', '\\'));
            var root = outDir;
            while (!File.Exists(Path.Combine(root.FullName, "SyteRo.sln"))) root = root.Parent;
            var dll = Path.Combine(root.FullName, "stubs", "AppService", "bin", outDir.Parent.Name, outDir.Name, "AppService.dll");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}";

            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {Url}")
            {
                WorkingDirectory = Path.GetDirectoryName(dll), UseShellExecute = false,
                RedirectStandardOutput = true, RedirectStandardError = true
            });
            server.OutputDataReceived += (s, e) => { };
            server.ErrorDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();

            using var http = new HttpClient();
            var until = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try
                {
                    if (http.GetAsync(Url + "/GetDistricts/json").Result.IsSuccessStatusCode) break;
                }
                catch (AggregateException) { }
                if (server.HasExited || DateTime.Now > until) throw new InvalidOperationException("stubs/AppService did not start: " + dll);
                Thread.Sleep(200);
            }

            Environment.SetEnvironmentVariable("APP_SERVICE_URL", Url);
            Environment.SetEnvironmentVariable("GEOCODER_URL", Url + "/maps/api/geocode/xml");
        }

        public void Dispose()
        {
            if (!server.HasExited) server.Kill(true);
            server.Dispose();
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>Waits for the reply events of a DTO or a view model; returns null on success, else the failure.</summary>
    public static class Reply
    {
        public static string Of(BaseDTO dto, Action start)
        {
            var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            dto.OnComplete += (s, e) => done.TrySetResult(null);
            dto.OnFailure += (s, e) => done.TrySetResult(e.ErrorDescription ?? e.Exception?.Message ?? "failure");
            start();
            Assert.True(done.Task.Wait(15000), "no reply");
            return done.Task.Result;
        }

        public static string Of(BaseViewModel vm, Action start)
        {
            var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler<ViewModelEventArgs> ready = (s, e) => done.TrySetResult(null);
            EventHandler<ViewModelEventArgs> failed = (s, e) => done.TrySetResult(e.Exception?.Message ?? "failure");
            vm.OnDataReady += ready;
            vm.OnFailure += failed;
            try
            {
                start();
                Assert.True(done.Task.Wait(15000), "no reply");
                return done.Task.Result;
            }
            finally
            {
                vm.OnDataReady -= ready;
                vm.OnFailure -= failed;
            }
        }
    }
}
