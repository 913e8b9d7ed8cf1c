// Stands in for the signaling server's HTTP API: an HttpListener on 127.0.0.1 (a free port) that
// answers only GET /AuthenticationSettings with {"authority":"<given>","licensingRedirectUrl":"<given>"}.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace SignalingServer
{
    public class SignalingServerHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _authority;
        private readonly string _licensingRedirectUrl;
        private int _requests;

        public SignalingServerHost(string authority, string licensingRedirectUrl = "")
        {
            _authority = authority;
            _licensingRedirectUrl = licensingRedirectUrl;

            // HttpListener takes no port 0: borrow a free one from a TcpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(ServeAsync);
        }

        /// <summary>The base address, without a trailing slash (a SignalingUrl).</summary>
        public string Url { get; }

        /// <summary>Requests answered so far.</summary>
        public int Requests => Volatile.Read(ref _requests);

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task ServeAsync()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // closed
                }

                Interlocked.Increment(ref _requests);
                var response = context.Response;
                if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/AuthenticationSettings")
                {
                    var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, string>
                    {
                        { "authority", _authority },
                        { "licensingRedirectUrl", _licensingRedirectUrl },
                    }));
                    response.ContentType = "application/json";
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
                response.Close();
            }
        }
    }
}
