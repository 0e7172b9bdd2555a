using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Starts the example host (example/serve) on loopback ports of its own, on what the build has made, and stops it.
    /// </summary>
    public sealed class HostFixture : IDisposable
    {
        private readonly Process _host;

        public HostFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Security.csproj")))
            {
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            }

            int port = FreePort();
            var start = new ProcessStartInfo("bash", "-c 'exec example/serve > \"$HOST_LOG\" 2>&1'") { UseShellExecute = false, WorkingDirectory = root };
            start.EnvironmentVariables["PORT"] = port.ToString();
            start.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
            start.EnvironmentVariables["HOST_LOG"] = Path.Combine(Path.GetTempPath(), "security-example-host.log");
            _host = Process.Start(start);
            BaseUrl = "http://127.0.0.1:" + port;

            // The first request compiles Global.asax and the Razor view.
            for (DateTime until = DateTime.Now.AddMinutes(3); DateTime.Now < until; Thread.Sleep(1000))
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        if (client.GetAsync(BaseUrl + "/web/").Result.StatusCode == HttpStatusCode.OK)
                        {
                            return;
                        }
                    }
                }
                catch (AggregateException)
                {
                }
            }

            throw new TimeoutException("The example host did not answer; its log: " + start.EnvironmentVariables["HOST_LOG"]);
        }

        public string BaseUrl { get; private set; }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + _host.Id).WaitForExit();
            _host.WaitForExit(10000);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }
}
